/*
 * Drives the mothdog caught in the web. Clicking it while Live plays a short talk; a vomit hit
 * sends it to Dead, the player's death sends it to Fear, and Free flies it off along a path while
 * starting the next level. GetStandHelper may route the player's walk through the ground item
 * before returning its stand point. Its death animation event starts the game-over sequence.
 */
using UnityEngine;

public class npc_4_04B_Mothdog : AItem
{
	public enum State
	{
		Live,
		Fear,
		Dead,
		Free
	}

	private item_4_04B_Ground ground;

	/// <summary>
	/// True during the click talk, until the mothdog is back in tangled_idle.
	/// </summary>
	public bool speakWithMothdogInProgress;

	private void OnTarget()
	{
		if ((State)GetState() == State.Live)
		{
			Globals.StartCoroutineWithCursorManagement(this, TargetSequencecoroutine());
		}
	}

	private System.Collections.IEnumerator TargetSequencecoroutine()
	{
		speakWithMothdogInProgress = true;
		Globals.bulbBoy.animations.StartAnimation("mothdog_speak");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.StartAnimation("idle", true);
		animations.StartAnimation("tangled_twitch");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.StartAnimation("tangled_idle");
		speakWithMothdogInProgress = false;
	}

	private System.Collections.IEnumerator Free_Enter()
	{
		CursorManager.showCursor = false;
		animations.StartAnimation("tangled_free_start");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.SetStartPose();
		animations.StartAnimation("fly_happy", true);
		// BoneFollower is turned off so it no longer places the mothdog while the path moves it.
		scene.npcs["Mothdog"].GetComponent<BoneFollower>().enabled = false;
		float progress = 0.0f;
		Vector3 posOld = transform.position;
		bool nextSceneStarted = false;
		do
		{
			// The flight along MothdogFreePath takes 4.5 seconds, eased in and out.
			Globals.IncrementProgress(ref progress, 4.5f);
			iTween.PutOnPath(transform, iTweenPath.GetPath("MothdogFreePath"), iTween.easeInOutSine(0f, 1f, progress));
			posOld = transform.position;
			yield return null;
			// The next level starts once, at 70% progress, about 3.15 s into the 4.5 s flight,
			// while the flight still finishes.
			if (!nextSceneStarted && progress > 0.7f)
			{
				nextSceneStarted = true;
				GameSceneManager.StartExitToLevel("5_00C_AtticIntro");
			}
		}
		while (progress < 1.0f);
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
	}

	public override GameObject GetStandHelper()
	{
		// While the player is on the ground and nothing is postponed, the walk is handed to the
		// ground item and null is returned; otherwise the stand helper comes back directly.
		if (ground.postponeItem == null && (item_4_04B_Ground.State)ground.GetState() == item_4_04B_Ground.State.OnTheGround)
		{
			ground.PostponeWalkFromGroundToGlassItem(this, helpers["StandHelper"].transform.position);
			return null;
		}
		return helpers["StandHelper"];
	}

	private System.Collections.IEnumerator Dead_Enter()
	{
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
		animations.StartAnimation("tangled_vomit_comes");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.SetStartPose();
		animations.StartAnimation("tangled_vomit_loop", true);
		// The vomit loop runs for four times its remaining length before the death starts.
		yield return new WaitForSeconds(animations.DurationToAnimationEnd() * 4.0f);
		Globals.bulbBoy.animations.StartAnimation("fear", true);
		animations.StartAnimation("tangled_death_start");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.StartAnimation("tangled_death_loop");
	}

	private void DeathEvent()
	{
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
	}

	public override void AwakeItem()
	{
		Initialize<State>();
	}

	private System.Collections.IEnumerator Fear_Enter()
	{
		animations.StartAnimation("tangled_bark");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.SetStartPose();
		animations.StartAnimation("tangled_fear", true);
		yield break;
	}

	private System.Collections.IEnumerator Idle_Enter()
	{
		// The state is checked again after each wait, so leaving Live stops the twitch and ends
		// the loop.
		do
		{
			if ((State)GetState() == State.Live)
			{
				animations.StartAnimation("tangled_idle", true);
			}
			yield return new WaitForSeconds(Random.Range(3f, 10f));
			if ((State)GetState() == State.Live)
			{
				animations.SetStartPose();
				animations.StartAnimation("tangled_twitch");
				yield return new WaitForSeconds(animations.DurationToAnimationEnd());
			}
		}
		while ((State)GetState() == State.Live);
		yield break;
	}

	public override void RegisterItem()
	{
		ground = scene.items["Ground"].GetComponent<item_4_04B_Ground>();
		animations.AddEventCallback("death", DeathEvent);
		ChangeState(State.Live);
		onTarget = (DelegateOnTarget)System.Delegate.Combine(onTarget, new DelegateOnTarget(OnTarget));
	}
}
