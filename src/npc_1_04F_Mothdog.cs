/*
 * The mothdog sits in grandpa's hold and blinks. After a throw it either flies badly and returns
 * to "hold", or, at high skill, flies a chain of iTween paths to steal the chicken. Grandpa sets
 * skills before the throw, and that value picks the branch. The long flight starts from this
 * item's "remove_mothdog" animation event and triggers grandpa's reaction, the chicken theft and
 * the scene's closing camera move. FlyTo keeps its progress in a field shared across calls, so
 * only one path can be flown at a time.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class npc_1_04F_Mothdog : AItem, ILogic {
	[SerializeThis]
	[HideInInspector]
	public Skills skills;
	public enum Skills {
		Low,
		High
	}

	Vector3 startMothdogOffset;
		
	#region Temporary data
	/// <summary>
	/// Path progress from 0 to 1; zero tells the next FlyTo call that a new path begins.
	/// </summary>
	float progress;
	[SerializeThis]
	bool idle = true;
	#endregion
	
	#region Events
	public void OnLogic() {
	}
	#endregion

	#region Action Sequences
	public void StartIdle() {
		StartCoroutine(BlinkingSequenceCoroutine());
	}
	
	IEnumerator  BlinkingSequenceCoroutine() {
		while (true) {
			// Same blink rule as grandpa's, but keyed to "hold" on track 0.
			if (idle && animations.skeletonAnimation.AnimationName == "hold") {
				animations.StartAnimation("blink", false, 1);
				float randomTime = Random.RandomRange(2.0f, 10.0f);
				yield return new WaitForSeconds(randomTime);
			}
			yield return null;
		}
	}
	
	public void StartWrongFly() {
		Globals.StartCoroutineWithCursorManagement(this, WrongSequenceCoroutine());
	}
	
	IEnumerator WrongSequenceCoroutine() {
		idle = false;
		animations.StartAnimation("fly_wrong_with_move", false, 0);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		animations.SetStartPose();
		animations.StartAnimation("hold", false, 0);
		idle = true;
		yield return null;
	}
	#endregion
	
	#region Scene Action Sequences
	public void StartHappyFly() {
		Globals.StartCoroutineWithCursorManagement(this, HappySequenceCoroutine());
	}
	
	IEnumerator HappySequenceCoroutine() {
		idle = false;
		animations.StartAnimation("fly_happy_with_move", false, 0);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		yield return null;
	}
	#endregion

	#region Scene Action Sequences
	public void StartHappyFlyToChicken() {
		Globals.StartCoroutineWithCursorManagement(this, HappyFlyToChickenSequenceCoroutine());
	}
	
	Transform meshTransform;
	
	/// <summary>
	/// Mirrors the mesh horizontally without changing its size: 1 forces a positive x scale, -1 a
	/// negative one.
	/// </summary>
	void FlipX(int dir) { //-1 //1
		Vector3 scl = meshTransform.localScale;
		scl.x = dir * Mathf.Abs(scl.x);
		meshTransform.localScale = scl;
	}
	
	Vector3 startPosition;
	Vector3 position;
	float offsetY;
	/// <summary>
	/// Call once per frame until it returns true. Each call adds deltaTime/time, so with time 0.75
	/// at 60 frames per second a path takes about 45 calls. The eased progress places the object on
	/// the named path, and reaching 1 resets progress to 0 for the next path.
	/// </summary>
	bool FlyTo(string path, float time) {
		if (progress == 0.0f) {
			
			startPosition = transform.position;
			position.z = startPosition.z;
		}
		
		progress += Time.deltaTime / time;
		progress = Mathf.Clamp01(progress);

		iTween.PutOnPath(gameObject, iTweenPath.GetPath(path), iTween.easeInOutSine(0.0f, 1.0f, progress));

		if (progress >= 1.0f) {

			progress = 0.0f;
			return true;
		}

		return false;
	}
	
	IEnumerator HappyFlyToChickenSequenceCoroutine() {
		Bone root = animations.skeletonAnimation.skeleton.FindBone("root");
		Bone rootmoth = animations.skeletonAnimation.skeleton.FindBone("root_moth");

		
		// Before the pose reset, the mesh moves by 1.2 times the root_moth-to-root bone offset and
		// one unit lower on z.
		Vector3 scl = meshes["spine_1_04F_grandpa_mothdog"].transform.localScale;
		Vector3 pos = meshes["spine_1_04F_grandpa_mothdog"].transform.position;
		pos.x += (rootmoth.x - root.x) * 1.2f;
		pos.y += (rootmoth.y - root.y) * 1.2f;
		pos.z--;
		Vector3 toRoot = Vector3.zero;
		toRoot.x = rootmoth.x - root.x;
		toRoot.y = rootmoth.y - root.y;
		
		animations.SetStartPose();

		meshes["spine_1_04F_grandpa_mothdog"].transform.position = pos;

		animations.StartAnimation("fly_happy", true, 0);
		// Multiplies every path duration; at 1.0 the durations run as written.
		float timeMul = 1.0f;
		yield return new WaitForSeconds(2.0f);
		FlipX(1);
		
		Transform target = scene.globalHelpers["MothDogHappyFly1"].transform;
		do {
			yield return null;
		} while (!FlyTo("MothPath1", 0.75f * timeMul));

		// Grandpa's happy, surprised and angry sequence starts once the first path is done.
		scene.npcs["Grandpa"].GetComponent<npc_1_04F_Grandpa>().StartHappyAndAngry();
		
		yield return new WaitForSeconds(1.5f);
		FlipX(-1);
		
		target = scene.globalHelpers["MothDogHappyFly2"].transform;
		do {
			yield return null;
		} while (!FlyTo("MothPath2", 1.2f * timeMul));
		
		yield return new WaitForSeconds(1.0f);
		FlipX(1);
		
		target = scene.globalHelpers["MothDogHappyFly3"].transform;
		do {
			yield return null;
		} while (!FlyTo("MothPath3", 1.3f * timeMul));

		yield return new WaitForSeconds(1.0f);
		Globals.bulbBoy.moveSystem.FlipX(-1);
		
		target = scene.globalHelpers["MothDogHappyFlyChicken"].transform;
		do {
			yield return null;
		} while (!FlyTo("MothPath4", 1.5f * timeMul));
		yield return null;

		

		animations.StartAnimation("steal_chicken_begin", false, 0);
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
		
		animations.StartAnimation("steal_chicken_loop", true, 0);
		
		scene.items["Chicken"].GetComponent<item_1_04F_Chicken>().StartStealChickenSequenceCoroutine();
		
		FlipX(-1);
		
		target = scene.globalHelpers["MothDogHappyFlyEnd"].transform;

		// The closing camera move starts alongside this path, right after the chicken theft
		// begins.
		Globals.StartCoroutineWithCursorManagement(this, scene.GetComponent<scene_1_04F_Main>().CameraMoveEndSequenceCoroutine());
		do {
			yield return null;
		} while (!FlyTo("MothPath5", 2.0f * timeMul));

		Globals.bulbBoy.animations.StartAnimation("laugh_big_start", true, 0);
		float time = animations.DurationToAnimationEnd(0);
		yield return new WaitForSeconds(time);
		Globals.bulbBoy.animations.StartAnimation("laugh_big_loop", true, 0);
		Globals.bulbBoy.animations.StartAnimation("laugh_big_movement_only", true, 1);

		// The wait is 3 s minus the time left on this item's own track 0 animation.
		yield return new WaitForSeconds(3.0f - animations.DurationToAnimationEnd(0));
		
		target = scene.globalHelpers["MothDogHappyFlyEnd2"].transform;
		do {
			yield return null;
		} while (!FlyTo("MothPath6", 11.0f * timeMul));

		yield return null;
	}
	#endregion

	#region Base Methods
	public override void AwakeItem() {
		meshTransform = meshes["spine_1_04F_grandpa_mothdog"].transform;
	}
	
	public override void RegisterItem() {
		StartIdle();
		// The "remove_mothdog" event on this item's animations starts the chicken flight.
		animations.AddEventCallback("remove_mothdog", StartHappyFlyToChicken);
		onLogic += OnLogic;
	}
	#endregion
}
