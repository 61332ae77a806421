/*
 * Shows per-level dream hints: sprites loaded on Awake are stored in two name-to-sprite maps, each
 * with an ordered name list whose first entry is the current hint. StartDream picks the list that
 * fits the current sub-scene type and runs DreamSequenceCoroutine. That coroutine waits for the
 * character to settle, may switch sub-scene and pan the camera, then shows a bubble and a
 * start/loop animation on the configured body, waits for a click release, and plays the hide,
 * reverse and camera-return steps. SetBodyToStandardBulbBoy or SetBodyToGameObject must choose the
 * body beforehand, and CancelDreamHint raises a flag the coroutine checks between steps. Update
 * registers inhale and exhale event callbacks that fade the player's light.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class DreamHintManager : MonoBehaviour {

	[DoNotSerialize]
	public float dreamHintTime = 30.0f;
	/// <summary>
	/// dreams holds sprites from the level's "_Dreams" folder. dreams2 holds those from "_DreamsA",
	/// which are used inside the two 5_05B sub-scene types checked in StartDream.
	/// </summary>
	[SerializeThis]
	public Dictionary<string,Sprite> dreams = new Dictionary<string,Sprite>();
	[SerializeThis]
	public Dictionary<string,Sprite> dreams2 = new Dictionary<string,Sprite>();
	/// <summary>
	/// The first entry is the hint StartDream shows. Removing names only advances this order, and
	/// the sprites stay in the maps.
	/// </summary>
	[SerializeThis]
	public List<string> dreamsOrder = new List<string>();
	[SerializeThis]
	public List<string> dreamsOrder2 = new List<string>();
	/// <summary>
	/// True from the moment the bubble appears until the sequence ends normally.
	/// </summary>
	[DoNotSerialize]
	public bool show = false;
	[DoNotSerialize]
	public bool showedOnce = false;
	private GameObject dreamingGameObject = null;
	private AnimationsFramework dreamingAnimationsFramework = null;
	private string animationNameStart;
	private string animationNameLoop;
	private string animationNameReverse;
	private int animationsTrack;
	private string startPoseAnimation = string.Empty;
	private string defaultAnimationNameStart = "dream_start";
	private string defaultAnimationNameLoop = "dream_loop";
	private string defaultAnimationNameReverse = "dream_reverse";
	private bool resetRotation = true;
	/// <summary>
	/// Checked at fixed points in DreamSequenceCoroutine. Setting it does not stop the coroutine
	/// directly.
	/// </summary>
	private bool cancelDreamHint = false;
	private float offsetX = 0.0f;
	private bool standardBulbBoyBody = true;
	private bool dreamSequenceCoroutineInProgress = false;
	/// <summary>
	/// Static, so one value is shared by all instances. Awake sets it back to true on every load.
	/// </summary>
	private static bool dreamEnabled = true;
	/// <summary>
	/// Stays true until the player's active animation framework exists, so Update keeps retrying
	/// the callback registration.
	/// </summary>
	private bool first = true;
	
	/// <summary>
	/// Both maps and lists are rebuilt from "Bubbles/&lt;level name&gt;/_Dreams" and "_DreamsA".
	/// List order follows the order in which Resources.LoadAll returns the sprites.
	/// </summary>
	void  Awake () {
		dreamsOrder.Clear();
		dreamsOrder2.Clear();
		dreams.Clear();
		dreams2.Clear();
		showedOnce = false;
		dreamEnabled = true;
		var objs = Resources.LoadAll<Sprite>("Bubbles/"+Application.loadedLevelName+"/_Dreams");
		foreach( var o in objs)
		{
			dreamsOrder.Add(o.name);
			dreams.Add(o.name, o);
		}
		dreamsOrder = dreamsOrder.Distinct().ToList();
		objs = Resources.LoadAll<Sprite>("Bubbles/"+Application.loadedLevelName+"/_DreamsA");
		foreach( var o in objs)
		{
			dreamsOrder2.Add(o.name);
			dreams2.Add(o.name, o);
		}
		dreamsOrder2 = dreamsOrder2.Distinct().ToList();

	}
	
	public void CancelDreamHint()
	{
		cancelDreamHint = true;
		show = false;
	}

	void Start () {
		show = false;
		animationNameStart = defaultAnimationNameStart;
		animationNameLoop = defaultAnimationNameLoop;
		animationNameReverse = defaultAnimationNameReverse;
	}

	/// <summary>
	/// The light fade is skipped in these three levels. ExhaleEvent uses the same exclusion.
	/// </summary>
	private void InhaleEvent()
	{
		if (Application.loadedLevelName != "4_03F_WateringStrawberries" &&
				Application.loadedLevelName != "1_04F_Picnic" &&
				Application.loadedLevelName != "3_03F_Fishing")
		{
			Globals.bulbBoy.lightManager.StartFade(0.8f, 1.2f, iTween.EaseType.easeInOutSine, 0.0f);
		}
	}
	
	private void ExhaleEvent()
	{
		if (Application.loadedLevelName != "4_03F_WateringStrawberries" &&
				Application.loadedLevelName != "1_04F_Picnic" &&
				Application.loadedLevelName != "3_03F_Fishing")
		{
			Globals.bulbBoy.lightManager.StartFade(0.5f, 0.7f, iTween.EaseType.easeInOutSine, 0.0f);
		}
	}

	/// <summary>
	/// Only removes the name from the order list, so the next name becomes current. An unknown name
	/// is logged as an error and nothing changes.
	/// </summary>
	public void ForgetDream( string name )
	{
		if (dreams.ContainsKey(name))
		{
			dreamsOrder.Remove(name);
		}
		else
		{
			Debug.LogError("ForgetDream("+name+")  hint doesn't exist");
		}
	}
	
	public void ForgetDream2( string name )
	{
		if (dreams2.ContainsKey(name))
		{
			dreamsOrder2.Remove(name);
		}
		else
		{
			Debug.LogError("ForgetDream2("+name+")  hint doesn't exist");
		}
	}
	
	/// <summary>
	/// Reads only the primary list and returns an empty string when it has no entries.
	/// </summary>
	public string CurrentDreamName()
	{
		if(dreamsOrder.Count > 0)
		{
			return dreamsOrder[0];
		}
		else
		{
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Restores the default dream animation names, track 0 and zero offset, and takes the animation
	/// framework from the move component active at call time.
	/// </summary>
	public void SetBodyToStandardBulbBoy(bool _resetRotation = true, string _startPoseAnimation = "")
	{
		resetRotation = _resetRotation;
		standardBulbBoyBody = true;
		dreamingGameObject = Globals.bulbBoy.gameObject;
		dreamingAnimationsFramework = Globals.bulbBoy.moveSystem.GetActiveAnimation();
		animationNameStart = defaultAnimationNameStart;
		animationNameLoop = defaultAnimationNameLoop;
		animationNameReverse = defaultAnimationNameReverse;
		animationsTrack = 0;
		startPoseAnimation = _startPoseAnimation;
		offsetX = 0.0f;
	}
	
	/// <summary>
	/// An empty name keeps whatever name was set before, which may be a custom name from an earlier
	/// call. Only SetBodyToStandardBulbBoy and Start restore the defaults.
	/// </summary>
	public void SetBodyToGameObject(GameObject go, AnimationsFramework af, string animStart = "", string animLoop = "", string animReverse = "", string _startPoseAnimation = "", bool _resetRotation = true, int track = 1, float _offsetX = 0)
	{
		resetRotation = _resetRotation;
		standardBulbBoyBody = false;
		dreamingGameObject = go;
		dreamingAnimationsFramework = af;
		if(animStart != string.Empty)
		{
			animationNameStart = animStart;
		}
		if(animLoop != string.Empty)
		{
			animationNameLoop = animLoop;
		}
		if(animReverse != string.Empty)
		{
			animationNameReverse = animReverse;
		}
		animationsTrack = track;
		startPoseAnimation = _startPoseAnimation;
		offsetX = _offsetX;
	}
    
#region dreamSequenceCoroutine
    IEnumerator DreamSequenceCoroutine(string dreamName)
    {
		// After the 0.2 s delay the cancel flag is cleared, and analog movement is stopped before
		// the sequence takes over.
		yield return new WaitForSeconds(0.2f);
		dreamSequenceCoroutineInProgress = true;
		cancelDreamHint = false;
		if(Globals.bulbBoy.moveSystem.updateAnalogEnabled)
		{
			Globals.bulbBoy.StopMove();
		}
		//Wait for regular animation
		if(dreamingAnimationsFramework != null)
		{
			if (mono_1_05B_HideManager.bbHidden) {
				mono_1_05B_HideManager.HideCancel ();
			}
			// Polls once per frame while the body is in one of these transitional animations, in a
			// hide animation while hidden, or, when rolling or vomiting, moving faster than 0.1.
			// fixedAngle is set on each pass so the body stops rotating while it slows down.
			bool waitForAction = false;
				do {
				waitForAction = false;
				
				if (dreamingAnimationsFramework.skeletonAnimation.AnimationName == "vomit_reverse") {
								waitForAction = true;
				}
				
				if (dreamingAnimationsFramework.skeletonAnimation.AnimationName == "drawer_reach_reverse") {
					waitForAction = true;
				}
				
				if (dreamingAnimationsFramework.skeletonAnimation.AnimationName == "electrocute_cooldown") {
					waitForAction = true;
				}
				
				if (dreamingAnimationsFramework.skeletonAnimation.AnimationName == "electrocute_loop") {
					waitForAction = true;
				}
				
				if (mono_1_05B_HideManager.bbHidden) {
					if (dreamingAnimationsFramework.skeletonAnimation.AnimationName == "hide_head") {
						waitForAction = true;
					}
					if (dreamingAnimationsFramework.skeletonAnimation.AnimationName == "hide_head_loop") {
						waitForAction = true;
					}
					if (dreamingAnimationsFramework.skeletonAnimation.AnimationName == "hide_head_reverse") {
						waitForAction = true;
					}
				}
				
				//Wait for fixedAngle to be available
				if(Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Roll || Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Vomit)
				{
					Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = true;
					if(Globals.bulbBoy.GetComponent<Rigidbody2D>().velocity.magnitude > 0.1f)
					{
						waitForAction = true;
					}
				}
						
				if(waitForAction)
				{
					yield return null;
				}
	    	} while(waitForAction);
		}
		
		if(cancelDreamHint){dreamSequenceCoroutineInProgress = false; yield break;}

		// Outside a moving scene, the sequence switches to Subroom_Main and waits 0.6 s. From the
		// ear sub-scene it then goes on to the inside sub-scene, marked as entered from the ear.
		if(!GameSceneManager.actualSubScene.movingScene)
		{
			GameSceneManager.StartSceneWithName("Subroom_Main","");
			yield return new WaitForSeconds(0.6f);
		}
		
		if(GameSceneManager.actualSubScene is scene_5_05B_E_Ear)
		{
			scene_5_05B_A_Inside inside = GameSceneManager.GetSceneWithName("Subroom_A_Inside").GetComponent<scene_5_05B_A_Inside>();
			inside.fromEar = true;
			GameSceneManager.StartScene(inside,"");
			yield return new WaitForSeconds(0.6f);
		}
		if(cancelDreamHint){dreamSequenceCoroutineInProgress = false; yield break;}
		//MOVE CAMERA
		float moveCameraTime = 0.0f;
		// The camera pans only when the sub-scene allows it and the dreaming object is more than 8
		// units from the player. Duration is 0.16 per unit of camera distance, so 20 units take
		// 3.2 s. If no pan happens, moveCameraTime stays 0 and the return step is skipped.
		if(GameSceneManager.actualSubScene.dreamHintMoveCamera && Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, Globals.bulbBoy.dreamHints.dreamingGameObject.transform.position) > 8.0f)
		{
			CursorManager.showCursor = false;
			moveCameraTime = 0.16f * Globals.Vector3DistanceXY(Camera.main.transform.position, Globals.bulbBoy.dreamHints.dreamingGameObject.transform.position);
			GameSceneManager.actualSubScene.MoveCamera(Globals.bulbBoy.dreamHints.dreamingGameObject.transform.position, moveCameraTime, iTween.EaseType.easeInOutSine, false, true);
			yield return new WaitForSeconds(moveCameraTime);
			yield return new WaitForEndOfFrame();
			CursorManager.showCursor = true;
		}
		
		if(cancelDreamHint){dreamSequenceCoroutineInProgress = false; yield break;}

		//Show
		string animStart = animationNameStart;
		string animLoop = animationNameLoop;
		string animReverse = animationNameReverse;
		show = true;
		showedOnce = true;
		
		Globals.bubblesManager.StartBubble(dreamName,dreamingGameObject,BubbleManager.BubbleType.Dream,0,null,null,null,offsetX);
		//Reset Rotation
		if(resetRotation)
		{
			Vector3 r = dreamingGameObject.transform.rotation.eulerAngles;
			r.z = 0.0f;
			dreamingGameObject.transform.rotation = Quaternion.EulerAngles(r);
		}
		
		//Start animation and waits until it's finished.
		if(dreamingAnimationsFramework != null)
		{
			// The standard body plays on track 0 and resets to the start pose only when no
			// start-pose animation was given. Other bodies play on animationsTrack.
			if(standardBulbBoyBody)
			{
				if(startPoseAnimation == string.Empty)
				{
					dreamingAnimationsFramework.SetStartPose();
				}
				dreamingAnimationsFramework.StartAnimation(animStart, false, 0, true);

				yield return new WaitForSeconds(dreamingAnimationsFramework.DurationToAnimationEnd(0));
				dreamingAnimationsFramework.StartAnimation(animLoop, true, 0, true);
			}
			else
			{
				dreamingAnimationsFramework.StartAnimation(animStart, false, animationsTrack, true);
				yield return new WaitForSeconds(dreamingAnimationsFramework.DurationToAnimationEnd(animationsTrack));
				dreamingAnimationsFramework.StartAnimation(animLoop, true, animationsTrack, true);
			}
		}
		
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;
		//WAIT Click Hold
		if(cancelDreamHint)
		{
			Globals.bubblesManager.StopBubble(dreamName);
			dreamSequenceCoroutineInProgress = false;
			yield break;
		}
		// Waits until the click is released. Death, game over or a cancel stops the bubble and
		// ends the sequence at once. fixedAngle is reapplied each frame while rolling or vomiting.
		do
		{
			//CANCEL
			if(Globals.bulbBoy.dead || Globals.bulbBoy.gameOverCoroutineInProgress || cancelDreamHint)
			{
				Globals.bubblesManager.StopBubble(dreamName);
				dreamSequenceCoroutineInProgress = false;
				yield break;
			}
			//Wait for fixedAngle to be available
			if(Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Roll || Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Vomit)
			{
				if(Globals.bulbBoy.GetComponent<Rigidbody2D>())
				{    
					Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = true;
				}
			}			

			yield return null;
		} while(!InputManager.clickUp);
		
		if(cancelDreamHint){dreamSequenceCoroutineInProgress = false; yield break;}
		
		//Hide
		if(Globals.bubblesManager.StopBubble(dreamName))
		{
			yield return new WaitForSeconds(Globals.bubblesManager.HintFadeOutTime());
		}
		//Bulb Boy return
		if(cancelDreamHint){dreamSequenceCoroutineInProgress = false; yield break;}
		CursorManager.showCursor = false;
		if(dreamingAnimationsFramework != null)
		{
			// The light fade is skipped in the same three levels and for the spider body in
			// 4_04B_Skullberry.
			if (Application.loadedLevelName != "4_03F_WateringStrawberries" && 
				Application.loadedLevelName != "1_04F_Picnic" && 
				Application.loadedLevelName != "3_03F_Fishing" && 
				!(Application.loadedLevelName == "4_04B_Skullberry"  && Globals.bulbBoy && Globals.bulbBoy.gameObject.name == "BulbBoySpider_4_04B"))
			{
				Globals.bulbBoy.lightManager.StartFade(1.0f, 0.4f, iTween.EaseType.easeInOutSine, 0.0f);
			}
			// The reverse animation plays at normal speed, and afterwards the framework is left at
			// time scale 0.5.
			dreamingAnimationsFramework.SetTimeScale(1.0f);

			//Start animation and waits until it's finished.
			if(standardBulbBoyBody)
			{
				if(startPoseAnimation == string.Empty)
				{
					dreamingAnimationsFramework.SetStartPose();
				}

				dreamingAnimationsFramework.StartAnimation(animReverse, false, 0, true);
				yield return new WaitForSeconds(dreamingAnimationsFramework.DurationToAnimationEnd(0));
				if(startPoseAnimation == string.Empty)
				{	
					dreamingAnimationsFramework.SetStartPose();
				}
			}
			else
			{
				dreamingAnimationsFramework.SetStartPose();
				dreamingAnimationsFramework.StartAnimation(animReverse, false, animationsTrack, true);
				yield return new WaitForSeconds(dreamingAnimationsFramework.DurationToAnimationEnd(animationsTrack));
				
				// For a custom body, an empty startPoseAnimation resets to the start pose, "-"
				// leaves the final reverse frame, and any other name is played as an animation.
				if(startPoseAnimation == string.Empty)
				{
					dreamingAnimationsFramework.SetStartPose();
				}
				else if(startPoseAnimation != "-")
				{
					dreamingAnimationsFramework.StartAnimation(startPoseAnimation, false, animationsTrack, true);
				}
			}

			dreamingAnimationsFramework.SetTimeScale(0.5f);
		}
		if(cancelDreamHint){dreamSequenceCoroutineInProgress = false; yield break;}
		//CAMERA RETURN
		if(moveCameraTime != 0.0f)
		{
			CursorManager.showCursor = false;
			GameSceneManager.actualSubScene.ReturnMoveCamera(moveCameraTime, iTween.EaseType.easeInOutSine);
			yield return new WaitForSeconds(moveCameraTime);
			yield return new WaitForEndOfFrame();
			CursorManager.showCursor = true;
		}
		
		if(cancelDreamHint){dreamSequenceCoroutineInProgress = false; yield break;}
		// One extra frame passes before show and the in-progress flag are cleared.
		yield return null;
		show = false;
		dreamSequenceCoroutineInProgress = false;
     }
#endregion

	/// <summary>
	/// Does nothing while dreams are disabled or when the chosen list is empty. For the standard
	/// body, the references are refreshed first so the current move component's animation framework
	/// is used.
	/// </summary>
	public void StartDream()
	{
		if(!dreamEnabled)
		{
			return;
		}
		if(standardBulbBoyBody)
		{
			SetBodyToStandardBulbBoy(resetRotation, string.Empty);
		}
		if(GameSceneManager.actualSubScene is  scene_5_05B_A_Inside || GameSceneManager.actualSubScene is  scene_5_05B_E_Ear)
		{
			if(dreamsOrder2.Count > 0)
			{
				Globals.StartCoroutineWithCursorManagement(this,DreamSequenceCoroutine(dreamsOrder2[0]));
			}
		}
		else
		{
			if(dreamsOrder.Count > 0)
			{
				Globals.StartCoroutineWithCursorManagement(this,DreamSequenceCoroutine(dreamsOrder[0]));
			}
		}
	}

	public void SetDreamEnabled(bool e)
	{
		dreamEnabled = e;
	}

	public bool IsDreaming()
	{
		return dreamSequenceCoroutineInProgress;
	}
	
	/// <summary>
	/// Assigns the same list instances rather than copies, so a later ForgetDream on either manager
	/// changes both.
	/// </summary>
	public void CloneDreamsFrom(BulbBoy bulbBoy)
	{
		dreamsOrder = bulbBoy.dreamHints.dreamsOrder;
		dreamsOrder2 = bulbBoy.dreamHints.dreamsOrder2;
	}
	
	/// <summary>
	/// Registration happens once. After the callbacks are added, first becomes false and Update
	/// does nothing further.
	/// </summary>
	void  Update () 
	{
		if(first)
		{
			AnimationsFramework af = Globals.bulbBoy.moveSystem.GetActiveAnimation();
			if(af != null)
			{
				af.AddEventCallback("inhale", InhaleEvent);
				af.AddEventCallback("exhale", ExhaleEvent);
				first = false;
			}
		}
	}
	
	
}
