/*
 * Runs the vacuum wind sequence on BulbBoy's head when pipe suction is on and the head is within 1
 * unit of this object. The head flies to a helper, then bobs and spins until the player clicks or
 * tilts the stick, then is flung right or left. When the head is alone and is flung left,
 * SnotMoundLeft ducks, the rolling BulbBoy is switched off, the walking BulbBoy becomes
 * Globals.bulbBoy, and the game is saved. Meanwhile an idle coroutine makes the walking body's
 * head twitch at random until that swap. Three flags are serialized, and OnDeserialized reapplies
 * the swap on load when finishedFirstStage is set.
 */
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;

// MonoBehaviour for setting and changing BulbBoy's head in 5_02 global system
public class mono_5_02_VacuumWind : MonoBehaviour
{
	// Private & public attributes
	private BulbBoy walkingBulbBoy;
	/// <summary>
	/// Captured in Start so its light can still be switched off after Globals.bulbBoy is
	/// reassigned.
	/// </summary>
	private BulbBoy rollingBulbBoy;
	[SerializeThis]
	private bool finishedFirstStage;
	/// <summary>
	/// True when the walking BulbBoy is active at fling time. It skips the swap branch and the idle
	/// twitches.
	/// </summary>
	[SerializeThis]
	private bool headWithBody;
	/// <summary>
	/// Stops Update from starting a second sequence while one is running.
	/// </summary>
	[SerializeThis]
	private bool inWind;
	
	private void Start()
	{
		rollingBulbBoy = Globals.bulbBoy;
		walkingBulbBoy = GameObject.Find("BulbBoyWalking_5_02").GetComponent<BulbBoy>();
		StartCoroutine(IdleSequenceCoroutine());
		
		walkingBulbBoy.lightManager.vLight.LightEnabled = false;
	}
	
