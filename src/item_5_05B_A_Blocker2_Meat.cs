/*
 * Meat blocker that is shown and enabled in Enabled and hidden in Disabled, starting Disabled; the
 * other two blockers switch it on.
 */
using UnityEngine;

public class item_5_05B_A_Blocker2_Meat : AItem
{
	public enum State { Enabled, Disabled }

	void Enabled_Enter ()
	{
		ShowAndEnable();
	}
	
	void Disabled_Enter ()
	{
		HideAndDisable();
	}
	
	public override void AwakeItem ()
	{
		Initialize<item_5_05B_A_Blocker2_Meat.State>();
	}
	
	public override void RegisterItem ()
	{
		ChangeState(item_5_05B_A_Blocker2_Meat.State.Disabled);
	}
} //class end
