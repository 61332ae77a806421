/*
 * Counterpart of the earwax blocker: shown in Enabled, hidden in Disabled, starting Disabled. When
 * it becomes Enabled while Blocker1 is already Enabled, it enables Blocker2, so whichever of the
 * two turns on second brings in the middle blocker.
 */
using UnityEngine;

public class item_5_05B_A_Blocker3_Shit : AItem
{
	public enum State { Enabled, Disabled }

	void Enabled_Enter ()
	{
		ShowAndEnable();

		if ((item_5_05B_A_Blocker1_Earwax.State) scene.items["Blocker1_Earwax"].GetComponent<item_5_05B_A_Blocker1_Earwax>().GetState() == item_5_05B_A_Blocker1_Earwax.State.Enabled)
		{
			scene.items["Blocker2_Meat"].GetComponent<item_5_05B_A_Blocker2_Meat>().ChangeState(item_5_05B_A_Blocker2_Meat.State.Enabled);
		}
	}
	
	void Disabled_Enter ()
	{
		HideAndDisable();
	}
	
	public override void AwakeItem ()
	{
		Initialize<item_5_05B_A_Blocker3_Shit.State>();
	}
	
	public override void RegisterItem ()
	{
		ChangeState(item_5_05B_A_Blocker3_Shit.State.Disabled);
	}
} //class end
