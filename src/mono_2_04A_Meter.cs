/*
 * Animates a gauge needle. Static SetProgress sets one target angle for every instance, and Update
 * eases toward it while adding a wobble.
 */
using UnityEngine;

public class mono_2_04A_Meter : MonoBehaviour
{
	private float time;
	private Vector3 rot = Vector3.zero;
	private static Vector3 rotDest = Vector3.zero;

	// Use this for initialization
	private void Start()
	{
	}

	public static void SetProgress(float p)
	{
		// Progress 1 maps to -136 degrees, e.g. 0.68 gives about -92.5.
		rotDest.z = -136f * p;
	}
	
	// Update is called once per frame
	private void Update()
	{
		time += Time.deltaTime * 25f;

		// Closes 1.5 times the remaining gap per second, so it slows as it nears the target.
		rot += (rotDest - rot) * 1.5f * Time.deltaTime;
		Vector3 offset = Vector3.zero;
		// The wobble grows with the deflection: at -136 it swings up to 21.32 degrees.
		offset.z = (rot.z * 0.12f - 5f) * Mathf.Abs(Mathf.Sin(time));

		transform.rotation = Quaternion.Euler(rot + offset);
	}
}
