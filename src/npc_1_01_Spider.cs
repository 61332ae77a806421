using UnityEngine;
using System.Collections;

/// <summary>
/// Spider that guards the door and moves through the states Hidden, Hungry and Exploded. A reaction
/// while Hidden runs it down from the ceiling, scares the bulb character away and shows a thought
/// bubble listing three bugs. While it is Hungry, coming within 4.5 units triggers a fear sequence
/// that sends the character back to the run-away helper. Feeding a beetle, centipede or fly runs a
/// shared eating sequence, and the third meal makes it explode and enables the door. A reaction
/// while Exploded opens the door and plays the bunny's transformation. The state, meal count and
/// flags are serialized, and OnDeserialized rebuilds the pose for each state.
/// </summary>
public class npc_1_01_Spider : AItem {

	/// <summary>
	/// Hidden lasts until the run-down sequence and Hungry until the third swallow; Exploded is
	/// final.
	/// </summary>
	[SerializeThis] public State state = State.Hidden;
	
	/// <summary>
	/// Counts finished swallows; the spider explodes on the one that makes it exactly 3.
	/// </summary>
	[SerializeThis] public int eatCount = 0;
	
	private AItem beetle;
	private AItem fly;
	private AItem scolopendra;
	
	/// <summary>
	/// Each eaten flag dims its own hint bubble to alpha 0.4 when the thought bubble is shown
	/// again.
	/// </summary>
	[SerializeThis] private bool beetleEaten = false;
	[SerializeThis] private bool flyEaten = false;
	[SerializeThis] private bool scolopendraEaten = false;
	[SerializeThis] private bool fear = false;
	
	/// <summary>
	/// Slot 0 holds the bubble's own hint object and slots 1 and 2 hold clones of it; the beetle,
	/// centipede and fly sprites go into them in that order.
	/// </summary>
	private GameObject[] hints = new GameObject[3];
	
