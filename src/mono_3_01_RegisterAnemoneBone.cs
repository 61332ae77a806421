/*
 * At Start, hands this object to the npc_3_01_Anemone found six parents up, as its registeredBone,
 * so the hierarchy depth must match exactly.
 */
using UnityEngine;

public class mono_3_01_RegisterAnemoneBone : MonoBehaviour 
{
	private void Start () 
	{
		this.transform.parent.parent.parent.parent.parent.parent.gameObject.GetComponent<npc_3_01_Anemone> ().registeredBone = this.gameObject;
	}

	private void Update () 
	{
		
	}
}
