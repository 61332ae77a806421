/*
 * A background item that clears the effort cursor on hover and, at scene start, sets the bulb boy
 * as its interaction actor.
 */
using UnityEngine;

public class item_5_05B_C_BackgroundItem : AItem {

	public override void AwakeItem()
	{
	}

	void OnOver()
	{
		CursorManager.effortCursor = false;
	}

	void OnStart()
	{
		bulbBoyToInteract = Globals.bulbBoy;
	}

	public override void RegisterItem()
	{
		onSceneStart += new DelegateOnSceneStart(OnStart);
		onOver += new DelegateOnOver(OnOver);
	}
}
