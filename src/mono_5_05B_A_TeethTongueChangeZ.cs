/*
 * Switches the z of the teeth and tongue as the player crosses a 6-unit XY radius around this
 * object. Inside, the teeth go to -2 and the tongue to -2.5; outside, to -3.2 and -3.5. The
 * changed flag limits the writes to the frame of each crossing.
 */
using UnityEngine;

public class mono_5_05B_A_TeethTongueChangeZ : MonoBehaviour {

	bool changed = false;
	mono_5_05B_A_Teeth teeth;
	mono_5_05B_A_Tongue tongue;

	void Awake () {
		teeth = GameObject.Find("Teeth").GetComponent<mono_5_05B_A_Teeth>();
		tongue = GameObject.Find("Tongue").GetComponent<mono_5_05B_A_Tongue>();
	}

	void Start () {
	
	}

	void Update () {
		float dist = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position);
		float changeDist = 6.0f;
		if (changed == false && dist < changeDist) {
			changed = true;
			Vector3 v = teeth.transform.position;
			v.z = -2.0f;
			teeth.transform.position = v;
			v = tongue.transform.position;
			v.z = -2.5f;
			tongue.transform.position = v;
		}
		else if (changed == true && dist >= changeDist) {
			changed = false;
			Vector3 v = teeth.transform.position;
			v.z = -3.2f;
			teeth.transform.position = v;
			v = tongue.transform.position;
			v.z = -3.5f;
			tongue.transform.position = v;
		}
	}
}
