/*
 * Abstract base for the player character component that holds the animation, navigation, hint and
 * light manager references and selects the active movement component from moveTypeEnum. Navigation
 * arrival and failure callbacks are forwarded to that component. The game-over coroutine guards
 * against re-entry, switches scene, sound, light and camera into a death state, waits for input
 * and restarts the current sub-scene. The effort coroutines run a staged button-mashing sequence:
 * a background clicking coroutine updates effortValue and clickCounter while effort is true, and
 * the pad or mouse variant plays "_start_N", "_loop_N" or "_reverse_N" animations to move between
 * stages until it calls Successful or Failure.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class ABulbBoy : MonoBehaviour {

	[HideInInspector]
	public AnimationsFramework animations;
	[HideInInspector]
	public CustomPolyNavAgent agent;
	[HideInInspector]
	public DreamHintManager dreamHints;
	[HideInInspector]
	public LightManager lightManager;
	public LightManager fakeLightManager;
	public enum MoveTypeEnum
	{
		Walk,
		Roll,
		Swim,
		Fly,
		Vomit,
		Spider
	}
	public MoveTypeEnum moveTypeEnum = MoveTypeEnum.Walk;

	/// <summary>
	/// Maps moveTypeEnum to one of the static components below and returns null for any value
	/// outside the six cases. Because the fields are static, every ABulbBoy instance returns the
	/// same component for a given move type.
	/// </summary>
	public AMoveComponent moveSystem
	{
		get 
		{
			switch (moveTypeEnum)
			{
			case MoveTypeEnum.Walk: return MoveWalk;
			case MoveTypeEnum.Roll: return MoveRoll;
			case MoveTypeEnum.Swim: return MoveSwim;
			case MoveTypeEnum.Fly: return MoveFly;
			case MoveTypeEnum.Vomit: return MoveVomit;
			case MoveTypeEnum.Spider: return MoveSpider;
			}
			return null;
		}
	}
	/// <summary>
	/// Static, so these are shared by all ABulbBoy instances. The ones without an initializer also
	/// start as null.
	/// </summary>
	static protected MoveWalkComponent MoveWalk = null;
	static protected MoveRollComponent MoveRoll;
	static protected MoveSwimComponent MoveSwim;
	static protected MoveFlyComponent MoveFly;
	static protected MoveVomitComponent MoveVomit;
	static protected MoveSpiderComponent MoveSpider;

	[HideInInspector]
	public bool dead = false;
	[HideInInspector]
	public bool gameOverCoroutineInProgress = false;
	public bool onTargetOnlyWhenNear = false;
	
#region Effort
	/// <summary>
	/// While effort is true, the clicking coroutine keeps running. Each registered click adds
	/// clickStrength * deltaTime * 40 to effortValue, so with clickStrength 0.5 at 60 fps one click
	/// adds about 0.33.
	/// </summary>
	public bool effort = false;
	public float effortValue = 0.0f;
	public float clickStrength = 0.0f;
	public float fraction = 0.0f;
	public int clickCounter = 0;

	
	/// <summary>
	/// Delegates to whichever move component is currently selected, so moveSystem must be non-null
	/// when this runs.
	/// </summary>
	private void OnDestinationReached()
	{
		moveSystem.OnDestinationReached();
	}
	
	private void OnDestinationInvalid()
	{
		moveSystem.OnDestinationInvalid();
	}

	public IEnumerator StartGameOverSequenceCoroutine()
	{
		// Re-entry guard. This method never clears the flag, so later calls return at once until
		// other code resets it.
		if(gameOverCoroutineInProgress)
		{
			yield break;
		}
		gameOverCoroutineInProgress = true;
		
		
		// For these two level indices, the navigation master collider and every child that has a
		// PolygonCollider2D are turned from triggers into solid colliders.
		if(Application.loadedLevel == 14 || Application.loadedLevel == 15)
		{
			PolyNav2D.masterCollider.isTrigger = false;
			for(int i = 0; i < PolyNav2D.masterCollider.transform.childCount; i++)
			{
				if(PolyNav2D.masterCollider.transform.GetChild(i).GetComponent<PolygonCollider2D>() != null)
				{
					PolyNav2D.masterCollider.transform.GetChild(i).GetComponent<PolygonCollider2D>().isTrigger = false;
				}
			}
		}
		
		// Uses the name of the animation that was last started, so it must run before any
		// death-screen animation replaces it.
		Globals.AchievementDeathRegister(moveSystem.GetActiveAnimation().lastStartedAnimationName);

		// Unless the current sub-scene is one of these two types, the game returns to the main
		// scene first if it is not already there.
		if(GameSceneManager.actualSubScene.GetComponent<scene_5_05B_A_Inside>() == null && GameSceneManager.actualSubScene.GetComponent<scene_5_05B_C_Tongue2>() == null)
		{
			if(GameSceneManager.mainScene != GameSceneManager.actualSubScene)
			{
				GameSceneManager.StartScene(GameSceneManager.mainScene,"");
			}
		}

		CursorManager.showCursor = false;
		Globals.managers.GetComponent<InitManagers>().gameOverSnapshot.TransitionTo(2.0f);
		Globals.bulbBoy.lightManager.StopShock();
		Globals.bulbBoy.lightManager.StopFear();
		if(Globals.ambientObject)
		{
			Globals.ambientObject.SetActive(false);
		}
		Globals.SetCameraRed();
		if(GameSceneManager.actualSubScene is scene_5_05B_A_Inside)
		{
			Globals.bulbBoy.lightManager.StartScale(14.0f, 4.0f);
			Globals.bulbBoy.lightManager.StartShock(0.925f, 1.075f, 0.0f);
		}
		else
		{
			Globals.bulbBoy.lightManager.SetSize(20);
		}
		
		ScreenOverlay so = null;
		float time = 0.0f;
		float waitWithInputManagerTime = 0.0f;
		// Input is only accepted after more than one second has passed, so a click held at the
		// moment of death cannot dismiss the screen at once. so is never set here, which leaves
		// the overlay branch inactive.
		while(true)
		{
			time -= Time.deltaTime;
			waitWithInputManagerTime += Time.deltaTime;
			if(so != null && time < 0.0f){so.intensity = UnityEngine.Random.Range(1.4f, 1.55f);time = UnityEngine.Random.Range(0.0f, 0.1f);}
			if(waitWithInputManagerTime > 1.0f && (InputManager.clickDown || Input.anyKeyDown)) break;
			yield return null;
		}
		// Clears the cursor reference count before the sub-scene restart reinitialises the scene.
		CursorManager.ResetCursorReferenceCount();
		GameSceneManager.actualSubScene.Restart();

	}
	
	/// <summary>
	/// Besides counting clicks, each frame in effort mode re-enables in-game input and clears a
	/// pending inventory-button click, so the UI cannot take over during the sequence. The do-while
	/// always runs at least one frame.
	/// </summary>
	private IEnumerator StartEffortClickingMechanicSequenceCoroutine(float _clickStrength, float _fraction)
	{
		effort = true;
		clickStrength = _clickStrength;
		fraction = _fraction;
		do
		{
			if(effort)
			{
				if(InputManager.clickDown)
				{
					effortValue += clickStrength * Time.deltaTime * 40.0f;
					clickCounter++;
				}
				
				if(!UserInterfaceManager.ingameInputEnabled)
				{
					UserInterfaceManager.ingameInputEnabled = true;
					if(InventoryManager.inventoryShowing.clickedInventoryButton)
					{
						InventoryManager.inventoryShowing.clickedInventoryButton = false;
					}
				}
			}
			yield return null;
		}while(effort);
	}
	
	/// <summary>
	/// Finishes once 0.25 s pass with no clickDown. For example, with clicks at 0.1 s and 0.3 s it
	/// ends on the first frame after 0.55 s.
	/// </summary>
	private IEnumerator WaitForNotMushing()
	{
		float time = 0.0f;
		float timeLastClick = 0.0f;
		while(true)
		{
			time += Time.deltaTime;
			if(InputManager.clickDown){ timeLastClick = time;} 
			if(time - timeLastClick > 0.25f) {break;}
			yield return null;
		}
	}
	
	/// <summary>
	/// Clearing effort also ends the clicking coroutine on its next frame. e may be null, and the
	/// flags are reset either way.
	/// </summary>
	public void StopEffortCoroutine(Coroutine e)
	{
		if(e != null)
		{
			StopCoroutine(e);
		}
		CursorManager.effortCursor = false;
		effort = false;
	}
	
	/// <summary>
	/// The input device is read once at the start, so switching devices mid-sequence does not
	/// change the variant in use.
	/// </summary>
	public IEnumerator StartEffortSequenceCoroutine(string anim, float startLevel, float _clickStrength, float _fraction, int startStage, int stages, Action Successful, Action Failure, float timeLimit = -1, int clickMin = 10, bool timeLimitPositive = true, bool startPose = false)
	{
		if(UserInterfaceManager.playerUsingPad)
		{
			yield return StartCoroutine(this.StartEffortSequenceCoroutine_Pad(anim, startLevel, _clickStrength, _fraction, startStage, stages, Successful, Failure, timeLimit, clickMin, timeLimitPositive, startPose));
		}
		else
		{
			yield return StartCoroutine(this.StartEffortSequenceCoroutine_Mouse(anim, startLevel, _clickStrength, _fraction, startStage, stages, Successful, Failure, timeLimit, clickMin, timeLimitPositive, startPose));
		}
	}
	
	/// <summary>
	/// Moves between stages by click count alone. Each loop stage needs clickMin clicks within 3
	/// seconds, and if the time runs out the sequence falls back one stage.
	/// </summary>
	public IEnumerator StartEffortSequenceCoroutine_Pad(string anim, float startLevel, float _clickStrength, float _fraction, int startStage, int stages, Action Successful, Action Failure, float timeLimit, int clickMin, bool timeLimitPositive = true, bool startPose = false)
	{
		CursorManager.effortCursor = true;
		int actStage = startStage;
		StartCoroutine(StartEffortClickingMechanicSequenceCoroutine(_clickStrength, _fraction));
		//Start Start
		for(int i = 0; i < startStage + 1;i++)
		{
			animations.StartAnimation(anim+"_start_"+i, false, 0, true);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		}
		
		float timeDuration = timeLimit;
		//LOOP
		while(true)
		{
			clickCounter = 0;
			//loop
			animations.StartAnimation(anim+"_loop_"+actStage, true, 0, true);
			float timeElapsed = 3;
			bool levelDown = false;
			
			do
			{
				timeElapsed -= Time.deltaTime;
				// The 3-second timeout only applies when timeLimit is not -1.
				if(timeElapsed < 0.0f && timeLimit != -1.0f)
				{
					levelDown = true;
				}
				yield return null;
			}while(!levelDown && clickCounter < clickMin);
			
			// With timeLimit -1, the first loop ends only through clicks, and then start_1 and
			// start_0 are played and Failure is called.
			if(timeLimit == -1.0f)
			{
				effort = false;
				CursorManager.effortCursor = false;
				//Start 1
				animations.StartAnimation(anim+"_start_1", false, 0, true);
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				//Start 0
				animations.StartAnimation(anim+"_start_0", false, 0, true);
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				
				Failure();
				yield break;
			}
			
			if(levelDown)
			{
				//Reverse
				if(actStage == 0)
				{
					CursorManager.effortCursor = false;
				}
				
				if(startPose){animations.SetStartPose();}
				animations.StartAnimation(anim+"_reverse_"+actStage, false, 0, true);
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				// A reverse from stage 0 ends the sequence. The code waits until the player stops
				// clicking before calling Failure.
				if(actStage == 0)
				{
					effort = false;
					yield return StartCoroutine(WaitForNotMushing());
					Failure();
					yield break;
				}
				actStage--;
			}
			else
			{
				actStage++;
				// effort is cleared before the final start animation plays, which stops click
				// counting while it runs. With stages 3 and startStage 0, three successful loops
				// play start_1, start_2 and start_3, then call Successful.
				if(actStage >= stages)
				{
					effort = false;
					CursorManager.effortCursor = false;
					if(startPose){animations.SetStartPose();}
				}
				animations.StartAnimation(anim+"_start_"+actStage, false, 0, true);
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				
				if(actStage >= stages)
				{
					Successful();
					yield break;
				}
			}
		}
	}
	
	
	public IEnumerator StartEffortSequenceCoroutine_Mouse(string anim, float startLevel, float _clickStrength, float _fraction, int startStage, int stages, Action Successful, Action Failure, float timeLimit, int clickMin, bool timeLimitPositive = true, bool startPose = false)
	{
		CursorManager.effortCursor = true;
		// Integer halving, so clickMin 10 becomes 5 and clickMin 1 becomes 0. Stage actStage
		// occupies the effortValue range [actStage*stageLenght, (actStage+1)*stageLenght); with
		// stages 4 each range is 0.25 wide.
		clickMin /= 2;
		int actStage = startStage;
		float stageLenght = 1.0f / stages;
		effortValue = startLevel;
		StartCoroutine(StartEffortClickingMechanicSequenceCoroutine(_clickStrength, _fraction));
		//Start Start
		for(int i = 0; i < startStage + 1;i++)
		{
			animations.StartAnimation(anim+"_start_"+i, false, 0, true);
			yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		}
		
		clickCounter = 0;
		float timeDuration = timeLimit;
		//LOOP
		while(true)
		{
			clickCounter = 0;
			//loop
			animations.StartAnimation(anim+"_loop_"+actStage, true, 0, true);
			bool levelDown = false;
			
			do
			{
				// timeDuration is not reset per stage, so the limit covers the whole sequence.
				// Once it expires, clickStrength becomes 0 and clickCounter is forced to 1000, so
				// this loop and every later one exits on its first frame.
				timeDuration -= Time.deltaTime;
				if(timeDuration < 0.0f && timeLimit != -1.0f)
				{
					clickStrength = 0;
					CursorManager.effortCursor = false;
					clickCounter = 1000;
				}
				
				// The check is inclusive. With stages 4, actStage 1 and effortValue 0.25,
				// levelDown is already true on the first frame.
				levelDown = effortValue <= actStage*stageLenght;
				
				yield return null;
			}while(effortValue < (actStage+1)*stageLenght && (!levelDown && clickCounter < clickMin));
			// Reaching the click minimum overrides a level-down detected in the same loop.
			if(clickCounter >= clickMin){levelDown = false;}
			
			
			if(timeLimit == -1.0f)
			{
				effort = false;
				CursorManager.effortCursor = false;
				//Start 1
				animations.StartAnimation(anim+"_start_1", false, 0, true);
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				//Start 0
				animations.StartAnimation(anim+"_start_0", false, 0, true);
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				
				Failure();
				yield break;
			}
			
			// A stage is only reversed when timeLimitPositive is false or clickStrength is
			// negative. With timeLimitPositive true and a positive clickStrength, even a
			// level-down advances the stage.
			if(levelDown && (!timeLimitPositive || clickStrength < 0))
			{
				//Reverse
				if(actStage == 0)
				{
					CursorManager.effortCursor = false;
				}
				
				if(startPose){animations.SetStartPose();}
				animations.StartAnimation(anim+"_reverse_"+actStage, false, 0, true);
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				if(actStage == 0)
				{
					effort = false;
					yield return StartCoroutine(WaitForNotMushing());
					Failure();
					yield break;
				}
				actStage--;
			}
			else
			{
				actStage++;
				if(actStage >= stages)
				{
					effort = false;
					CursorManager.effortCursor = false;
					if(startPose){animations.SetStartPose();}
				}
				animations.StartAnimation(anim+"_start_"+actStage, false, 0, true);
				yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
				
				if(actStage >= stages)
				{
					Successful();
					yield break;
				}
			}
		}
	}
#endregion



}
