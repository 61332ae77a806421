/*
 * Puts its AnimationsFramework in a static field when it wakes, so the last instance to wake
 * replaces any earlier one.
 */
using UnityEngine;

public class mono_1_05B_D_HandLeft : MonoBehaviour {

	public static AnimationsFramework animations;


	private void Awake()
	{
		animations = GetComponent<AnimationsFramework>();
	}
}
