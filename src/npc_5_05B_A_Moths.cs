/*
 * Controls a swarm of moths, each wrapped in a Moth record that holds its mesh, its animations and
 * its coroutines. Idle moths sleep with random twitches. When the bulb boy stands between two
 * helper points and within 4 units of the right helper's height, or the state enters
 * LightBulbAttracted, the swarm object chases him while each moth flies toward the shared target.
 * Four seconds spent close to him start his death. Entering WaitForDeath or FallingDead sets dead,
 * which ends the proximity check, and FallingDead drops every moth to the ground helper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class npc_5_05B_A_Moths : AItem
{
	[DoNotSerializePublic]
	public class Moth
	{
		public GameObject gameObject;
		public AnimationsFramework animations;
		[SerializeThis]
		public Vector3 globalTarget = Vector3.zero;

		private Vector3 orginalStartPos;
		private Vector3 orginalRoation;
		[SerializeThis]
		public bool gotoSleep;
		[SerializeThis]
		public bool chaoticFly;

		public npc_5_05B_A_Moths.State state;
		
		/// <summary>
		/// Loops for the coroutine's lifetime. While the clip is sleep it waits 10 to 30 seconds
		/// and, if the moth is still asleep, plays one of two twitches. Random.Range(0, 2) returns
		/// 0 or 1, so each twitch has equal odds. After a twitch ends the moth goes back to sleep.
		/// </summary>
		public IEnumerator StartSequenceCoroutine()
		{
			orginalStartPos = gameObject.transform.localPosition;
			orginalRoation = gameObject.transform.rotation.eulerAngles;
			
			animations.StartAnimation("sleep", true);
					
			while (true)
			{
				if (animations.skeletonAnimation.AnimationName == "sleep")
				{
					yield return new WaitForSeconds(Random.Range(10.0f, 30.0f));

					if (animations.skeletonAnimation.AnimationName == "sleep")
					{
						if (Random.Range(0, 2) == 0)
							animations.StartAnimation("sleep_twitch", false);
						else
							animations.StartAnimation("sleep_twitch2", false);
					}
				}

				yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
					
				if (animations.skeletonAnimation.AnimationName == "sleep_twitch" || animations.skeletonAnimation.AnimationName == "sleep_twitch2")
					animations.StartAnimation("sleep", true);

				yield return null;
			}
		}

		/// <summary>
		/// After a random 0 to 2 second delay it plays death1, death2 or death3; the int
		/// Random.Range excludes 4. It then falls until it is below the ground helper's height,
		/// which is jittered by ±0.25.
		/// </summary>
		public IEnumerator FallingDeadSequenceCoroutine(GameObject groundHelper)
		{
			float delay = Random.Range(0.0f, 2.0f);
			yield return new WaitForSeconds(delay);

			Vector3 pos = gameObject.transform.position;
			Vector3 target = groundHelper.transform.position;
			target.y += Random.Range(-0.25f, 0.25f);

			animations.StartAnimation("death" + Random.Range(1, 4), false);

			// Speed reaches the 16 cap after 0.5 seconds, having fallen about 4 units; after that
			// the fall is linear.
			float acceleration = 32.0f;
			float speed = 0.0f;
			float speedMax = 16.0f;
		
			do
			{
				speed += acceleration * Time.deltaTime;

				if (speed > speedMax)
					speed = speedMax;

				pos.y -= speed * Time.deltaTime;

				gameObject.transform.position = pos;

				yield return null;
			}
			while (gameObject.transform.position.y > target.y);
		}

		/// <summary>
		/// Copies the state of the Moths npc in Subroom_A_Inside and exits if this moth is already
		/// flying. Otherwise the moth first drifts outward from its sleeping spot for about delay
		/// seconds, then flies toward globalTarget.
		/// </summary>
		public IEnumerator ChaoticFlySequenceCoroutine(bool sleep, float delay)
		{
			SubGameScene scene = GameSceneManager.GetSceneWithName("Subroom_A_Inside");
			state = (npc_5_05B_A_Moths.State)scene.npcs["Moths"].GetComponent<npc_5_05B_A_Moths>().GetState();

			gotoSleep = sleep;

			if (chaoticFly == true)
				yield break;

			Vector3 startPos = orginalStartPos;
			Vector3 targetPos = startPos;
			Vector3 pos = startPos;
			float startAngle = gameObject.transform.rotation.eulerAngles.z;
			float angle = startAngle;
			float targetAngle = angle;

			Vector3 dir = Vector3.zero;
			
			float radSpeed = 0.0f;
			float speed = Random.Range(5.0f, 15.0f);
			bool onStartPosition = false;
			float time = 0.0f;
			float onStartPositionTime = Random.Range(0.0f, 2.0f);
			// Jitter keeps the moths from launching in unison; with the 0.3 passed by the swarm,
			// the delay lands between 0 and 0.6 seconds.
			delay += Random.Range(-0.3f, 0.3f);
						
			float delayTime = delay;

			do
			{
				delayTime -= Time.deltaTime;
			
				// An ease-out offset along the current heading: it is 0 when delayTime equals
				// delay and grows to 0.7 as delayTime reaches 0. At half the delay it is
				// 0.7*(1-sin(π/4)) ≈ 0.2.
				float magnitude = 0.7f * (1.0f - Mathf.Sin((Mathf.PI / 2.0f) * (delayTime / delay)));

				dir.x = magnitude * Mathf.Cos(angle / Mathf.Rad2Deg);
				dir.y = magnitude * Mathf.Sin(angle / Mathf.Rad2Deg);

				gameObject.transform.localPosition = startPos + dir;

				yield return null;
			}
			while (delayTime > 0.0f);

			startPos = gameObject.transform.localPosition;
			targetPos = startPos;
			pos = startPos;
			chaoticFly = true;

			animations.SetStartPose();
			animations.StartAnimation("fly", true);

			do
			{
				float distance = Globals.Vector3DistanceXY(pos, targetPos);
				
				// A new waypoint and a new turn rate of 4 to 8 are chosen only when the moth is
				// almost on the current waypoint or more than 1 unit away from it.
				if (distance < 0.1f || distance > 1.0f)
				{
					radSpeed = Random.Range(4.0f, 8.0f);
					float r = Random.RandomRange(0.5f, 1.0f);
				
					// Within 0.1 of the target the moth circles, picking a random point 0.5 to 1
					// unit from its flight start. Otherwise the waypoint is the flight start
					// shifted by the vector to globalTarget, with the scene camera's x added to
					// the horizontal difference.
					if (Globals.Vector3DistanceXY(globalTarget, gameObject.transform.position) < 0.1f)
					{
						float a = Random.RandomRange(0.0f, 2.0f * Mathf.PI);

						targetPos.x = startPos.x + r * Mathf.Cos(a);
						targetPos.y = startPos.y + r * Mathf.Sin(a);

						targetAngle = Mathf.Atan2(targetPos.y - pos.y, targetPos.x - pos.x) * Mathf.Rad2Deg;
					}
					else
					{
						float a = Mathf.Atan2(globalTarget.y - gameObject.transform.position.y, globalTarget.x - gameObject.transform.position.x + scene.cameraPosition.x) + Mathf.PI / 2.0f;

						targetPos.x = startPos.x + globalTarget.x - gameObject.transform.position.x + scene.cameraPosition.x;
						targetPos.y = startPos.y + globalTarget.y - gameObject.transform.position.y;

						targetAngle = Mathf.Atan2(globalTarget.y - gameObject.transform.position.y, globalTarget.x - gameObject.transform.position.x + scene.cameraPosition.x) * Mathf.Rad2Deg;
					}
				}

				angle = Mathf.LerpAngle(angle, targetAngle, Time.deltaTime * radSpeed);

				
				float magnitude = speed * Time.deltaTime;

				dir.x = magnitude * Mathf.Cos(angle / Mathf.Rad2Deg);
				dir.y = magnitude * Mathf.Sin(angle / Mathf.Rad2Deg);

				pos += dir;
				gameObject.transform.localPosition = pos;

				Vector3 rot = Vector3.zero;
				rot.z = angle;
				gameObject.transform.localRotation = Quaternion.Euler(rot);

				yield return null;
			}
			while (chaoticFly == true || onStartPosition == false);
		}
	};

	public enum State
	{
		Idle,
		LightBulbAttracted,
		WaitForDeath,
		FallingDead
	};

	[SerializeThis]
	int stage;
	bool dead = false;
	[SerializeThis]
	public List<Moth> moths = new List<Moth>();
	Vector3 awareLeftHelper;
	Vector3 awareRightHelper;

	/// <summary>
	/// Starts the chase when the bulb boy is strictly between the helpers' x values, near their
	/// height and not in the dirt sequence. The coroutine sets flyToKillBulbBoyInProgress before
	/// its first yield, so later ticks return early.
	/// </summary>
	void OnLogic()
	{
		if (dead)
			return;
		if (flyToKillBulbBoyInProgress == true)
			return;

		Vector3 bbPos = Globals.bulbBoy.transform.position;

		if (bbPos.x > awareLeftHelper.x && bbPos.x < awareRightHelper.x)
		{
			if (Mathf.Abs(Globals.bulbBoy.transform.position.y - awareRightHelper.y) < 4.0f)
			{
				if (Globals.bulbBoy.GetComponent<mono_5_05B_A_BulbBoyDirty>().dirtInProgress == false)
				{					
					StartCoroutine(FlyToKillBulbBoyToSequenceCoroutine());
				}
			}
		}
	}

	void WaitForDeath_Enter()
	{
		dead = true;
	}

	void FallingDead_Enter()
	{
		dead = true;
		GameObject groundHelper = helpers["GroundHelper"];

		foreach (Moth moth in moths)
			StartCoroutine(moth.FallingDeadSequenceCoroutine(groundHelper));
	}

	public void RestoreDeadMoths()
	{
		FallingDead_Enter();
	}

	// LightBulbAttracted
	void LightBulbAttracted_Enter()
	{
		StartCoroutine(FlyToKillBulbBoyToSequenceCoroutine());
	}

	bool flyToKillBulbBoyInProgress = false;

	/// <summary>
	/// Disables the small intestine, stops any move toward an item and launches every moth. After
	/// 0.3 seconds the swarm object moves toward the bulb boy at 10 units per second and feeds his
	/// position to each moth as its target. The loop has no exit of its own.
	/// </summary>
	IEnumerator FlyToKillBulbBoyToSequenceCoroutine()
	{
		scene.items["IntestineSmall"].GetComponent<item_5_05B_A_IntestineSmall>().Disable();

		if (Globals.bulbBoy.moveSystem.targetItem != null)
			Globals.bulbBoy.StopMove(true);

		flyToKillBulbBoyInProgress = true;
		float hurtAnimProgress = 0.0f;

		foreach (Moth moth in moths)
			StartCoroutine(moth.ChaoticFlySequenceCoroutine(false, 0.3f));

		yield return new WaitForSeconds(0.3f);

		Vector3 position = transform.localPosition;
		Vector3 target = Globals.bulbBoy.transform.localPosition;

		do
		{
			target = Globals.bulbBoy.transform.localPosition;
			position += (target - position).normalized * 10.0f * Time.deltaTime;
			transform.localPosition = position;

			float d = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position);

			// hurtAnimProgress grows only on frames within 5 units, so the 4 seconds are counted
			// across close frames. The hurt animation starts on the first such frame.
			if (deathWithMothsInProgress == false && d < 5.0f)
			{
				if (hurtAnimProgress == 0.0f)
					Globals.bulbBoy.animations.StartAnimation("moth_hurt", true);

				hurtAnimProgress += Time.deltaTime;
				
				if (hurtAnimProgress > 4.0f)
					Globals.StartCoroutineWithCursorManagement(this, DeathWithMothsSequenceCoroutine());
			}

			foreach (Moth moth in moths)
				moth.globalTarget = target;
			
			yield return null;
		}
		while(true);
	}

	bool deathWithMothsInProgress = false;

	IEnumerator DeathWithMothsSequenceCoroutine()
	{
		deathWithMothsInProgress = true;
		Globals.bulbBoy.StopMove(true);
		Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
		Globals.bulbBoy.animations.StartAnimation("death_moths", false);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		Globals.bulbBoy.animations.StartAnimation("death_moths_loop", true);
	}

	public override void AwakeItem()
	{
		Initialize<State>();
	}

	public override void RegisterItem()
	{
		awareLeftHelper = helpers["MothsAwareHelperLeft"].transform.position;
		awareRightHelper = helpers["MothsAwareHelperRight"].transform.position;

		if (scene.isLoadingGame == false)
		{
			foreach (GameObject mesh in meshes.Values)
			{
				Moth moth = new Moth();
				moth.gameObject = mesh;
				moth.animations = mesh.GetComponent<AnimationsFramework>();
				moths.Add(moth);
			}
		}

		onLogic += new DelegateOnLogic(OnLogic);
		onSceneStartAfterFade += new DelegateOnSceneStartAfterFade(OnSceneStartAfterFade);
	}

	void OnSceneStartAfterFade()
	{
		foreach (Moth moth in moths)
			StartCoroutine(moth.StartSequenceCoroutine());

		ChangeState(State.Idle);
	}

	/// <summary>
	/// Pairs meshes with saved moths by enumeration order, the same order RegisterItem used when it
	/// built the list. moths therefore needs at least as many entries as there are meshes.
	/// </summary>
	void OnDeserialized()
	{
		int i = 0;

		foreach (GameObject mesh in meshes.Values)
		{
			Moth moth = moths[i];
			moth.gameObject = mesh;
			moth.animations = mesh.GetComponent<AnimationsFramework>();
			i++;

			StartCoroutine(moth.StartSequenceCoroutine());
		}
	}
}
