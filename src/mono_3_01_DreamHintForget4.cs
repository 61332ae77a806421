/*
 * Clears the hide_clam dream hint on the first frame that the npc_3_01_Anemone on the same object
 * reports eatInProgress; Awake fetches the anemone once.
 */
using UnityEngine;

public class mono_3_01_DreamHintForget4 : MonoBehaviour 
{
	private bool once;
	private npc_3_01_Anemone anemone;

	private void Awake()
	{
		anemone = this.GetComponent<npc_3_01_Anemone> ();
	}

	private void Update () 
	{
		if(!once && anemone.eatInProgress)
		{
			once = true;
			Globals.bulbBoy.dreamHints.ForgetDream ("image_3_01_hint06_hide_clam");
		}
	}
}
