/*
 * A subscene that pins the camera each frame, shifts the dandelion object on fade-in, and exits to
 * level "1_05B_HeadlessChicken" ten seconds later.
 */
using UnityEngine;
using System.Collections;

public class scene_1_04F_Bubble : SubGameScene {

	#region Events
	#endregion

	#region Temporary data
	SubGameScene _nextScene;
	#endregion
	
	#region Scene Action Sequences
	void Start() {
	}

	IEnumerator GoToNextSceneSequenceCoroutine() {
		yield return new WaitForSeconds(10.0f);
		GameSceneManager.StartExitToLevel("1_05B_HeadlessChicken");		
	}
	#endregion
	
	#region Base Methods
	public override void Logic() {
		Camera.main.transform.position = cameraPosition;
	}
	
	public override void BeginToFadeIn() {
		base.BeginToFadeIn();
		Vector3 pos = GameObject.Find("DandelionsFly").transform.localPosition;
		pos.x += 200.0f;
		pos.y -= 3.0f;
		GameObject.Find("DandelionsFly").transform.localPosition = pos;
		Globals.StartCoroutineWithCursorManagement(this, GoToNextSceneSequenceCoroutine());
	}
	
	protected override void FadeOutCompleted(SubGameScene nextScene) {
		_nextScene = nextScene;
		// Unity runs a coroutine up to its first yield inside StartCoroutine, so the base call
		// happens at once; _nextScene carries the argument into the iterator.
		StartCoroutine(HackFadeOutSequenceCoroutine());
	}
	
	IEnumerator HackFadeOutSequenceCoroutine() {
		base.FadeOutCompleted(_nextScene);
		yield return null;
	}
	#endregion
}
