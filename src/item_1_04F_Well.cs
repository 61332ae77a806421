/*
 * Represents the well as an exit into the Subroom_Well scene and shows the rope mesh that matches
 * that scene's rope state. OnStart runs on scene start and from OnDeserialized. Exiting plays the
 * boy's reach animation and switches scenes shortly before it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_04F_Well : AItem, IExitable
{
	public Dictionary<item_1_04FA_Rope.RopeState, string> ropes;

	public item_1_04F_Well()
	{
		// Each rope state maps to one mesh name in meshes, and OnStart toggles these three meshes
		// as a group.
		Dictionary<item_1_04FA_Rope.RopeState, string> d = new Dictionary<item_1_04FA_Rope.RopeState, string>();

		d.Add(item_1_04FA_Rope.RopeState.Short, "studnia_lina_gora");
		d.Add(item_1_04FA_Rope.RopeState.ShortWithBasket, "studnia_lina_koszyk");
		d.Add(item_1_04FA_Rope.RopeState.Extended, "studnia_lina_dol");

		ropes = d;
	}

	public void OnExit()
	{
		Globals.StartCoroutineWithCursorManagement(this, ExitSequenceCoroutine());
	}

	public void OnStart()
	{
		item_1_04FA_Rope.RopeState ropeState = GameSceneManager.GetSceneWithName("Subroom_Well").items["Rope"].GetComponent<item_1_04FA_Rope>().currentState;

		foreach(var pair in ropes)
		{
			// All three meshes are hidden first, so exactly one is visible afterwards.
			meshes[pair.Value].SetActive(false);
		}

		// States whose Value is at or past Extended reuse the Extended mesh. Other states must
		// have an entry in ropes, or the dictionary lookup throws KeyNotFoundException.
		if(ropeState.Value >= item_1_04FA_Rope.RopeState.Extended.Value)
		{
			meshes[ropes[item_1_04FA_Rope.RopeState.Extended]].SetActive(true);
		}
		else
		{
			meshes[ropes[ropeState]].SetActive(true);
		}
	}

	private IEnumerator ExitSequenceCoroutine()
	{
		Globals.bulbBoy.animations.StartAnimation("reach", false, 0, true);

		// The scene switch happens 0.3 s before the reach animation ends, and the new scene opens
		// with reach_reverse.
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0) - 0.3f);

		GameSceneManager.StartSceneWithName("Subroom_Well", "reach_reverse");

		yield break;
	}
	
	public override void AwakeItem()
	{}
	
	public override void RegisterItem ()
	{
		onTarget += OnExit;
		onSceneStart += OnStart;
	}

	private void OnDeserialized()
	{
		OnStart();
	}
}
