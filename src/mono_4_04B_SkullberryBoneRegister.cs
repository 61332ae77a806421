/*
 * At Awake, publishes this object, its parent and its rzyg/rzyg_rotator child in static fields;
 * the last instance to wake overwrites them, and a missing child throws.
 */
using UnityEngine;

public class mono_4_04B_SkullberryBoneRegister : MonoBehaviour
{
	public static GameObject registeredBoneRotator;

	public static GameObject registeredBonePosition;

	public static GameObject registeredVomitBoneRotator;

	private void Awake()
	{
		registeredBoneRotator = gameObject;
		registeredBonePosition = gameObject.transform.parent.gameObject;
		registeredVomitBoneRotator = transform.FindChild("rzyg").FindChild("rzyg_rotator").gameObject;
	}
}
