/*
 * Flies a vomit projectile across the scene and resolves what it hits. Entering FlyToTarget places
 * it at the TransformHelper, turns it along dir, then moves and grows it each frame, calling
 * CheckFlyCollisions until that reports a stop or the position leaves the outer box. A stop plays
 * the splash, and each flight that finishes ends in Hidden. CheckFlyCollisions matches hits by
 * object name and pushes the barrel, mothdog, watering can and other items into new states. It
 * also sets thrill, which the flight reads afterwards. RegisterItem must run first, since it
 * caches the objects both methods use.
 */
using UnityEngine;

public class item_4_04B_Vomit : AItem
{
	/// <summary>
	/// Travel direction, read once on entry for the facing and every frame for motion, so it must
	/// be set before FlyToTarget is entered; a bathtub hit rewrites it mid-flight.
	/// </summary>
	public Vector3 dir;

	private npc_4_04B_Mothdog mothdog;

	private item_4_04B_Barrel barrel;

	private item_4_04B_HangingPot hangingPot;

	private GameObject transformHelper;

	/// <summary>
	/// Written by each collision outcome and read once after the flight: true shakes the camera
	/// with the splash.
	/// </summary>
	private bool thrill;

	/// <summary>
	/// True while KillBulbBoySequenceCoroutine runs, until the death loop starts.
	/// </summary>
	public bool isKillingBulbboy;

	public enum State
	{
		Hidden,
		FlyToTarget
	}

	private void Hidden_Enter()
	{
		Hide();
		animations.StopAnimations(-1);
	}

