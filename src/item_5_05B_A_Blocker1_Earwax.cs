/*
 * Earwax blocker that is shown and enabled in Enabled and hidden in Disabled, starting Disabled.
 * When it becomes Enabled while the Blocker3 item is already Enabled, it also enables Blocker2, so
 * the middle blocker appears once both are on.
 */
using UnityEngine;

public class item_5_05B_A_Blocker1_Earwax : AItem
{
	public enum State { Enabled, Disabled }

	void Enabled_Enter ()
	{
		ShowAndEnable();

		if ((item_5_05B_A_Blocker3_Shit.State) scene.items["Blocker3_Shit"].GetComponent<item_5_05B_A_Blocker3_Shit>().GetState() == item_5_05B_A_Blocker3_Shit.State.Enabled)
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
		Initialize<item_5_05B_A_Blocker1_Earwax.State>();
	}
	
	public override void RegisterItem ()
	{
		ChangeState(item_5_05B_A_Blocker1_Earwax.State.Disabled);
	}
} //class end
