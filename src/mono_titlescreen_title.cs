/*
 * Floats the object in a loop of amplitude 0.2 around its start position. X and y use different
 * rates scaled by timeMul, and a random phase keeps separate copies out of step.
 */
using UnityEngine;

public class mono_titlescreen_title : MonoBehaviour
{
	private Vector3 startPos;
	private Vector3 offset;
	private float off;
	
	public float timeMul = 1f;
	
	// Implementation of MonoBehaviour ------------------------------
	void Start()
	{
		startPos = transform.position;
		off = Random.Range(0f, Mathf.PI * 2f);
	}
	
	// Float gently around the start position
	void Update()
	{
		float amplitude = 0.2f;
		
		offset.x = amplitude * Mathf.Cos(timeMul * Time.time * 0.25f + off);
		offset.y = amplitude * Mathf.Sin(timeMul * Time.time * 0.32f + off);
		
		transform.position = startPos + offset;
	}
}
