/*
 * Makes a targetable item that idles until targeted, then plays the character's hit animation.
 * That animation's "hit" event switches the item to Mario, which plays its own hit animation and
 * disables it. The achievement is set once the character's animation ends.
 */
using UnityEngine;
using System.Collections;

public class item_3_01_ShitMario : AItem
{
	public enum State
	{
		Shit,
		Mario
	};
			
	public void OnTarget ()
	{
		Globals.StartCoroutineWithCursorManagement (this, TargetSequenceCoroutine ());
	}
	private IEnumerator TargetSequenceCoroutine ()
	{
		// The callback is added before the animation starts, so its event is caught during this
		// playback.
		Globals.bulbBoy.moveSystem.GetActiveAnimation ().AddEventCallback ("hit", HitEvent);
		Globals.bulbBoy.moveSystem.GetActiveAnimation ().StartAnimation ("hit", false, 0, true);
		yield return new WaitForSeconds (Globals.bulbBoy.moveSystem.GetActiveAnimation ().DurationToAnimationEnd (0));
		
		Globals.SetAchievement ("ACHIEVEMENT_10_PLUMBER_REMAINS");
	}
	
	void Shit_Enter ()
	{
		animations.StartAnimation ("idle", true, 0, true);
	}
	
	void Mario_Enter ()
	{
		animations.StartAnimation ("hit", false, 0, true);
		Disable ();
	}
	
	void HitEvent ()
	{
		ChangeState (State.Mario);
	}
	
	public override void AwakeItem ()
	{
		Initialize <State> ();
	}
	
	public override void RegisterItem ()
	{
		ChangeState (State.Shit);
		
		onTarget += OnTarget;
	}
	
	
}