	private IEnumerator WindSequenceCoroutine()
	{
		inWind = true;
		Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint10_use_vacuum");
		Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);
		Globals.bulbBoy.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, -3f); // Move into Front!
		
		// Gravity is zeroed for the scripted flight and restored after the fling.
		float oldScale = Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale;
		Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0f;
		Globals.bulbBoy.lightManager.StartScale(11f, 11f, 0.5f);
		
		float time = 0f;
		float flyTime = 1.5f;
		Vector3 start = Globals.bulbBoy.transform.position;
		Vector3 target = Globals.Vector3WithZ(GameSceneManager.mainScene.globalHelpers["VacuumWindTargetHelper"].transform.position, start.z);
		do
		{
			time += Time.deltaTime;
			// Each frame of every phase stops the move system's manual sound.
			Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);
			// Eased interpolation from start to target. At time 0.75 of 1.5 the ratio is 0.5, and
			// easeInOutSine gives the halfway point.
			Vector3 p = start + (target - start) * iTween.easeInOutSine(0f, 1f, time / flyTime);
			Globals.bulbBoy.transform.position = p;
			yield return null;
		}
		while (time < flyTime);
		
		yield return new WaitForEndOfFrame(); // let cursor & GUI manager coroutines be updated
		
		CursorManager.showCursor = true;
		GameSceneManager.mainScene.GetComponent<scene_5_02_Main>().ChangeGroundCollidersToWalking();
		
		time = 0f;
		start = Globals.bulbBoy.transform.position;
		float multiplier = 0.2f;
		Vector3 startRot = Globals.bulbBoy.transform.rotation.eulerAngles;
		// Loops until a click or a stick tilt of at least 0.5 on x.
		do
		{
			// Time advances 10 units per second, so y swings between start.y and start.y − 0.4 in
			// a cycle of about 0.63 s. Meanwhile z rotation grows by 30 degrees per second.
			time += Time.deltaTime / 0.1f;
			Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);
			Vector3 p = start;
			p.y = start.y + multiplier * (Mathf.Cos(time) - 1.0f);
			Globals.bulbBoy.transform.position = p;
			
			startRot.z += Time.deltaTime * 30f;
			Globals.bulbBoy.transform.rotation = Quaternion.Euler(startRot);
			
			yield return null;
		}
		while (!InputManager.click && Mathf.Abs(InputManager.analogStick.x) < 0.5f);
		
		CursorManager.showCursor = false;
		
		int direction = 0;
		// The mouse side decides the direction. With a pad, only a stick x above 0.5 means right,
		// and anything else means left.
		bool right = InputManager.mousePosition3D.x > Globals.bulbBoy.transform.position.x;
		if (UserInterfaceManager.playerUsingPad)
		{
			right = InputManager.analogStick.x > 0.5f;
		}
		if (right)
		{
			direction = 1;
			target = Globals.Vector3WithZ(GameSceneManager.mainScene.globalHelpers["VacuumWindTargetRightHelper"].transform.position, start.z);
		}
		else
		{
			direction = -1;
			target = Globals.Vector3WithZ(GameSceneManager.mainScene.globalHelpers["VacuumWindTargetLeftHelper"].transform.position, start.z);
		}
		// Lifts the target by the collider radius above the helper.
		target.y += Globals.bulbBoy.GetComponent<CircleCollider2D>().radius;
		start = Globals.bulbBoy.transform.position;
		
		time = 0f;
		flyTime = 1f;
		
		// Get snot mound left for crouching fun
		item_5_02_SnotMoundLeft snotLeft = GameSceneManager.mainScene.items["SnotMoundLeft"].GetComponent<item_5_02_SnotMoundLeft>();
		
		// Only if in head with body mode this should be set to true!
		// Other cases: head catched in snot or player has fled while head has been catched and flies behind
		if (Globals.bulbBoy.name == "BulbBoyWalking_5_02")
		{
			headWithBody = true;
		}
		
		// x eases out while y eases in, which bends the path. Spin speed rises from 220 to 660
		// degrees per second, and its sign follows direction.
		do
		{
			time += Time.deltaTime;
			Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);
			
			// Play duck animation of snotMoundLeft
			if (!headWithBody && direction == -1)
			{
				// Just duck shortly!
				if (time / flyTime > 0.78f)
				{
					// A lone head flung left stops at 78% of the 1 s flight (about 0.78 s), where
					// it was when the loop broke off.
					break;
				}
				else if (time / flyTime > 0.5f)
				{
					// Starts wiggle once from 50% of the flight on, without restarting it on later
					// frames.
					if (snotLeft.animations.skeletonAnimation.AnimationName == null || snotLeft.animations.skeletonAnimation.AnimationName != "wiggle")
					{
						snotLeft.animations.StartAnimation("wiggle", false);
					}
				}
			}			

			Vector3 p = start;
			p.x = start.x + (target.x - start.x) * iTween.easeOutCubic(0f, 1f, time / flyTime);
			p.y = start.y + (target.y - start.y) * iTween.easeInCubic(0f, 1f, time / flyTime);
			Globals.bulbBoy.transform.position = p;
			
			startRot.z -= Time.deltaTime * direction * iTween.easeInCubic(220f, 660f, time / flyTime);
			Globals.bulbBoy.transform.rotation = Quaternion.Euler(startRot);
			
			yield return null;
		}
		while (time < flyTime);
		Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = oldScale;
		
		if (!headWithBody && direction == -1)
		{
			// Duck unchanged and disappear rolling head
			Globals.bulbBoy.gameObject.transform.FindChild("Mesh").gameObject.SetActive(false);
			// The head mesh is hidden, and the swap waits for the walking body's snot_head_comes
			// animation to finish.
			walkingBulbBoy.animations.StartAnimation("snot_head_comes", false);
			
			yield return new WaitForSeconds(walkingBulbBoy.animations.DurationToAnimationEnd());
			
			finishedFirstStage = true;
			
			// Disable the rolling bulbboy
			Globals.bulbBoy.tag = "Untagged";
			Globals.bulbBoy.gameObject.SetActive(false);
			Globals.bulbBoy.GetComponent<DreamHintManager>().enabled = false;
			// Runs while Globals.bulbBoy is still the rolling one, so that one is disabled and its
			// dream hints are copied before the reassignment.
			walkingBulbBoy.dreamHints.CloneDreamsFrom(Globals.bulbBoy);
			
			// Enable new walking Bulb Boy
			Globals.bulbBoy = walkingBulbBoy;
			// From here on Globals.bulbBoy is the walking one, so the following calls configure
			// it.
			Globals.bulbBoy.tag = "BulbBoy";
			Globals.bulbBoy.moveSystem.SetSpeed(1.0f);
			Globals.bulbBoy.GetComponent<DreamHintManager>().enabled = true;
			Globals.bulbBoy.lightManager.StartFadeIn(0f);
			Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 0;
			walkingBulbBoy.lightManager.vLight.LightEnabled = true;
			rollingBulbBoy.lightManager.vLight.LightEnabled = false;
			
			// Enable snottybunny interactions with walking-bulbboy
			GameSceneManager.mainScene.npcs["SnottyBunny"].GetComponent<npc_5_02_SnottyBunny>().ChangeInteractToWalkingBulbBoy();

			// Disable snotMoundLeft for duck animation
			GameSceneManager.mainScene.items["SnotMoundLeft"].GetComponent<item_5_02_SnotMoundLeft>().Disable();
			
			Globals.soundSystem.SetAudioListenerToFollowBulbBoy();
			
			inWind = false;
			Globals.SaveGame("GetBody");
		}
		// Cleared on every path, so Update can start the sequence again while suction stays on and
		// the head is near.
		inWind = false;
	}
	
	private IEnumerator IdleSequenceCoroutine()
	{
		float time = 0f;
		while (true)
		{
			time += Time.deltaTime;
			// Acts once per second of accumulated time. While headWithBody is set, the timer keeps
			// growing without any effect.
			if (!headWithBody && time > 1f)
			{
				// Return immediately if bodyWalking bulb boy becomes the only bulb boy
				if (Globals.bulbBoy.name == "BulbBoyWalking_5_02")
				{
					yield break;
				}
				else
				{
					time = 0f;
					// Randomly make head on the ground twitch
					if (walkingBulbBoy.animations.skeletonAnimation.AnimationName == null || walkingBulbBoy.animations.skeletonAnimation.AnimationName == "snot_idle")
					{
						// Values 0–9 out of 0–99, a 10% chance per check.
						if (Random.Range(0, 100) < 10)
						{
							walkingBulbBoy.animations.StartAnimation("snot_twitch", false);
							yield return new WaitForSeconds(walkingBulbBoy.animations.DurationToAnimationEnd());
							// In case head reconnects meanwhile
							if (Globals.bulbBoy.name != "BulbBoyWalking_5_02" && walkingBulbBoy.animations.skeletonAnimation.AnimationName != "snot_head_comes")
							{
								// Returns to idle only if no swap happened and snot_head_comes has
								// not started during the twitch.
								walkingBulbBoy.animations.StartAnimation("snot_idle", true);
							}
						}
					}
					
				}
			}
			
			yield return null; // Next frame
		}
	}
	
	private void Update()
	{
		bool playerTriggered = GameSceneManager.mainScene.GetComponent<scene_5_02_Main>().vacuum.pipeSuction && !inWind;
		if (playerTriggered && Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position) < 1f)
		{
			Globals.StartCoroutineWithCursorManagement(this, WindSequenceCoroutine());
		}
	}
	
    /// <summary>
    /// Rebuilds the swap from the flag. It also repeats the walking colliders and the 11× light
    /// scale that the live sequence applied earlier.
    /// </summary>
    private void OnDeserialized()
    {
		if (finishedFirstStage)
		{
			// Activate walking world
			GameSceneManager.mainScene.GetComponent<scene_5_02_Main>().ChangeGroundCollidersToWalking();
		
			// Disable the rolling bulbboy
			Globals.bulbBoy.tag = "Untagged";
			Globals.bulbBoy.gameObject.SetActive(false);
			Globals.bulbBoy.GetComponent<DreamHintManager>().enabled = false;
			
			// Enable new walking Bulb Boy
			Globals.bulbBoy = walkingBulbBoy;
			Globals.bulbBoy.tag = "BulbBoy";
			Globals.bulbBoy.moveSystem.SetSpeed(1.0f);
			Globals.bulbBoy.GetComponent<DreamHintManager>().enabled = true;
			Globals.bulbBoy.lightManager.StartFadeIn(0f);
			Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 0;
			Globals.bulbBoy.lightManager.StartScale(11f, 11f, 0.5f);
			
			// Enable snottybunny interactions with walking-bulbboy
			GameSceneManager.mainScene.npcs["SnottyBunny"].GetComponent<npc_5_02_SnottyBunny>().ChangeInteractToWalkingBulbBoy();

			rollingBulbBoy.lightManager.vLight.LightEnabled = false;
			walkingBulbBoy.lightManager.vLight.LightEnabled = true;
			
			Globals.soundSystem.SetAudioListenerToFollowBulbBoy();
		}
	}
}
