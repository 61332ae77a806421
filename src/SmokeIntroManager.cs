/*
 * Spawns a SmokeIntro puff under this object on the first frame and every four seconds after, so
 * each five-second puff overlaps the next by about a second.
 */
using UnityEngine;

public class SmokeIntroManager : MonoBehaviour
{
    GameObject smokePrefab;
    float time;

    void Start()
    {
        smokePrefab = (GameObject)Resources.Load("Prefabs/0_00C_PrologueIntro/SmokeIntro");
    }

    void Update()
    {

        time -= Time.deltaTime;
        if (time < 0)
        {
            time = 4;
            GameObject smoke = Instantiate(smokePrefab) as GameObject;
            smoke.transform.parent = transform;
        }
    }
}
