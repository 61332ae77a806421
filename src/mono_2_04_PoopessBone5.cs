/*
 * Publishes its game object in a static field on Awake; with several instances, the last one
 * awakened wins.
 */
using UnityEngine;




public class mono_2_04_PoopessBone5 : MonoBehaviour {

	public static GameObject registeredBone = null;


	public mono_2_04_PoopessBone5() {
	}





	void Awake() {
		registeredBone = gameObject;

	}

}
