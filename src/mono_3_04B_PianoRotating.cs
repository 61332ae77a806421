/*
 * Spins the object around z at rotationSpeed degrees per second, starting from its initial
 * rotation; for example, 0.1 gives 6 degrees a minute.
 */
using UnityEngine;

public class mono_3_04B_PianoRotating : MonoBehaviour
{
	public float rotationSpeed = 0.1f;
	Vector3 rotate = Vector3.zero;
	
	void Start ()
	{
		rotate = transform.rotation.eulerAngles;
	}

	void Update ()
	{
		// The angle is kept in this vector and never read back from the quaternion.
		rotate.z += rotationSpeed * Time.deltaTime;
		transform.rotation = Quaternion.Euler (rotate);
	}
}
