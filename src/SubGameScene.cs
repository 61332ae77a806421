/*
 * Base behaviour for every sub-scene. Awake caches the camera helpers and the Items, NPCs and
 * GlobalHelpers children. BeginToFadeIn sets up the camera scale, light, audio and start
 * callbacks, then hands FadeInCompleted to FadeManager by name; BeginToFadeOut hands over
 * FadeOutCompleted, which ends in GameSceneManager.OnSceneFadedOut. Static state crosses scenes:
 * restarted marks a Restart reload, and bulbBoyReverseAnim carries an animation name from the
 * outgoing scene to the incoming one. While the scene is active, Update drives the camera helpers
 * and the subclass's Logic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[DoNotSerializePublic]
public abstract class SubGameScene : MonoBehaviour
{
	/// <summary>
	/// Static, so it survives the level reload that Restart starts; the next BeginToFadeIn calls
	/// OnRestarted and clears it.
	/// </summary>
	public static bool restarted = false;
	public bool changeCameraForScreenProportions = false;
	public Vector3 cameraPosition = Vector3.zero;
	public Dictionary<string,GameObject> items;
	public Dictionary<string,GameObject> npcs;
	public Dictionary<string,GameObject> globalHelpers;
	public bool movingScene = true;
	public bool firstTime = true;
	public bool lastTime = false;
	public bool isLoadingGame = false;
	public bool dreamHintMoveCamera = false;
	public bool manualPlayMusic = false;
	public bool stopMusicAtExit = false;

	[HideInInspector]
	public CameraThrilling cameraThrilling;
	[HideInInspector]
	public CameraFollowingX cameraFollowingX;
	[HideInInspector]
	public CameraFollowingY cameraFollowingY;
	[HideInInspector]
	public CameraMovement cameraMovement;

	private Material lightDefaultBBMaterial;
	private Material lightDefaultMaterial;
	
	public float firstTimeFadeInTime = 1.0f;
	public float fadeInTime = 1.0f;
	public float fadeOutTime = 1.0f;
	public Color fadeDestinationColor2 = Color.black;
	public bool changeVolumeFadeInFirstTime = false;
	public bool changeVolumeFadeIn = true;
	public bool changeVolumeFadeOut = true;

	void Awake()
	{
		if(Application.loadedLevel != 0) { Globals.SaveCurrentLevelName(); }
		cameraThrilling = this.GetComponent<CameraThrilling>();
		cameraFollowingX = this.GetComponent<CameraFollowingX>();
		cameraFollowingY = this.GetComponent<CameraFollowingY>();
		cameraMovement = this.GetComponent<CameraMovement>();
		// Each dictionary comes from a child with exactly that name. Later loops null-check items
		// and npcs before use.
		items = Globals.GetChildrenFrom(transform.FindChild("Items"));
		npcs = Globals.GetChildrenFrom(transform.FindChild("NPCs"));
		globalHelpers = Globals.GetChildrenFrom(transform.FindChild("GlobalHelpers"));
		// This scene light material is used when a LightHelper exists; bulbBoy's own material is
		// captured later in BeginToFadeIn.
		lightDefaultMaterial = Resources.Load<Material>("Light60Points_Default");
		bulbBoyReverseAnim = string.Empty;
		AwakeScene();
	}
	
	public virtual void AwakeScene()
	{
		bulbBoyReverseAnim = string.Empty;
	}

	public virtual void OnRestarted()
	{
		bulbBoyReverseAnim = string.Empty;
	}

	public void Restart()
	{
		restarted = true;
		Globals.LoadLevel(Application.loadedLevelName);
	}

	public MainMenu_Button backButtonFromSubScene;

	public bool alwaysShowDonTouch = false;

	bool audioListenerFollowCameraInProgress = false;
	/// <summary>
	/// Parents the music object to the camera. In moving scenes it starts at bulbBoy's head offset.
	/// Then, every frame while the active scene moves, it pins z to 0.1 in front of bulbBoy. Each
	/// start call runs another loop, and clearing the flag ends them all. Each loop then calls
	/// SetAudioListener, which restarts following when there is no bulbBoy, or in a non-moving
	/// scene other than 1_05B_HeadlessChicken.
	/// </summary>
	IEnumerator AudioListenerFollowCamera()
	{
		audioListenerFollowCameraInProgress = true;
		Globals.musicObject.transform.parent = Camera.main.transform;

		if(Globals.bulbBoy != null && movingScene)
		{
			Globals.musicObject.transform.localPosition = new Vector3( Globals.bulbBoy.GetHeadHelper().transform.position.x - Camera.main.transform.position.x, Globals.bulbBoy.GetHeadHelper().transform.position.y - Camera.main.transform.position.y, 0.0f);
		}
		else
		{
			Globals.musicObject.transform.localPosition = Vector3.zero;
		}

		do
		{
			if(GameSceneManager.actualSubScene.movingScene)
			{
				Globals.musicObject.transform.position = Globals.Vector3WithZ(Globals.musicObject.transform.position, Globals.bulbBoy.transform.position.z - 0.1f);
			}

			yield return null;
		}
		while(audioListenerFollowCameraInProgress);

		SetAudioListener();
	}

	public void StartAudioListenerFollowingCamera()
	{
		StartCoroutine(AudioListenerFollowCamera());
	}
	
	public void StopAudioListenerFollowingCamera()
	{
		audioListenerFollowCameraInProgress = false;
	}

	/// <summary>
	/// Picks the listener target: follow bulbBoy in moving scenes, use a fixed spot at his head in
	/// the named level, and follow the camera otherwise, including when there is no bulbBoy.
	/// </summary>
	private void SetAudioListener()
	{
		if(Globals.bulbBoy) 
		{
			if(GameSceneManager.actualSubScene.movingScene) 
			{
				Globals.soundSystem.SetAudioListenerToFollowBulbBoy();
			}
			else 
			{
				if(Application.loadedLevelName == "1_05B_HeadlessChicken") 
				{
					Globals.musicObject.transform.parent = null;
					Globals.musicObject.transform.localPosition = Vector3.zero;
					Globals.musicObject.transform.position = Globals.bulbBoy.GetHeadHelper().transform.position;
				}
				else 
				{
					StartAudioListenerFollowingCamera();
				}
			}
		}
		else 
		{
			StartAudioListenerFollowingCamera();
		}
	}

	public bool cameraMoved = false;
	bool moveCameraInProgress = false;
	public Vector3 returnCameraPosition;
	public bool exceptioonalCameraMoveAndCanMovingBBAtTheSametimeFor5_02;

	/// <summary>
	/// Only one move is allowed at a time. moveCameraInProgress is cleared only by the coroutine
	/// that ReturnMoveCamera starts, so each move needs a return before another unforced move is
	/// accepted. A forced move skips saving returnCameraPosition, so the return still goes to the
	/// point saved before the first move.
	/// </summary>
	public void MoveCamera (Vector3 target, float time, iTween.EaseType ease = iTween.EaseType.easeOutSine, bool forceMove = false, bool narrowing = true, bool _exceptioonalCameraMoveAndCanMovingBBAtTheSametimeFor5_02 = false, bool _exceptioonalNarrowingFor5_05 = false)
	{
		exceptioonalCameraMoveAndCanMovingBBAtTheSametimeFor5_02 = _exceptioonalCameraMoveAndCanMovingBBAtTheSametimeFor5_02;

		if(moveCameraInProgress && !forceMove)
		{
			Debug.Log("MoveCamera Error: moveCameraInProgress = true");
			return;
		}

		moveCameraInProgress = true;
		// The 5_02 flag leaves camera following on, and IsCameraMoved then reports false.
		if(!exceptioonalCameraMoveAndCanMovingBBAtTheSametimeFor5_02)
		{
			if(cameraFollowingX)
				cameraFollowingX.DisableFollowing();
			if(cameraFollowingY)
				cameraFollowingY.DisableFollowing();
		}

		if(!forceMove)
		{
			returnCameraPosition = cameraMovement.cameraStartPosition + cameraMovement.cameraOffsetMoving + cameraMovement.cameraOffsetFollowing;
		}

		// The target is made relative to the camera's offsets, then clamped by the follow helpers'
		// Narrow methods when narrowing is on. The 5_05 option subtracts the offsets without
		// clamping.
		Vector3 p2 = target - cameraMovement.cameraOffsetMoving;
		if(cameraFollowingY)
			p2.y -= cameraFollowingY.followingOffsetY;

		if(narrowing)
		{
			if(cameraFollowingX)
				p2.x = cameraFollowingX.NarrowPositionX(p2.x - cameraMovement.cameraStartPosition.x) - cameraMovement.cameraOffsetFollowing.x;
			if(cameraFollowingY)
				p2.y = cameraFollowingY.NarrowPositionY(p2.y) - cameraMovement.cameraOffsetFollowing.y;
		}
		else
		if(_exceptioonalNarrowingFor5_05)
		{
			if(cameraFollowingX)
				p2.x = p2.x - cameraMovement.cameraStartPosition.x - cameraMovement.cameraOffsetFollowing.x;
			if(cameraFollowingY)
				p2.y = p2.y - cameraMovement.cameraOffsetFollowing.y;
		}

		p2.z = 0;
		StartCoroutine(cameraMovement.MoveToSequenceCoroutine(p2, ease, time, false, false));

		cameraMoved = true;
	}

	public void ReturnMoveCamera (float time, iTween.EaseType ease = iTween.EaseType.easeOutSine)
	{
		exceptioonalCameraMoveAndCanMovingBBAtTheSametimeFor5_02 = false;

		// Removes the offsets the same way MoveCamera did, to go back to the saved point.
		// cameraMoved clears now, but IsCameraMoved stays true until the wait coroutine clears
		// moveCameraInProgress and re-enables following after time seconds.
		Vector3 p2 = returnCameraPosition - cameraMovement.cameraStartPosition - cameraMovement.cameraOffsetMoving - cameraMovement.cameraOffsetFollowing;
		p2.z = 0;
		StartCoroutine(cameraMovement.MoveToSequenceCoroutine(p2, ease, time, false, false));
		StartCoroutine(WaitForReturnMoveCameraSequenceCoroutine(time));

		cameraMoved = false;
	}

	public bool IsCameraMoved()
	{
		if(cameraMoved || moveCameraInProgress) 
		{
			if(exceptioonalCameraMoveAndCanMovingBBAtTheSametimeFor5_02)
				return false;

			return true;
		}
		else return false;
	}
	
	IEnumerator WaitForReturnMoveCameraSequenceCoroutine(float time)
	{
		yield return new WaitForSeconds(time);
		moveCameraInProgress = false;
		if(cameraFollowingX)
			cameraFollowingX.EnableFollowing();
		if(cameraFollowingY)
			cameraFollowingY.EnableFollowing();
	}

	/// <summary>
	/// Keeps the 16:9 view width on narrower screens: 16:9 gives 7.68, and 4:3 (prop 1.333) gives
	/// 7.68 × 1.333 = 10.24.
	/// </summary>
	public static float CalculateOrthographicSize(float prop)
	{
		return 7.68f * ( (16.0f / 9.0f) / prop);
	}

	public virtual void BeginToFadeIn()
	{
		InputManager.mousePosition2D = new Vector2(-1000,-1000);

		Transform returnButtonTransform = transform.FindChild("ButtonReturnTouch");
		if(returnButtonTransform) returnButtonTransform.gameObject.GetComponent<MainMenu_Button>().Hide();

		// CALUCULO DA ESCALA
		Transform inventoryParent = InitManagers.cameraMain.transform.FindChild("InventoryParent");

		InitManagers.cameraMain.orthographicSize = 7.68f;
		float prop = (float)Screen.width / (float)Screen.height;
		float scaling = 1.0f;
		float orthographicSize = 7.68f;
		// Only screens narrower than 16:9, in scenes that opt in, are changed; the same factor
		// scales the inventory. Wider screens keep 7.68.
		if(prop < (16.0f / 9.0f) && changeCameraForScreenProportions)
		{
			orthographicSize = CalculateOrthographicSize(prop);
			scaling = (16.0f / 9.0f) / prop;
		}
		InitManagers.cameraMain.orthographicSize = orthographicSize;
		
		for(int i = 0; i < InitManagers.cameraMain.transform.childCount; i++)
		{
			Transform t = InitManagers.cameraMain.transform.GetChild(i);
			Camera c = t.GetComponent<Camera>();
			
			if(t != null && c != null)
				c.orthographicSize = orthographicSize;
		}

		// orthographicSize is half the view height, so this places the inventory at the top edge.
		inventoryParent.localPosition = Globals.Vector3WithY(inventoryParent.localPosition, InitManagers.cameraMain.orthographicSize);
		inventoryParent.localScale = new Vector3(scaling, scaling, 1);

			if(CursorManager.dontTouchSpriteRenderer) 
			{
				if(alwaysShowDonTouch)
				{
					CursorManager.dontTouchSpriteRenderer.enabled = true;
				}
				// orthographicSize × prop is half the view width, so this point is 83% of the way
				// to the left edge and 80% of the way up. At 16:9 that is about (-11.33, 6.14).
				CursorManager.dontTouchPosition = Globals.Vector3WithXY(CursorManager.dontTouchSpriteRenderer.transform.localPosition, orthographicSize * prop * -0.83f, orthographicSize * 0.8f);
				CursorManager.dontTouchSpriteRenderer.transform.localScale = 0.82f * inventoryParent.localScale;


				// Outros elementos do DontTouch
				if(InventoryManager.inventoryShowing) 
				{
					InventoryManager.inventoryShowing.inventoryButton.GetComponent<SpriteRenderer>().enabled = true;
					InventoryManager.inventoryShowing.inventoryButton.transform.localPosition = Globals.Vector3WithXY(InventoryManager.inventoryShowing.inventoryButton.transform.localPosition, orthographicSize * prop * -0.83f, orthographicSize * 0.8f);
					InventoryManager.inventoryShowing.inventoryButton.transform.localScale = 0.82f * inventoryParent.localScale;
				}
			}
			
		// This runs outside the block above, so dontTouchSpriteRenderer is checked again here.
		if(CursorManager.dontTouchSpriteRenderer)
			CursorManager.dontTouchSpriteRenderer.transform.localPosition = CursorManager.dontTouchPosition;

		if(UserInterfaceManager.playerUsingPad)
		{
			InputManager.mousePosition2D.x = Screen.width / 2f;
			InputManager.mousePosition2D.y = Screen.height / 2f;
		}

		// Captured once, from the light's material at the first fade-in, so it can be restored in
		// scenes without a LightHelper.
		if(Globals.bulbBoy != null &&
		   Globals.bulbBoy.lightManager &&
		   lightDefaultBBMaterial == null)
		{
			lightDefaultBBMaterial = Globals.bulbBoy.lightManager.lightSprite.Material;
		}

		if(restarted)
		{
			OnRestarted();
			restarted = false;
		}

		if(globalHelpers != null && globalHelpers.ContainsKey("LightHelper"))
		{
			Globals.bulbBoy.lightManager.lightSprite.Material = lightDefaultMaterial;
			Globals.bulbBoy.lightManager.SetHelperToFollow(globalHelpers["LightHelper"]);
		}
		else
		if(Globals.bulbBoy && Globals.bulbBoy.lightManager)
		{
			Globals.bulbBoy.lightManager.lightSprite.Material = lightDefaultBBMaterial;
			Globals.bulbBoy.lightManager.SetHelperToFollow(Globals.bulbBoy.GetHeadHelper());
		}

		// A z of 0 marks the camera position as unset, so it defaults to this object's position at
		// z -10.
		if(cameraPosition.z == 0)
		{
			cameraPosition = Globals.Vector3WithZ(gameObject.transform.position, -10.0f);
		}

		SetAudioListener();
		
		if(cameraMovement != null)
		{
			cameraMovement.ResetFollowing();
		}

		Camera.main.transform.position = cameraPosition;
		FadeManager.FadeIn(gameObject, "FadeInCompleted", this);

		// Start callbacks are skipped when entering from a loaded game; FadeInCompleted clears
		// isLoadingGame only after making the same skip.
		if(isLoadingGame == false)
		{
			if (items != null) {
				foreach(KeyValuePair<string, GameObject> p in items) {
					AItem item = p.Value.GetComponent<AItem>();
					if(item != null && item.onSceneStart != null) { item.onSceneStart(); }
				}
			}

			if (npcs != null) {
				foreach(KeyValuePair<string, GameObject> p in npcs) {
					AItem item = p.Value.GetComponent<AItem>();
					if(item != null && item.onSceneStart != null) { item.onSceneStart(); }
				}
			}

		}

		// Plays the reverse animation name left by the previous scene's BeginToFadeOut.
		if(bulbBoyReverseAnim != string.Empty)
		{
			Globals.StartCoroutineWithCursorManagement(this, ReverseAnimationSequenceCoroutine());
		}

		Globals.soundSystem.PlayEnviroments(FadeManager.fadeInTime);

		if(!manualPlayMusic)
		{
			Globals.soundSystem.ChangeMusicVolume (name, FadeManager.fadeInTime, -1f);
			Globals.soundSystem.PlayMusic ();
		}

		// Passes FadeManager.fadeInTime with target 1 when a volume fade is wanted, either always
		// or on the first visit only, and 0 as the time otherwise.
		if(changeVolumeFadeIn || (changeVolumeFadeInFirstTime && firstTime))
		{
			Globals.soundSystem.ChangeAudioListenerVolume (FadeManager.fadeInTime, 1);
		}
		else
		{
			Globals.soundSystem.ChangeAudioListenerVolume (0, 1);
		}
		
		Time.timeScale = 1.0f;
		UserInterfaceManager.ingameInputEnabled = true;
	}

	/// <summary>
	/// The string passed in BeginToFadeIn matches this name. It shows the return button again,
	/// re-enables the cursor and saving, and marks the first visit as done.
	/// </summary>
	protected virtual void FadeInCompleted()
	{
		Transform returnButtonTransform = transform.FindChild("ButtonReturnTouch");
		if(returnButtonTransform) returnButtonTransform.gameObject.GetComponent<MainMenu_Button>().Show();

		CursorManager.showCursor = true;
		Globals.blockSave = false;


		firstTime = false;
		
		if(isLoadingGame == false)
		{
			if (items != null) {
				foreach(KeyValuePair<string, GameObject> p in items) {
					AItem item = p.Value.GetComponent<AItem>();
					if(item != null && item.onSceneStartAfterFade != null) { item.onSceneStartAfterFade(); }
				}
			}

			if (npcs != null) {
				foreach(KeyValuePair<string, GameObject> p in npcs) {
					AItem item = p.Value.GetComponent<AItem>();
					if(item != null && item.onSceneStartAfterFade != null) { item.onSceneStartAfterFade(); }
				}
			}
		}

		if(isLoadingGame) { isLoadingGame = false; }
	}

	/// <summary>
	/// Static, so the name set by the outgoing scene is read by the incoming one; Awake, AwakeScene
	/// and OnRestarted reset it to empty.
	/// </summary>
	static string bulbBoyReverseAnim = string.Empty;
	public virtual void BeginToFadeOut(SubGameScene nextScene, string bbReverseAnim)
	{
		Transform returnButtonTransform = transform.FindChild("ButtonReturnTouch");
		if(returnButtonTransform) returnButtonTransform.gameObject.GetComponent<MainMenu_Button>().Hide();

		CursorManager.showCursor = false;

		// bbReverseAnim must not be null; an empty string means no reverse animation.
		bulbBoyReverseAnim = new string(bbReverseAnim.ToCharArray());
		FadeManager.FadeOut(gameObject, "FadeOutCompleted", nextScene, this);
		if(changeVolumeFadeOut) Globals.soundSystem.ChangeAudioListenerVolume(FadeManager.fadeOutTime, 0);
	}

	protected virtual void FadeOutCompleted(SubGameScene nextScene)
	{
		if(GameSceneManager.stopMusicOnFadeOut)
		{
			GameSceneManager.stopMusicOnFadeOut = false;
			Globals.soundSystem.StopMusic();
		}
		
		// When nextScene is already the active sub-scene, the listener volume is set to 0 straight
		// away.
		if(nextScene == GameSceneManager.actualSubScene && changeVolumeFadeOut)
		{
			Globals.soundSystem.ChangeAudioListenerVolume(0, 0);
		}

		GameSceneManager.OnSceneFadedOut(nextScene);
	}

	IEnumerator ReverseAnimationSequenceCoroutine()
	{
		// Waits 30% of the fade-out time, plays the reverse animation once on track 0, waits for
		// it to end and resets the pose.
		yield return new WaitForSeconds(FadeManager.fadeOutTime * 0.3f);

		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation(bulbBoyReverseAnim, false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		Globals.bulbBoy.animations.SetStartPose();
	}
	
	private void HighlightAll()
	{
		// Stops analog movement first, except in 3_03F_Fishing. It then flashes every enabled item
		// and NPC that has a highlight, placing each flash at its geometry centre.
		if(Globals.bulbBoy && Globals.bulbBoy.moveSystem.updateAnalogEnabled && Application.loadedLevelName != "3_03F_Fishing") { Globals.bulbBoy.StopMove(true); }

		if (items != null) {
			foreach(GameObject item in items.Values)
			{
				AItem script = item.GetComponent<AItem>();
				if(script.IsItemEnabled() && script.highlightScript != null)
				{
					script.highlightScript.transform.position = script.GetGeometryCenterPosition();
					script.highlightScript.StartHighlightOnce();
				}
			}
		}

		if (npcs != null) {
			foreach(GameObject npc in npcs.Values)
			{
				AItem script = npc.GetComponent<AItem>();
				if(script.IsItemEnabled() && script.highlightScript != null)
				{
					script.highlightScript.transform.position = script.GetGeometryCenterPosition();
					script.highlightScript.StartHighlightOnce();
				}
			}
		}

		once = true;
	}

	bool once = false;
	void Update()
	{
		// Only the active sub-scene updates its cameras and runs Logic. The cameras update before
		// the highlight check and Logic.
		if(GameSceneManager.actualSubScene == this)
		{
			if(cameraFollowingX != null) { cameraFollowingX.UpdateCameraFollowing(); }
			if(cameraFollowingY != null) { cameraFollowingY.UpdateCameraFollowing(); }
			if(cameraThrilling != null) { cameraThrilling.UpdateCameraThrilling(); }
			if(cameraMovement != null) { cameraMovement.UpdateMovement(); }
			if(InputManager.clickHighlightAll && CursorManager.showCursor && !CursorManager.effortCursor)
			{
				HighlightAll();
			}
			Logic();
		}
	}

	/// <summary>
	/// Per-frame logic of each concrete scene, called only from Update while this is the active
	/// sub-scene.
	/// </summary>
	public abstract void Logic();
}
