/*
 * Runs the main room scene. On start it resets the time scale, starts the "Subroom_Main" scene and
 * blocks the fade manager. On the first fade-in it tries to load a saved game. Only when no save
 * was loaded does it unblock fades and play the opening camera pan and thought bubble. Each logic
 * tick picks the walking sound by testing whether the bulb character stands inside an ellipse
 * around the carpet center.
 */
using UnityEngine;
using System.Collections;

public class scene_1_01_Main : SubGameScene {
	
	private GameObject centerOfTheCarpet;
	private bool visibleFirstBubble = true;
	
	// Use this for initialization
	void Start () {
		Time.timeScale = 1;
		GameSceneManager.StartSceneWithName("Subroom_Main");
		// This stays blocked on a loaded game, because BeginToFadeIn only clears it when no save
		// was loaded; the spider's OnDeserialized is one place that clears it after loading.
		FadeManager.blockFadeManager = true;
	}
	
	public override void AwakeScene() {
	}
	
	private IEnumerator StartFirstSequenceCoroutine() {
		float distance = 15;
		// Two camera moves start together: one along -15 on x with a time argument of 0, and one
		// along +15 with 5 and an ease-out curve.
		Globals.StartCoroutineWithCursorManagement(this, cameraMovement.MoveToSequenceCoroutine(new Vector3(-distance, 0, 0), iTween.EaseType.linear, 0, true));
		Globals.StartCoroutineWithCursorManagement(this, cameraMovement.MoveToSequenceCoroutine(new Vector3(distance, 0, 0), iTween.EaseType.easeOutSine, 5, false));
		yield return new WaitForSeconds(4);
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bubblesManager.StartBubble("image_1_01_thought_bubble_where_are_youl", Globals.bulbBoy.gameObject, BubbleManager.BubbleType.Thought, 4);
		yield return new WaitForSeconds(3);
		Globals.bubblesManager.StopBubble("image_1_01_thought_bubble_where_are_youl");
		yield return null;
	}
	
	public override void Logic() {
		// The carpet helper is looked up on the first logic tick and kept for later ticks.
		if(centerOfTheCarpet == null){
			centerOfTheCarpet = globalHelpers["CenterOfTheCarpet"];
		}
		Vector3 center = Globals.bulbBoy.transform.position - centerOfTheCarpet.transform.position;
		float a = 5;
		float b = 3;
		// Ellipse test with half-widths 5 on x and 3 on y; z is ignored. An offset of (4, 2) gives
		// 0.64 + 0.44 = 1.08, which is above 1, so the floor sound plays. An offset of (3, 1)
		// gives 0.36 + 0.11 = 0.47, so the carpet sound plays.
		float dist = center.x * center.x / (a*a) + center.y * center.y / (b*b);
		if(dist > 1){
			Globals.bulbBoy.moveSystem.SetMoveSound("walk_floor");
		}else{
			Globals.bulbBoy.moveSystem.SetMoveSound("walk_carpet");
		}
	}
	
	public override void BeginToFadeIn() {
		if(firstTime){
			if(Globals.LoadGame()){
				isLoadingGame = true;
			}
		}
		if(!isLoadingGame){
			FadeManager.blockFadeManager = false;
		}
		base.BeginToFadeIn();
		// The intro only plays on the scene's first entry in a fresh game.
		if(firstTime){
			if(!isLoadingGame){
				CursorManager.showCursor = true;
				Globals.StartCoroutineWithCursorManagement(this, StartFirstSequenceCoroutine());
			}
		}
	}

}