	private System.Collections.IEnumerator FlyToTarget_Enter()
	{
		npc_4_04B_Skullberry skullberry = scene.npcs["Skullberry"].GetComponent<npc_4_04B_Skullberry>();
		Vector3 start = transformHelper.transform.position;
		start.z = -5.0f;
		transform.position = start;
		float ang = Mathf.Atan2(dir.y, dir.x);
		// The 180 degree offset carries into CheckFlyCollisions, which rebuilds its cast direction
		// from this rotation: dir (1,0) gives z 180 and a cast toward (-1,0).
		transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f + ang * Mathf.Rad2Deg));
		Show();
		animations.SetStartPose();
		animations.StartAnimation("fly" + Random.Range(1, 4), true);
		float progress = 0.0f;
		float progress2 = 0.0f;
		Vector3 scale = Vector3.zero;
		// Scale starts at zero; taking IncrementProgress's second argument as a duration in
		// seconds, after 0.1 s progress is 0.5 and progress2 is 0.05, so scale is 0.8*0.0025 +
		// 0.9*sin(0.25π), about 0.64.
		transform.localScale = scale;
		bool splashed = false;
		// The loop also ends without a splash once x leaves ±25 or y leaves ±20, a wider box than
		// the one CheckFlyCollisions tests.
		do
		{
			yield return null;
			transform.position = transform.position + dir * Time.deltaTime * 10.0f;
			Globals.IncrementProgress(ref progress, 0.2f);
			Globals.IncrementProgress(ref progress2, 2.0f);
			scale.z = scale.y = scale.x = 0.8f * progress2 * progress2 + 0.9f * Mathf.Sin(progress * 0.5f * Mathf.PI);
			transform.localScale = scale;
			if (CheckFlyCollisions())
			{
				splashed = true;
			}
			if (splashed)
			{
				break;
			}
		}
		while (transform.position.x > -25.0f && transform.position.x < 25.0f && transform.position.y > -20.0f && transform.position.y < 20.0f);
		if (splashed)
		{
			if (thrill)
			{
				scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.06f, 0.32f);
			}
			animations.StartAnimation("splash");
			yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		}
		ChangeState(State.Hidden);
	}

	private bool CheckFlyCollisions()
	{
		// Object hits are only tested while the main scene is the active sub-scene; the head and
		// bounds tests below run in any scene.
		if (GameSceneManager.mainScene == GameSceneManager.actualSubScene)
		{
			Vector2 castDir = Vector3.zero;
			float ang = transform.localRotation.eulerAngles.z * Mathf.Deg2Rad;
			castDir.x = Mathf.Cos(ang);
			castDir.y = Mathf.Sin(ang);
			// A 0.1-unit cast against the given layer mask; the hit collider's parent is used
			// without a check, so colliders on this mask need one.
			RaycastHit2D raycast = Physics2D.Raycast(transform.position, castDir, 0.1f, 4194304);
			// Tests run in order and the first match wins; a hit matching none lets the flight go
			// on.
			if ((bool)raycast.collider && raycast.collider.transform.parent.gameObject.name != "@PolyNav2D")
			{
				if (raycast.collider.transform.parent.gameObject.name == "Obstacle")
				{
					raycast.collider.transform.parent.gameObject.GetComponent<item_4_04B_Obstacle>().Hitted();
					transform.position = Globals.Vector3WithZ(raycast.point, -6.2f);
					return true;
				}
				// On a barrel hanging in the net, the child collider decides: the body raises the
				// barrel's hit event, the net drops it (Fall2 if the trampoline is damaged, else
				// Fall1), and the trampoline takes a hit of 2.
				if ((item_4_04B_Barrel.State)barrel.GetState() == item_4_04B_Barrel.State.HangOnTheNet && raycast.collider.transform.parent.gameObject.name == "Barrel")
				{
					if (raycast.collider.transform.gameObject.name == "ColliderBarrel")
					{
						transform.position = barrel.helpers["BarrelNetHelper"].transform.position;
						barrel.BarrelHittedEvent();
						thrill = true;
						return true;
					}
					if (raycast.collider.transform.gameObject.name == "ColliderNet")
					{
						transform.position = barrel.helpers["WebHelper"].transform.position;
						if (barrel.trampolineDamaged)
						{
							barrel.ChangeState(item_4_04B_Barrel.State.Fall2);
						}
						else
						{
							barrel.ChangeState(item_4_04B_Barrel.State.Fall1);
						}
						thrill = false;
						return true;
					}
					if (raycast.collider.transform.gameObject.name == "ColliderTrampoline")
					{
						transform.position = barrel.helpers["BarrelTrampolineHelper"].transform.position;
						barrel.TrampolineHittedEvent(2);
						thrill = false;
						return true;
					}
				}
				// On the trampoline only the trampoline collider counts, with a hit of 1.
				if ((item_4_04B_Barrel.State)barrel.GetState() == item_4_04B_Barrel.State.OnTheTrampoline && raycast.collider.transform.parent.gameObject.name == "Barrel")
				{
					if (raycast.collider.transform.gameObject.name == "ColliderTrampoline")
					{
						transform.position = barrel.helpers["BarrelTrampolineHelper"].transform.position;
						barrel.TrampolineHittedEvent(1);
						thrill = true;
						return true;
					}
				}
				if (raycast.collider.transform.parent.gameObject.name == "Bathtub")
				{
					raycast.collider.transform.parent.GetComponent<item_4_04B_Bathtub>().Hitted();
					// The bathtub redirects instead of stopping: the projectile turns to 90
					// degrees, heads straight down, and false keeps the flight going with thrill
					// already set for the later splash.
					transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 90.0f));
					dir = Vector3.down;
					thrill = true;
					return false;
				}
				if (raycast.collider.transform.parent.gameObject.name == "Net")
				{
					raycast.collider.transform.parent.GetComponent<item_4_04B_Net>().Hitted();
					thrill = false;
					return true;
				}
				if (raycast.collider.transform.parent.gameObject.name == "HangingPot")
				{
					transform.position = hangingPot.helpers["VomitCollisionHelper"].transform.position;
					hangingPot.Hitted();
					thrill = true;
					return true;
				}
				// The mothdog is only hit while Live; in any other state the vomit passes.
				if ((npc_4_04B_Mothdog.State)mothdog.GetState() == npc_4_04B_Mothdog.State.Live && raycast.collider.transform.parent.gameObject.name == "Mothdog")
				{
					transform.position = mothdog.transform.position;
					mothdog.ChangeState(npc_4_04B_Mothdog.State.Dead);
					thrill = true;
					return true;
				}
				if (raycast.collider.transform.parent.gameObject.name == "WateringCan")
				{
					item_4_04B_WateringCan wateringCan = raycast.collider.transform.parent.GetComponent<item_4_04B_WateringCan>();
					if ((item_4_04B_WateringCan.State)wateringCan.GetState() == item_4_04B_WateringCan.State.Cocoon)
					{
						wateringCan.ChangeState(item_4_04B_WateringCan.State.CocoonVomited);
						transform.position = Globals.Vector3WithZ(scene.items["WateringCan"].transform.position, -4.0f);
						thrill = true;
						return true;
					}
				}
			}
		}
		// Within 1.5 units of the player's head the projectile kills, unless tap_take is playing,
		// in which case it passes through.
		if ((Globals.Vector3DistanceXY(Globals.bulbBoy.GetHeadHelper().transform.position, transform.position) < 1.5f))
		{
			if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName != null && Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "tap_take")
			{
				return false;
			}
			transform.position = Globals.bulbBoy.GetHeadHelper().transform.position;
			Globals.StartCoroutineWithCursorManagement(this, KillBulbBoySequenceCoroutine());
			thrill = true;
			return true;
		}
		// Inner bounds, with the floor taken from VomitGroundHelper; reaching them counts as a
		// splash.
		if (transform.position.x < -20.0f || transform.position.x > 20.0f || transform.position.y > 17.0f || transform.position.y < scene.globalHelpers["VomitGroundHelper"].transform.position.y)
		{
			thrill = true;
			return true;
		}
		return false;
	}

	private void DeathEvent()
	{
		Globals.bulbBoy.dead = true;
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
	}

	private System.Collections.IEnumerator KillBulbBoySequenceCoroutine()
	{
		isKillingBulbboy = true;
		yield return null;
		// DeathEvent runs when the player's death_vomit animation event fires, marking the player
		// dead and starting game over.
		Globals.bulbBoy.animations.AddEventCallback("death_vomit", DeathEvent);
		npc_4_04B_Mothdog mothdog = scene.npcs["Mothdog"].GetComponent<npc_4_04B_Mothdog>();
		if ((npc_4_04B_Mothdog.State)mothdog.GetState() == npc_4_04B_Mothdog.State.Live)
		{
			mothdog.ChangeState(npc_4_04B_Mothdog.State.Fear);
		}
		Globals.bulbBoy.StopMove(true);
		Globals.bulbBoy.animations.StartAnimation("fall", true);
		MoveTo moveTo = Globals.bulbBoy.GetComponent<MoveTo>();
		Vector3 rot = new Vector3(0.0f, 0.0f, 0.0f);
		Globals.bulbBoy.transform.localRotation = Quaternion.Euler(rot);
		Vector3 target = Globals.bulbBoy.transform.position;
		target.y = -13.4f;
		// Fall time is 0.08 s per unit: from y -3.4 down to -13.4 the distance is 10, giving 0.8
		// s, shared by the move and the camera pan.
		float time = 0.08f * Globals.Vector3DistanceXY(target, Globals.bulbBoy.transform.position);
		moveTo.StartMove(target, time, false, 1f, 1f);
		scene.cameraFollowingX.DisableFollowing();
		scene.cameraFollowingY.DisableFollowing();
		scene.MoveCamera(Globals.Vector3WithY(target, -7.6f), time, iTween.EaseType.easeOutSine, false, true, false, false);
		yield return new WaitForSeconds(time);
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("death_start");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.StartAnimation("death_loop", true);
		isKillingBulbboy = false;
	}

	public override void AwakeItem()
	{
		Initialize<State>();
	}

	public override void RegisterItem()
	{
		mothdog = scene.npcs["Mothdog"].GetComponent<npc_4_04B_Mothdog>();
		barrel = scene.items["Barrel"].GetComponent<item_4_04B_Barrel>();
		hangingPot = scene.items["HangingPot"].GetComponent<item_4_04B_HangingPot>();
		transformHelper = helpers["TransformHelper"];
		ChangeState(State.Hidden);
	}
}
