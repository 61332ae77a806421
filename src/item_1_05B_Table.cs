using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Kitchen table the hero jumps onto and down from. The state says where he is; entering a state
/// plays the jump, from the nearest stand point to its pair on the other level.
/// </summary>
public class item_1_05B_Table : AItem
{
	public enum State
	{
		Ground,
		Table
	};

	/// <summary>
	/// Stand points on the floor, each paired by index with one on the table top. Taken from the
	/// helpers GroundStandHelper0, GroundStandHelper1, … and TableStandHelper0, TableStandHelper1, ….
	/// </summary>
	public GameObject[] groundStandHelpers;
	private GameObject[] tableStandHelpers;

	/// <summary>
	/// The hero's light material while he is on the table; his own one is kept for the way down.
	/// </summary>
	public Material bbLightTableMaterial;
	private Material bbLightWalkMaterial;

	/// <summary>
	/// Set once the hero has got up, so the Ground state set on register plays no jump down and a
	/// state entered again plays no second jump.
	/// </summary>
	private bool onTable = false;

	/****/
	public void OnTarget ()
	{
		if ((State)GetState () == State.Ground) {
			ChangeState (State.Table);
		} else {
			ChangeState (State.Ground);
		}
	}
	/****/
	private IEnumerator Table_Enter ()
	{
		if (onTable == true)
			yield break;

		CursorManager.showCursor = false;
		Globals.bulbBoy.StopMove (true);

		int i = NearestHelperIndex (groundStandHelpers);
		Globals.bulbBoy.animations.StartAnimation ("table_jump_up", false, 0);
		yield return StartCoroutine (JumpSequenceCoroutine (tableStandHelpers [i].transform.position));

		bbLightWalkMaterial = Globals.bulbBoy.lightManager.lightSprite.Material;
		Globals.bulbBoy.lightManager.lightSprite.Material = bbLightTableMaterial;
		onTable = true;

		yield return new WaitForEndOfFrame ();
		CursorManager.showCursor = true;
	}
	/****/
	private IEnumerator Ground_Enter ()
	{
		if (onTable == false)
			yield break;

		CursorManager.showCursor = false;
		Globals.bulbBoy.StopMove (true);

		int i = NearestHelperIndex (tableStandHelpers);
		Globals.bulbBoy.animations.StartAnimation ("table_jump_down", false, 0);
		yield return StartCoroutine (JumpSequenceCoroutine (groundStandHelpers [i].transform.position));

		Globals.bulbBoy.lightManager.lightSprite.Material = bbLightWalkMaterial;
		onTable = false;

		yield return new WaitForEndOfFrame ();
		CursorManager.showCursor = true;
	}
	/****/
	/// <summary>
	/// Moves the hero in a straight line to target (keeping his z) over 0.3 s, then waits out the
	/// jump animation.
	/// </summary>
	private IEnumerator JumpSequenceCoroutine (Vector3 target)
	{
		Vector3 start = Globals.bulbBoy.transform.position;
		target = Globals.Vector3WithZ (target, start.z);
		float progress = 0;
		do {
			Globals.IncrementProgress (ref progress, 0.3f);
			Globals.bulbBoy.transform.position = start + (target - start) * progress;
			yield return null;
		} while (progress < 1);

		yield return new WaitForSeconds (Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		Globals.bulbBoy.animations.SetStartPose ();
	}
	/****/
	private int NearestHelperIndex (GameObject[] standHelpers)
	{
		int nearest = 0;
		for (int i = 1; i < standHelpers.Length; i++) {
			if (Globals.Vector3DistanceXY (standHelpers [i].transform.position, Globals.bulbBoy.transform.position) < Globals.Vector3DistanceXY (standHelpers [nearest].transform.position, Globals.bulbBoy.transform.position))
				nearest = i;
		}
		return nearest;
	}
	/****/
	private GameObject[] GetNumberedHelpers (string name)
	{
		List<GameObject> list = new List<GameObject> ();
		for (int i = 0; helpers.ContainsKey (name + i); i++) {
			list.Add (helpers [name + i]);
		}
		return list.ToArray ();
	}
	/****/
	public override GameObject GetStandHelper ()
	{
		// The hero walks to the nearest jumping point on the level he is on.
		if ((State)GetState () == State.Table)
			return tableStandHelpers [NearestHelperIndex (tableStandHelpers)];
		return groundStandHelpers [NearestHelperIndex (groundStandHelpers)];
	}
	/****/
	public override void AwakeItem ()
	{
		Initialize<State> ();
		groundStandHelpers = GetNumberedHelpers ("GroundStandHelper");
		tableStandHelpers = GetNumberedHelpers ("TableStandHelper");
		bbLightTableMaterial = Resources.Load<Material> ("Light60Points_BB_Table");
	}
	/****/
	public override void RegisterItem ()
	{
		// Always starts on the ground.
		ChangeState (State.Ground);
		onTarget += OnTarget;
	}
	/****/
	private void OnDeserialized ()
	{
		// Saves are taken with the hero on the floor (see the knife), so a load starts there.
		if (onTable == true) {
			Globals.bulbBoy.lightManager.lightSprite.Material = bbLightWalkMaterial;
			onTable = false;
		}
		ChangeState (State.Ground);
	}
}
