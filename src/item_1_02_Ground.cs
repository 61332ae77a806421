/*
 * Walkable floor item. While it is Transparent, hovering the cursor over it starts the body
 * walking toward the cursor's 3D point. While it is Active, which a chandelier sets when it takes
 * the head, hovering does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class item_1_02_Ground : AItem
{
	private List<npc_1_02_ClammyHand_A> clammyHands = new List<npc_1_02_ClammyHand_A>();
	private Vector3 s = new Vector3(1,1,1);

	public enum State
	{
		Transparent = 0,
		Active
	}

	// move bulbboy to cursor
	public override GameObject GetStandHelper()
	{
		// Places the helper at the cursor and sets its x scale to 1 when the cursor is right of
		// the body, otherwise to -1.
		GameObject helper = helpers["StandHelper"];
		helper.transform.position = InputManager.mousePosition3D;
		s.x = (helper.transform.position.x > Globals.bulbBoy.transform.position.x) ? 1 : -1;
		helper.transform.localScale = s;
		
		return helper;
	}

	void Transparent_Enter()
	{
	}
	public void Active_Enter()
	{
	}

	void OnOver()
	{
		if (((State)GetState() == State.Transparent) && (CursorManager.pinnedItem == null))
		{
			UserInterfaceManager.lastClickedItem = null;
			
			// A new move starts only if the cursor is more than 0.25 away from the current move
			// target, so hovering near the same spot does not restart the walk.
			if (GameSceneManager.IsWalkingScene() &&
			    (GameSceneManager.actualSubScene.IsCameraMoved() == false) &&
			    (Globals.bulbBoy.moveSystem.targetItem == null) &&
			    (Globals.Vector3DistanceXY
			     (Globals.bulbBoy.moveSystem.targetPosition, InputManager.mousePosition3D) > 0.25f))
			{
				Globals.bulbBoy.StartMoveSystem(InputManager.mousePosition3D, true, true);
			}
			CursorManager.SetPinnedItem(null);
		}		
	}

	public override void AwakeItem()
	{
		Initialize<State>();
	}
	
	public override void RegisterItem()
	{
		ChangeState(State.Transparent);

		onOver += OnOver;

		clammyHands.Add(scene.npcs["ClammyHand1"].GetComponent<npc_1_02_ClammyHand_A>());
		clammyHands.Add(scene.npcs["ClammyHand2"].GetComponent<npc_1_02_ClammyHand_A>());
	}

}
