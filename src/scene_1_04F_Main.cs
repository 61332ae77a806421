/*
 * The main subscene of level 1_04F sends a new game to the intro, then runs the opening camera pan
 * with flappy's flights. It ends with a camera rise that hands over to the bubble subroom.
 * FadeInCompleted passes withBall to the ball. The mothdog's flight starts the closing move.
 */
using UnityEngine;
using System.Collections;

public class scene_1_04F_Main : SubGameScene {
	#region Goes to persistencyData
	[SerializeThis]
	public bool withBall;
	#endregion
	
	#region Temporary data
	bool introPresented = false;
	[SerializeThis]
	public bool logicEnabled;
	float musicVolume = 1.0f;
	bool bubbleSceneStarted;
	#endregion
	
	#region Scene Action Sequences
	void Start() {
		Time.timeScale = 1.0f;
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
	}

	public IEnumerator CameraMoveToBallSequenceCoroutine() {
		yield return StartCoroutine(cameraMovement.MoveToSequenceCoroutine(new Vector3(6.0f, 0.0f, 0.0f), iTween.EaseType.easeOutSine,
			2.0f, true, false));
		
		yield return new WaitForSeconds(0.5f);
		
		yield return StartCoroutine(cameraMovement.MoveToSequenceCoroutine(new Vector3(-6.0f, 0.0f, 0.0f), iTween.EaseType.easeInOutSine,
			3.3f, false, true));

		yield return null;
	}

	/// <summary>
	/// Stops logic and camera following, waits 3 s, then eases the camera up to 12 units; it ends
	/// early if the active subscene is no longer the main one.
	/// </summary>
	public IEnumerator CameraMoveEndSequenceCoroutine() {

		logicEnabled = false;
		cameraFollowingX.DisableFollowing();
		yield return new WaitForSeconds(3.0f);
		
		float dist = 12.0f;

		Vector3 startPos = Camera.main.transform.position;
		Vector3 offset = Vector3.zero;
		Camera.main.transform.position = startPos;
		float progress = 0.0f;
		do {
			Globals.IncrementProgress(ref progress, 11.0f, -1.0f);
			offset.y = iTween.easeInSine(0.0f, dist, progress);
			if (GameSceneManager.actualSubScene != GameSceneManager.GetSceneWithName("Subroom_Main")) {
				yield break;
			}

			Camera.main.transform.position = startPos + offset;
			// Past 70% of the rise, the bubble subroom starts with a 2.5 s fade-out, and
			// bubbleSceneStarted keeps this to once.
			if (progress > 0.7f && !bubbleSceneStarted) {
				fadeOutTime = 2.5f;
				GameSceneManager.StartSceneWithName("Subroom_Bubble", string.Empty);
				bubbleSceneStarted = true;
			}
			yield return null;
		} while(progress < 1.0f);

		yield return null;
	}

	IEnumerator StartSequenceCoroutine() {
		// The zero-length first move puts the camera 14 units up at once; the second brings it
		// down over 12 s while flappy's flights start at 2.5, 7.9 and 9.9 s.
		Globals.StartCoroutineWithCursorManagement(this, GetComponent<CameraMovement>().MoveToSequenceCoroutine(new Vector3(0.0f, 14.0f, 0.0f), iTween.EaseType.linear, 0.0f, true, false));
		Globals.StartCoroutineWithCursorManagement(this, GetComponent<CameraMovement>().MoveToSequenceCoroutine(new Vector3(0.0f, -14.0f, 0.0f), iTween.EaseType.easeOutSine, 12.0f, false, true));
		
		yield return new WaitForSeconds(2.5f);
		npc_1_04F_Flappy flappy = npcs["Flappy"].GetComponent<npc_1_04F_Flappy>();
		flappy.StartFlyFromWellToFirstBranch();
		yield return new WaitForSeconds(5.4f);
		flappy.StartFlyFromFirstBranchToSecondBranch();
		yield return new WaitForSeconds(2.0f);
		flappy.StartFlyFromSecondBranchToNest();
		CursorManager.ResetCursorReferenceCount();
	}
	#endregion
	
	#region Base Methods
	public override void Logic() {
		if (bubbleSceneStarted) {
			// Once the bubble subroom starts, the volume falls from 1 to 0 in about one second.
			musicVolume -= Time.deltaTime;
			musicVolume = Mathf.Clamp01(musicVolume);
		}
	}
	
	public override void BeginToFadeIn() {
		if (firstTime && Globals.LoadGame()) {
			isLoadingGame = true;
		}
		
		if (firstTime && !isLoadingGame) {
			// On a fresh game the first fade-in goes to the intro and skips the base fade-in; the
			// next one runs the opening sequence.
			if (!introPresented) {
				introPresented = true;
			
				FadeManager.ResetManager();
				GameSceneManager.actualSubScene = null;
				GameSceneManager.StartSceneWithName("Subroom_Intro", string.Empty);
				return;
			}
			else {
				StartCoroutine(StartSequenceCoroutine());
			}
		}
		base.BeginToFadeIn();
	}
	
	protected override void FadeInCompleted() {
		base.FadeInCompleted();
		items["Ball"].GetComponent<item_1_04F_Ball>().StartScene(withBall);
		if (withBall) {
			withBall = false;
		}
	}
	#endregion
}
