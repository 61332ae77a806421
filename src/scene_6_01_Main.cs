using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the main sub-scene of 6_01. On a fresh start it first plays the Subroom_D_Final intro,
/// then the sitting sequence: the grandpa starts choking and the bulb boy stays seated until
/// canGetDown is set and the player clicks. On a loaded game it skips the sequence, shows the chair
/// already fallen, and may open the drawer sub-scene at once. Through IWalkObserverBlocker it
/// reports blocking to the bulb boy until he gets down.
/// </summary>
public class scene_6_01_Main : SubGameScene, IWalkObserverBlocker {
		
		// Private variables -----------------------------------------------------
	private PolyNavObstacle sitingObstacle;
	
	private bool introPresented;
	/// <summary>
	/// Returned by Blocking(). It stays true until the bulb boy gets off his seat or a saved game
	/// loads.
	/// </summary>
	private bool blocking = true;
		
		// Other functions -------------------------------------------------------
	public static bool canGetDown = false;
		
		// Implementation of SubGameScene ----------------------------------------
	public override void AwakeScene() {
		if (sitingObstacle == null) {
			sitingObstacle = GameObject.Find("SittingObstacle").GetComponent<PolyNavObstacle>();
		}
	}
	
		// Implementation of IWalkObserverBlocker ------------------------------
	public bool Blocking() {
		return blocking;
	}
	
		// Private functions -----------------------------------------------------
	void Start() {
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
		// Registers this scene so the bulb boy consults Blocking().
		Globals.bulbBoy.AddBlocker(this);
	}

	// Other functions -------------------------------------------------------
	private IEnumerator StartSequenceCoroutine() {
		CursorManager.showCursor = false;
		
		blocking = true;
		
		StartCoroutine(npcs["Grandpa"].GetComponent<npc_6_01_Grandpa>().StartSequenceCoroutine());
		
		Globals.bulbBoy.animations.StartAnimation("sit_idle", true, 0, true);
		
		yield return new WaitForSeconds(2);
		
		Globals.bulbBoy.animations.StartAnimation("sit_look_at_eelpout", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		
		yield return new WaitForSeconds(1);
		
		Globals.bulbBoy.animations.StartAnimation("sit_look_at_eelpout_reverse", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		
		Globals.bulbBoy.animations.StartAnimation("sit_idle", true, 0, true);
		
		yield return new WaitForSeconds(0.5f);
		
		Globals.bulbBoy.animations.StartAnimation("sit_speak", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		
		Globals.bulbBoy.animations.StartAnimation("sit_idle", false, 0, true);
		
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		
		Globals.bulbBoy.moveSystem.ChangeMovingMode("walk_sad", "idle_sad", -1);
		
		// Holds here until the grandpa's sequence sets canGetDown.
		do {
			yield return null;
		} while (!canGetDown);
		
		// this force a delay
		yield return new WaitForEndOfFrame();
		
		CursorManager.showCursor = true;
		
		CursorManager.showCursor = true;
		
		// Waits for a click, then plays the get-down animation to its end before unblocking.
		while (true) {
			if (InputManager.clickDown) {
				Globals.bulbBoy.animations.StartAnimation("sit_get_down", false, 0, true);
				yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
				break;
			}
			
			yield return null;
		}
		
		blocking = false;
		
		while (true) {
			// Enables the seat obstacle only once the bulb boy has moved past z = -4.5.
			if (Globals.bulbBoy.transform.position.z < -4.5f) {
				sitingObstacle.enabled = true;
				break;
			}
			
			yield return null;
		}
	}
	
		// Implementation of AScene ----------------------------------------------
	public override void BeginToFadeIn() {
		base.BeginToFadeIn();
		
		if (firstTime) {
			// A non-zero value here skips loading the save even when one exists.
			int restart = PlayerPrefs.GetInt("Scene6_01ForceRestart", 0);

			if (restart == 0 && Globals.LoadGame()) {	
				blocking = false;
				
				isLoadingGame = true;	
			
				int i = PlayerPrefs.GetInt("Scene6_01ShouldStartInsideDrawer", 0);
				
				// Set elsewhere when the game should resume inside the drawer. It opens that
				// sub-scene directly, and clearing firstTime skips the rest of the first-time
				// setup.
				if (i > 0) {
					CursorManager.ResetCursorReferenceCount();
					
					Globals.bulbBoy.animations.StartAnimation("drawer_reach", false, 0, true);
					GameSceneManager.StartSceneWithName("Subroom_Drawer", string.Empty);
					firstTime = false;
				}
			}

			if (!isLoadingGame) {
				// On the first pass the intro sub-scene plays and firstTime stays true, so the
				// next BeginToFadeIn reaches the else branch and the start sequence. The else
				// branch clears the force-restart flag.
				if (!introPresented) {
					introPresented = true;
					
					FadeManager.ResetManager();
					GameSceneManager.actualSubScene = null;
					GameSceneManager.StartSceneWithName("Subroom_D_Final", string.Empty);
					firstTime = true;
					
					return;
				} else {
					PlayerPrefs.SetInt("Scene6_01ForceRestart", 0);
				}
			} else {
				// Force show contents without transition
				item_6_01_Chair chair = items["Chair"].GetComponent<item_6_01_Chair>();
				
				// Plays the fall at ten times speed so a loaded game shows the chair already down
				// with no visible transition.
				chair.animations.SetTimeScale(10);
				chair.animations.StartAnimation("fall", false, 0, true);
			}
		}
		
		if (!isLoadingGame && firstTime) {
			Globals.StartCoroutineWithCursorManagement(this, StartSequenceCoroutine());
		}
	}
	
	protected override void FadeInCompleted() {
		base.FadeInCompleted();
	}

	public override void OnRestarted ()
	{
	}

	public override void Logic() {
		
	}
}
