/*
 * Exposes the object it is attached to through a static field, which is set in Start.
 */
using UnityEngine;

public class mono_6_01_EelpoutBone : MonoBehaviour
{
	public static GameObject registeredBone;
	
	void Start()
	{
		registeredBone = gameObject;
	}

	void Update()
	{
	
	}
}