	private void OnLogic(){
		if(state == State.Hungry){
			Vector3 bulbPos = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, 0);
			Vector3 pos = Globals.Vector3WithZ(transform.position, 0);
			if(Vector3.Distance(bulbPos, pos) < 4.5f){
				if(!fear){
					// FearSequenceCoroutine hides the cursor and ArrivedCallback shows it again,
					// so together with the fear flag this check keeps the sequence from starting
					// again before the character has fled.
					if(CursorManager.showCursor){
						Globals.StartCoroutineWithCursorManagement(this, FearSequenceCoroutine());
					}
				}
			}
		}
	}
	
	public void SpiderReaction(){
		// A Hungry spider does nothing here; only Hidden and Exploded react.
		switch(state){
			case State.Hidden:
				Globals.StartCoroutineWithCursorManagement(this, SpiderRunDownSequenceCoroutine());
				break;
			case State.Exploded:
				Globals.StartCoroutineWithCursorManagement(this, OpenTheDoorSequenceCoroutine());
				break;
		}
	}
	
	private IEnumerator BlinkSequenceCoroutine() {
		// The timer starts at 0, so the first check happens straight away. When the current
		// animation is not "idle", the timer keeps falling below zero, and the blink fires as soon
		// as idle resumes. Each later blink is 3 to 10 seconds away, played with 2 as the third
		// argument.
		float time = 0;
		while(true){
			time -= Time.deltaTime;
			if(time < 0){
				if(animations.skeletonAnimation.AnimationName == "idle"){
					time = Random.RandomRange(3f, 10f);
					animations.StartAnimation("idle_blink", false, 2);
				}
			}
			yield return null;
		}
	}
	
	private IEnumerator OpenTheDoorSequenceCoroutine() {
		GameObject mask = GameObject.Find("image_1_01_door_mask");
		mask.transform.position = Globals.Vector3WithZ(mask.transform.position, -4.9f);
		Globals.bulbBoy.animations.StartAnimation("door_reach");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		animations.StartAnimation("door_open");
		scene.items["Door"].GetComponent<item_1_01_Door>().animations.StartAnimation("door_open");
		Globals.bulbBoy.animations.StartAnimation("door_reach_reverse");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		
		Globals.StartCoroutineWithCursorManagement(this, scene.items["Door"].GetComponent<item_1_01_Door>().GoThroughDoorSequenceCoroutine());
		Globals.bulbBoy.lightManager.StartFade(0, 5, iTween.EaseType.easeInOutSine, 2.5f);
		yield return new WaitForSeconds(2);
		scene.cameraFollowingX.DisableFollowing();
		Globals.StartCoroutineWithCursorManagement(this, scene.cameraMovement.MoveToSequenceCoroutine(new Vector3(1.4f, 0, 0), iTween.EaseType.easeInOutSine, 5, true));
		yield return new WaitForSeconds(2);
		
		npc_1_01_Bunny bunny = scene.npcs["Bunny"].GetComponent<npc_1_01_Bunny>();
		bunny.animations.StartAnimation("evil_transform");
		Vector3 pos = bunny.transform.position;
		pos.z = -5;
		bunny.transform.position = pos;
		float waitTime = bunny.animations.DurationToAnimationEnd();
		// In the demo, the splash scene starts 1.2 seconds before the transformation ends, with a
		// 3.5-second fade-out. For example, a 4-second transformation waits 2.8 seconds, switches
		// scene, and then waits 1.2 seconds more.
		yield return new WaitForSeconds(waitTime - 1.2f);
		if(Globals.IsDemo()){
			scene.fadeOutTime = 3.5f;
			GameSceneManager.StartSceneWithName("Subroom_DemoSplash");
		}
		yield return new WaitForSeconds(1.2f);
		bunny.animations.StartAnimation("evil_transform_loop", true);
		yield return null;
	}
	
	private IEnumerator SpiderRunDownSequenceCoroutine() {
		animations.StartAnimation("run_down");
		// The run down also plays with 1 as the third argument; after 0.4 seconds both give way to
		// the start pose and the big hiss.
		animations.StartAnimation("run_down_with_movement", false, 1);
		yield return new WaitForSeconds(0.4f);
		animations.SetStartPose();
		animations.StartAnimation("hiss_big");
		float runTime = 3.2f;
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("fear_crawl", true);
		// The bulb character crawls to RunAwayHelper over 3.2 seconds, and the sequence waits the
		// same time before the spider becomes Hungry.
		Globals.bulbBoy.gameObject.GetComponent<MoveTo>().StartMove(scene.globalHelpers["RunAwayHelper"].transform.position, runTime);
		yield return new WaitForSeconds(runTime);
		Globals.bulbBoy.animations.SetStartPose();
		ShowSpiderBubble();
		Enable();
		state = State.Hungry;
		animations.SetStartPose();
		animations.StartAnimation("idle", true);
		// Saving after the state change stores Hungry, so a reload goes through
		// RestoreHungryState.
		Globals.SaveGame("BulbBoyAlwaysSave");
		yield return null;
	}
	
	/// <summary>
	/// Each call adds two new clones of the hint. Index 0 maps to the beetle, index 1 to the
	/// centipede (scolopendra) and index 2 to the fly, and the same order is used for the eaten
	/// checks below.
	/// </summary>
	private void SpiderActionHintFadeIn(GameObject hint, Sprite sprite, float time){
		hints[0] = hint;
		hints[0].transform.localScale = Vector3.one;
		
		hints[1] = (GameObject)Instantiate(hint);
		hints[1].transform.parent = hint.transform.parent;
		hints[1].transform.position = hint.transform.position;
		hints[1].transform.localScale = Vector3.one;
		
		hints[2] = (GameObject)Instantiate(hint);
		hints[2].transform.parent = hint.transform.parent;
		hints[2].transform.position = hint.transform.position;
		hints[2].transform.localScale = Vector3.one;
		
		hints[0].GetComponent<SpriteRenderer>().sprite = Globals.bubblesManager.thoughts["image_1_01_thought_bubble_spider_beetle"];
		hints[1].GetComponent<SpriteRenderer>().sprite = Globals.bubblesManager.thoughts["image_1_01_thought_bubble_spider_centipede"];
		hints[2].GetComponent<SpriteRenderer>().sprite = Globals.bubblesManager.thoughts["image_1_01_thought_bubble_spider_fly"];
		
		// Bugs already eaten fade in only to 0.4 alpha; other hints keep their FadeObject's
		// existing maximum.
		float alphaEatenMax = 0.4f;
		for(int i = 0; i < 3; i++){
			FadeObject fade = hints[i].GetComponent<FadeObject>();
			if(i == 0 && beetleEaten){
				fade.alphaMax = alphaEatenMax;
			}else if(i == 1 && scolopendraEaten){
				fade.alphaMax = alphaEatenMax;
			}else if(i == 2 && flyEaten){
				fade.alphaMax = alphaEatenMax;
			}
			fade.FadeInTime = time;
			fade.FadeIn();
		}
	}
	
	private void SpiderActionHintFadeOut(GameObject hint, float time){
		// Fades out every object held in the hints array.
		foreach(GameObject bubble in hints){
			FadeObject fade = bubble.GetComponent<FadeObject>();
			fade.FadeOutTime = time;
			fade.FadeOut();
		}
	}
	
	private void ShowSpiderBubble(){
		Globals.bubblesManager.StartBubble("spider_3_bugs", this.gameObject, BubbleManager.BubbleType.Thought, 3, SpiderActionHintFadeIn, SpiderActionHintFadeOut);
	}
	
	private IEnumerator FearSequenceCoroutine() {
		fear = true;
		CursorManager.showCursor = false;
		Globals.bulbBoy.StopMove(true);
		// If the bug bubble is open, it is closed and given 0.7 seconds before the hiss starts.
		if(Globals.bubblesManager.IsBubbleInProgress("spider_3_bugs")){
			Globals.bubblesManager.StopBubble("spider_3_bugs");
			yield return new WaitForSeconds(0.7f);
		}
		animations.StartAnimation("hiss");
		Globals.bulbBoy.animations.StartAnimation("fear", true);
		Globals.bulbBoy.lightManager.StartFear(1.3f, 1.6f, Globals.bulbBoy.animations.DurationToAnimationEnd() - 0.6f, 6);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();
		// The run-back's completion calls ArrivedCallback, which turns the character around, shows
		// the bubble again, clears fear and shows the cursor; it ignores whether the character
		// arrived.
		Globals.bulbBoy.StartMoveSystem(scene.globalHelpers["RunAwayHelper"].transform.position, true, true, ArrivedCallback);
	}
	
	private void ArrivedCallback(bool arrived){
		Globals.bulbBoy.moveSystem.FlipX(-1);
		ShowSpiderBubble();
		fear = false;
		CursorManager.showCursor = true;
	}
	
	public IEnumerator ThrowBugScolopendraSequenceCoroutine() {
		Globals.bulbBoy.animations.StartAnimation("feed_centipede");
		// The bug leaves the inventory before the eating starts. The eaten flag is set at once,
		// while eatCount only goes up after the swallow in ThrowCommonSequenceCoroutine.
		scolopendra.RemoveFromInventory();
		Globals.StartCoroutineWithCursorManagement(this, ThrowCommonSequenceCoroutine());
		scolopendraEaten = true;
		yield return null;
	}
	
	public IEnumerator ThrowBugBeetleSequenceCoroutine() {
		Globals.bulbBoy.animations.StartAnimation("feed_beetle");
		beetle.RemoveFromInventory();
		Globals.StartCoroutineWithCursorManagement(this, ThrowCommonSequenceCoroutine());
		beetleEaten = true;
		yield return null;
	}
	
	public IEnumerator ThrowBugFlySequenceCoroutine() {
		Globals.bulbBoy.animations.StartAnimation("feed_fly");
		fly.RemoveFromInventory();
		Globals.StartCoroutineWithCursorManagement(this, ThrowCommonSequenceCoroutine());
		flyEaten = true;
		yield return null;
	}
	
	public IEnumerator ThrowCommonSequenceCoroutine() {
		// Waits for the bulb character's feeding animation, then plays devour five times, pauses
		// 0.7 seconds and swallows.
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();
		for(int i = 0; i < 5; i++){
			animations.StartAnimation("devour");
			yield return new WaitForSeconds(animations.DurationToAnimationEnd());
			animations.SetStartPose();
		}
		yield return new WaitForSeconds(0.7f);
		animations.StartAnimation("swallow");
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		eatCount++;
		// On the third meal, the collider is turned off at 80% of the explosion. The state becomes
		// Exploded and the door is enabled only after the full explosion time.
		if(eatCount == 3){
			yield return new WaitForSeconds(0.9f);
			animations.StartAnimation("explode");
			float explodeTime = animations.DurationToAnimationEnd();
			yield return new WaitForSeconds(explodeTime * 0.8f);
			transform.FindChild("Collider2DVLS").gameObject.SetActive(false);
			yield return new WaitForSeconds(explodeTime * 0.2f);
			
			state = State.Exploded;
			Disable();
			scene.items["Door"].GetComponent<item_1_01_Door>().Enable();
			Globals.bulbBoy.animations.StartAnimation("laugh");
			yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
			Globals.bulbBoy.animations.SetStartPose();
		}else{
			animations.SetStartPose();
			animations.StartAnimation("idle", true);
		}
		// Saves after every meal, so eatCount and the eaten flags persist.
		Globals.SaveGame("BulbBoyAlwaysSave");
		yield return null;
	}
	
	/// <summary>
	/// Restores a loaded Hungry spider by replaying the run down to its idle pose and then enabling
	/// it; unlike the first run down, it does not move the bulb character or show the bubble.
	/// </summary>
	public IEnumerator RestoreHungryState() {
		SpeedUpAnimation();
		animations.StartAnimation("run_down");
		SlowDownAnimation();
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.SetStartPose();
		animations.StartAnimation("idle", true);
		Enable();
		yield return null;
	}
	
	/// <summary>
	/// Any of the three bugs on the cursor sends the character to the throw spot and the broom
	/// sends it to its own spot. Other items, or an empty cursor, use the default stand helper.
	/// </summary>
	public override GameObject GetStandHelper(){
		if(CursorManager.pinnedItem != null){
			if(CursorManager.pinnedItem.name == "Scolopendra"){
				return helpers["StandHelper_Throw"];
			}else if(CursorManager.pinnedItem.name == "Beetle"){
				return helpers["StandHelper_Throw"];
			}else if(CursorManager.pinnedItem.name == "Fly"){
				return helpers["StandHelper_Throw"];
			}else if(CursorManager.pinnedItem.name == "Broom"){
				return helpers["StandHelper_Broom"];
			}
		}
		return helpers["StandHelper"];
	}
	
	public override void AwakeItem() {
		// The spider stays disabled until the run-down sequence or a restored state enables it.
		Disable();
	}
	
	public override void RegisterItem() {
		StartCoroutine(BlinkSequenceCoroutine());
		// The beetle and scolopendra come from the "Subroom_Drawer" and "Subroom_UnderBed" scenes,
		// so those scenes must be available by name when this item registers.
		beetle = GameSceneManager.GetSceneWithName("Subroom_Drawer").npcs["Beetle"].GetComponent<AItem>();
		fly = scene.npcs["Fly"].GetComponent<AItem>();
		scolopendra = GameSceneManager.GetSceneWithName("Subroom_UnderBed").items["Scolopendra"].GetComponent<AItem>();
		onLogic += OnLogic;
	}
	
	void OnDeserialized(){
		switch(state){
			case State.Hidden:
				animations.StartAnimation("hidden_on_ceiling");
				Disable();
				break;
			case State.Hungry:
				// For a restored Hungry spider, the eyes object registers its animation follower
				// before the idle pose comes back.
				GameObject eyes = GameObject.Find("spine_1_01_spider_eyes");
				AnimationFollower follow = eyes.GetComponent<AnimationFollower>();
				follow.RegisterFollower();
				StartCoroutine(RestoreHungryState());
				break;
			case State.Exploded:
				SpeedUpAnimation();
				animations.StartAnimation("explode");
				transform.FindChild("Collider2DVLS").gameObject.SetActive(false);
				Disable();
				SlowDownAnimation();
				break;
		}
		// This unblocks the fade manager that the main scene leaves blocked when it loads a save.
		FadeManager.blockFadeManager = false;
	}

	public enum State{
		Hidden,
		Hungry,
		Exploded
	};
}
