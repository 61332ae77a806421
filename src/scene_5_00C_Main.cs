/*
 * Runs the opening cutscene. Start switches to the main subroom and hides the cursor.
 * BeginToFadeIn caches both actors and hides the mothdog. Once the fade-in completes, a scripted
 * exchange plays: the mothdog arrives and licks, the bulb boy cheers and speaks, and a bubble
 * shows two hint sprites in turn. The scene ends by slowing the bulb boy to 0.2 and switching to
 * "Subroom_A_AtticIntro".
 */
using UnityEngine;
using System.Collections;

public class scene_5_00C_Main : SubGameScene
{
	item_5_00C_BulbBoy bb;
	item_5_00C_Mothdog mothdog;
	
	void Start () 
	{
		GameSceneManager.StartSceneWithName("Subroom_Main");
		CursorManager.showCursor = false;
	}
	
	/// <summary>
	/// Slot 0 holds the bubble's own hint object and slot 1 holds a clone of it.
	/// </summary>
	GameObject[] hints = new GameObject[2];
	void ActionHintFadeIn(GameObject hint, Sprite sprite, float time)
	{
		hints[0] = hint;
		// Scales to 1/1.2, about 0.83; both sprites come from bubblesManager.speachs by fixed
		// keys.
		hints[0].GetComponent<BoneFollower>().scaleMultiplier = Vector2.one/1.2f;
		hints[0].GetComponent<SpriteRenderer>().sprite = Globals.bubblesManager.speachs["image_5_00C_speak_grandpa"];
		
		// The clone shares the original's parent and position and stays hidden until the first
		// hint fades out.
		hints[1] = GameObject.Instantiate(hint) as GameObject;
		hints[1].transform.parent = hint.transform.parent;
		hints[1].transform.position = hint.transform.position;
		hints[1].GetComponent<BoneFollower>().scaleMultiplier = Vector2.one/1.2f;
		hints[1].GetComponent<SpriteRenderer>().sprite = Globals.bubblesManager.speachs["image_5_00C_speak_go_home"];
		hints[1].GetComponent<SpriteRenderer>().enabled = false;
		
		StartCoroutine(ActionHintFadeInSequencecoroutine());
	}
	IEnumerator ActionHintFadeInSequencecoroutine()
	{
		hints[0].GetComponent<FadeObject>().FadeInTime = 0.3f;
		hints[0].GetComponent<FadeObject>().FadeIn();
		// Timeline: fade in over 0.3 s, hold until 2.3 s, fade out over 0.2 s, then the second
		// hint appears at 2.5 s.
		yield return new WaitForSeconds(2.3f);
		
		hints[0].GetComponent<FadeObject>().FadeOutTime = 0.2f;
		hints[0].GetComponent<FadeObject>().FadeOut();
		yield return new WaitForSeconds(0.2f);
		
		hints[1].GetComponent<SpriteRenderer>().enabled = true;
		hints[1].GetComponent<FadeObject>().FadeInTime = 0.3f;
		hints[1].GetComponent<FadeObject>().FadeIn();
	}
	/// <summary>
	/// Fades only the clone, which is the hint still showing at that point.
	/// </summary>
	void ActionHintFadeOut(GameObject hint, float time)
	{
		hints[1].GetComponent<FadeObject>().FadeOutTime = 0.2f;
		hints[1].GetComponent<FadeObject>().FadeOut();
	}
	
	IEnumerator PlayIntroSequenceCoroutine()
	{
		bb.animations.StartAnimation("start", false, TrackSectionID.MainTrack);
		mothdog.animations.meshRenderer.enabled = true;
		mothdog.animations.SetStartPose();
		mothdog.animations.StartAnimation("comes", false, TrackSectionID.MainTrack);
		// Wings and eyes layers play on tracks 1 and 2 over the main-track "comes".
		mothdog.animations.StartAnimation("wings_mix", true, 1);
		mothdog.animations.StartAnimation("happy_eyes_mix", true, 2);
		
		yield return new WaitForSeconds(mothdog.animations.DurationToAnimationEnd(0));
		
		bb.animations.StartAnimation("happy_start", false, TrackSectionID.MainTrack);
		// The eyes layer on track 2 stops when licking begins.
		mothdog.animations.StopAnimations(2);
		mothdog.animations.StartAnimation("lick_start", 	false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(mothdog.animations.DurationToAnimationEnd(0));
		mothdog.animations.StartAnimation("lick_loop", 	true, TrackSectionID.MainTrack);
		// Waits whatever remains of happy_start after lick_start has finished.
		yield return new WaitForSeconds(bb.animations.DurationToAnimationEnd(0));
		
		bb.animations.StartAnimation("heart_mix", false, 1);
		bb.animations.StartAnimation("happy_loop", true, TrackSectionID.MainTrack);
		// Six times the reported happy_loop duration; for example, 1 s gives 6 s.
		yield return new WaitForSeconds(bb.animations.DurationToAnimationEnd(0) * 6);
		
		bb.animations.StartAnimation("speak_start", false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(bb.animations.DurationToAnimationEnd(0));
		// The bubble lasts 4.75 s, and its callbacks drive the two hint sprites above.
		Globals.bubblesManager.StartBubble("image_5_00C_speak_grandpa", bb.gameObject, BubbleManager.BubbleType.Speach, 4.75f, ActionHintFadeIn, ActionHintFadeOut);
		
		mothdog.animations.StartAnimation("serious_start", 	false, TrackSectionID.MainTrack);
		bb.animations.StartAnimation("speak_loop", true, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(bb.animations.DurationToAnimationEnd(0) * 3);
		
		mothdog.animations.StartAnimation("serious_nod", 	false, TrackSectionID.MainTrack);
		yield return new WaitForSeconds(bb.animations.DurationToAnimationEnd(0));
		
		// Called with no track, unlike the track-specific stops elsewhere.
		bb.animations.StopAnimations();
		
		yield return new WaitForSeconds(0.5f);
		// Plays "speak_reverse" at a fifth of normal speed.
		bb.animations.SetTimeScale(0.2f);
		bb.animations.StartAnimation("speak_reverse", false, TrackSectionID.MainTrack);
		
		// The subroom changes at once, without waiting for the reverse to finish.
		GameSceneManager.StartSceneWithName("Subroom_A_AtticIntro");
	}
	
	public override void Logic()
	{
	}
	
	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();
		
		StartCoroutine(PlayIntroSequenceCoroutine());
	}
	public override void BeginToFadeIn()
	{
		// Cached here because both coroutines and the "comes" start below need them.
		bb = items["BulbBoy"].GetComponent<item_5_00C_BulbBoy>();
		mothdog = items["Mothdog"].GetComponent<item_5_00C_Mothdog>();
		// Hidden until PlayIntroSequenceCoroutine turns the mesh back on.
		mothdog.animations.meshRenderer.enabled = false;
		
		base.BeginToFadeIn();
		
		// Started after the base fade-in; the intro later resets the pose and starts "comes"
		// again.
		mothdog.animations.StartAnimation("comes", false, TrackSectionID.MainTrack);
	}
}
