/*
 * Loads the seed prefab from Resources and spawns 25 seeds at random x from -20 to 25 and heights
 * 0 to 8, so the sky starts full. After that it adds one seed per second, which keeps the seed's
 * defaults of x -20 and heights -1 to 7.
 */
using UnityEngine;

public class DandelionManager : MonoBehaviour {
	GameObject dandelionPrefab;
	
		// Use this for initialization
	void Start () {
		dandelionPrefab = (GameObject)Resources.Load("Prefabs/1_04F_Picnic/DandelionFly") ;

		for (int i=0; i<25 ; ++i) {
			GameObject gm = (GameObject)Instantiate(dandelionPrefab);
			gm.transform.parent = transform;
			DandelionFly df = gm.GetComponent<DandelionFly>();
			df.SetStartX(Random.Range(-20.0f, 25f));
			df.SetStartY(0, 8);
		}
	}
	
	// Update is called once per frame
	float time = 0.0f;
	void Update () {
		time -= Time.deltaTime;
		// time starts at 0, so the first Update already spawns a seed and then waits one second.
		if (time < 0.0f){
			time = 1.0f;
			GameObject gm = (GameObject)Instantiate(dandelionPrefab);
			gm.transform.parent = transform;
		}
	}
}
