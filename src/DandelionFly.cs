/*
 * Floats one seed from left to right across its parent's space. Start picks a random uniform scale
 * from 0.25 to 0.75 and derives the speeds, bobbing and rocking from it, so smaller seeds drift
 * slower and sway less. Each frame Update moves the seed right, lets its baseline rise slowly,
 * adds a small sine bob, rocks it about z, and destroys the object once x passes 25. SetStartX and
 * SetStartY only take effect if called before Start runs.
 */
using UnityEngine;

public class DandelionFly : MonoBehaviour {
	
	private Vector3 position; 
	private Vector3 scale;
	private Vector3 rotation;
	
	private float posY;
	private Vector3 speed;
	
	private float amplitudeA, frequencyA;
	private float amplitudeY, frequencyY;
	
	float offsetY;
	float time;
	
	float startX = -20.0f;
	float startY1 = -1.0f; float startY2 = 7.0f;
	public void SetStartX (float x){
		startX = x;
	}
	public void SetStartY (float y1, float y2){
		startY1 = y1;
		startY2 = y2;;
	}
	
	void Start () {
		scale.x = scale.y = scale.z = Random.Range(0.25f, 0.75f);
		transform.localScale = scale;
		
		rotation.x = rotation.y = rotation.z = 0.0f;
		// Rocking frequency grows with the square of the scale: scale 0.5 gives 0.5*0.5*3 = 0.75.
		frequencyA = scale.x * scale.x * 3.0f;
		amplitudeA = 5.0f;
		
		position.x = startX;
		position.y = posY = Random.Range(startY1, startY2);
		position.z = -1.0f;
		
		// Scale 0.5 gives 0.9 units per second, so the trip from -20 to 25 takes 50 seconds.
		speed.x = scale.x * 1.8f ;
		speed.y = scale.x * 0.015f ;
		amplitudeY = 0.7f * scale.x;
		frequencyY = scale.x * 0.3f;
		
	}
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		
		// The sine is multiplied by this frame's deltaTime and is not accumulated, so the bob
		// stays very small and changes with frame length.
		offsetY = amplitudeY * Mathf.Sin(Mathf.PI * time * frequencyY) * Time.deltaTime;

		position.x += speed.x * Time.deltaTime;
		
		if (position.x > 25.0f){
			GameObject.Destroy(this.gameObject);	
			return;
		}
		
		posY += speed.y * Time.deltaTime ; 
		position.y = posY + offsetY;
		
		transform.localPosition = position;
		
		// rotation rocking
		rotation.z = amplitudeA * Mathf.Sin(Mathf.PI * time * frequencyA);
		transform.localRotation = Quaternion.Euler(rotation);
	}
}
