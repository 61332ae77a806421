using UnityEngine;
using System.Collections;

public class scene_1_01_DemoSplash : SubGameScene {

	void Start () {
	}
	
	public override void Logic() {
		if(InputManager.anyButtonDown){
			if(InputManager.clickDown){
				#if UNITY_ANDROID
				Application.OpenURL("market://details?id=YOUR_ID");
				#elif UNITY_IPHONE
				Application.OpenURL("itms-apps://itunes.apple.com/app/id" + Globals.productIdentifiers[BBConstants.AppType.Demo][BBConstants.App.iPhone]);
				#endif
			}
		}
	}
	
	private IEnumerator BeginToFadeInSequenceCoroutine() {
		yield return new WaitForSeconds(1.0f);
		Globals.SetCameraGreen_IOS();
		CursorManager.showCursor = false;
		SoundSystem.music.volume = 1f;
		base.BeginToFadeIn();
	}
	
	public override void BeginToFadeIn() {
		StartCoroutine(BeginToFadeInSequenceCoroutine());
	}

}
