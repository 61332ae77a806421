using System.Collections;
using UnityEngine;

/// <summary>
/// Fan switch: turning it on while the monster faces left starts her fan attack, which breaks the
/// fan for good.
/// </summary>
public class item_2_04_FanSwitch : AItem
{
	public enum State
	{
		On, Off
	}
	public State state = State.Off;
	
	public bool readyToFanAttack;
	public bool fanInProgress;
	
	[SerializeThis]
	public bool broken;
	
	[SerializeThis]
	public float idleSpeed;
	
	[SerializeThis]
	private bool airflowEnabled;
	
	private float airflowAlpha;
	
	private SkeletonAnimation airflowSkeletonAnimation;
	
	
	// Logic ~~
	private IEnumerator TargetSequenceCoroutine()
	{
		Globals.bulbBoy.animations.StartAnimation("button_press2", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
	}
	
	// Callback from spine animation
	public void PressButtonEvent()
	{
		if (state == State.On)
		{
			FanOff();
		}
		else if (state == State.Off)
		{
			FanOn();
		}
	}
	
	public void OnTarget()
	{
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	
	public float GetSpeed()
	{
		if (animations.skeletonAnimation)
		{
			return animations.skeletonAnimation.timeScale;
		}
		else
		{
			return 0f;
		}
	}
	
	private void FanOff()
	{
		state = State.Off;
		meshes["image_2_04_wentylacja_przycisk_on"].SetActive(false);
		
		airflowEnabled = false;
	}
	
	private void FanOn()
	{
		state = State.On;
		meshes["image_2_04_wentylacja_przycisk_on"].SetActive(true);
		
		// A broken fan shows the button as on but blows no air.
		if (broken == false)
		{
			airflowEnabled = true;
		}

		StartCoroutine(FanOnSequenceCoroutine());
	}
	
	// Special sequence if you push a button too fast
	private IEnumerator FanOnSequenceCoroutine()
	{
		fanInProgress = true;
		Disable();

		Globals.bulbBoy.dreamHints.ForgetDream("image_2_04_hint3_use_fan");
		
		// Get a poopess
		var poopess = scene.npcs["Poopess"].GetComponent<npc_2_04_Poopess>();
		
		// Wait a sec to check if player not double click the button
		float time = 0f;
		do
		{
			time += Time.deltaTime;
		
			if (broken == false)
			{
				// Check if Poopess if facing right, becouse if facing left its mean she is in travel,
				// and is better to not attack bulbBoy then
				if (poopess.transform.localScale.x < 0)
				{
					// Wait until she finish some other animation...
					readyToFanAttack = false;
					do
					{
						yield return null;
					} while (poopess.dance != false);
					
					CursorManager.showCursor = false;
					
					// Stop bulbBoy movement
					Globals.bulbBoy.StopMove(true);
					
					Globals.StartCoroutineWithCursorManagement(this, poopess.FanAttackSequenceCoroutine());

					// Wait for blow on bulbboy face
					float timeToTurnOff = 3.25f;
					// 3.25 s lines up with the blow; the rest of her animation runs after that.
					yield return new WaitForSeconds(timeToTurnOff);
					
					// Turn off fan
					FanOff();
					
					broken = true;
					
					// End leaving the scene
					yield return new WaitForSeconds((poopess.animations.DurationToAnimationEnd(0) - timeToTurnOff));

					animations.StartAnimation("broken_idle", true, 0, true);
					
					// Poopess scream for a moment after leaving
					if (poopess.lifes > 0)
					{
						yield return new WaitForSeconds(2f);
						yield return StartCoroutine(poopess.ScreamSequenceCoroutine(false, "shake"));
					}
					
					yield return new WaitForEndOfFrame();
					
					CursorManager.showCursor = true;
				}
			}
			
			yield return null;
			
		} while (time < 10f &&  broken == false);
		
		// Turn off fan before others scene items are activated
		FanOff();
		
		// Wait a moment before player can continue
		yield return new WaitForSeconds(2f);
		
		readyToFanAttack = false;
		// A broken switch stays disabled.
		if (broken == false)
		{
			Enable();
		}
		
		// Save game if player breaks a fan and then Poopess dont kill him
		if (broken)
		{
			var p = scene.npcs["Poopess"].GetComponent<npc_2_04_Poopess>();
			// Saves only when the monster still has lives, meaning the attack did not end the
			// game.
			if (p.lifes > 0)
			{
				Globals.SaveGameWithBlocker(this, "AfterSwithAttack"); 
			}
		}
		
		fanInProgress = false;
	}
	
	private void AirflowLogic()
	{
		if (airflowEnabled)
		{
			airflowAlpha += Time.deltaTime;
			if (airflowAlpha > 1f)
			{
				airflowAlpha = 1f;
			}
		}
		else
		{
			airflowAlpha -= Time.deltaTime;
			if (airflowAlpha < 0f)
			{
				airflowAlpha = 0f;
			}
		}
		
		// Update airflow spine animation alpha color
		airflowSkeletonAnimation.skeleton.a = airflowAlpha;
	}
	
	public void OnLogic()
	{
		AirflowLogic();
		
		// Fan spinning speed
		if (state == State.On)
		{
			// Spin-up is 1.5 per second up to 0.6, or up to 2.0 when broken.
			float maxScale = 0.6f;
			
			if (broken)
			{
				maxScale = 2.0f;
			}
			
			if (animations.skeletonAnimation.timeScale < maxScale)
			{
				animations.skeletonAnimation.timeScale += Time.deltaTime * 1.5f;
				
				if (animations.skeletonAnimation.timeScale > maxScale)
				{
					animations.skeletonAnimation.timeScale = maxScale;
				}
			}
		}
		else if (state == State.Off)
		{
			// Spin-down is 0.6 per second down to 0.04, or down to 0.1 when broken.
			float minScale = 0.04f;
			
			if (broken == true)
			{
				minScale = 0.1f;
			}
			
			if (animations.skeletonAnimation.timeScale > minScale)
			{
				animations.skeletonAnimation.timeScale -= Time.deltaTime * 0.6f;
				
				if (animations.skeletonAnimation.timeScale < minScale)
				{
					animations.skeletonAnimation.timeScale = minScale;
				}
			}
		}
	}

	public void OnSceneStart()
	{
		airflowEnabled = false;
		
		animations.StartAnimation("full_speed", true, 0, true);
		animations.skeletonAnimation.timeScale = 0.05f;
	}
	
	
	// (override) SSceneObject
	public override void AwakeItem()
	{
	}

	// (override) SSceneObject
	public override void RegisterItem()
	{
		// Click on fan switch callback
		Globals.bulbBoy.animations.AddEventCallback("button_press2", PressButtonEvent);
		
		// Get fan airflow spine skeleton animation reference
		airflowSkeletonAnimation = meshes["spine_2_04_fan_airflow"].GetComponent<SkeletonAnimation>();
		
		/** Logic */
		onLogic += OnLogic;
		
		/** Events */
		onTarget += OnTarget;
		
		onSceneStart += OnSceneStart;
	}
	
	private void OnDeserialized()
	{
		if (broken == true)
		{
			animations.SetStartPose();
			animations.StartAnimation("broken_idle", true, 0, true);
		}
	}
}
