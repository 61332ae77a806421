/*
 * Runs the sausage sequence when the item is clicked. It hides and disables the ear in the
 * "Subroom_A_Inside" scene, plays the take animation in this ear scene, and switches to the inside
 * scene. Bulb boy then eats, and the sequence alternates vomiting and rolling periods until
 * CanCancelVomitting reports the pill was vomited, bulb boy died or the acid lake is Empty.
 * RegisterItem must run before a click, since the sequence uses the inside-scene references it
 * caches. The cursor stays hidden during each scripted animation and is shown again one frame
 * after it ends.
 */
using UnityEngine;
using System.Collections;

public class item_5_05B_E_Sausage : AItem
{
	private scene_5_05B_A_Inside	inside;
	private item_5_05B_A_AcidLake	acidLake;
	private item_5_05B_A_Ear		ear;
	private item_5_05B_A_Pill		pill;
	private mono_5_05B_A_Vomits		vomits;

	/// <summary>
	/// Public flag, set true before the sausage is taken and cleared only after the vomit/roll loop
	/// exits.
	/// </summary>
	public bool						sausageVommitingInProgress = false;
	
	private void OnClick()
	{
		StartCoroutine (SausageSequenceCoroutine ());
	}

	private IEnumerator SausageSequenceCoroutine()
	{
		// Main scene disable ear mesh
		SubGameScene mainScene = GameSceneManager.GetSceneWithName("Subroom_A_Inside");
		AItem mainSceneEar = mainScene.items["Ear"].GetComponent<AItem>();
		mainSceneEar.GetComponent<item_5_05B_A_Ear>().meshes ["ucho_kielbaska"].SetActive (false);
		mainSceneEar.GetComponent<item_5_05B_A_Ear>().Disable();

		// Blokada poddania sie przed aktem wymiotowania ;)
		sausageVommitingInProgress = true;
		CursorManager.showCursor = false;

		// Wyjecie kielbaski
		this.scene.GetComponent< scene_5_05B_E_Ear > ().bulbBoyAnimations.StartAnimation ("sausage_take", false, 0, true);
		// The wait ends 0.5 s before the take animation ends, so the scene switch begins while it
		// is still finishing; if less than 0.5 s remains, the wait ends at once.
		yield return new WaitForSeconds (this.scene.GetComponent<scene_5_05B_E_Ear> ().bulbBoyAnimations.DurationToAnimationEnd() - 0.5f);

		// Set before StartScene, so the value is already in place when the inside scene starts.
		inside.fromEar = true;
		GameSceneManager.StartScene (inside);
		
		// Zjadanie
		Globals.bulbBoy.transform.localRotation = Quaternion.identity;
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("eat_loop", true);
		// The eating loop plays for 3 s before the sausage hint is forgotten.
		yield return new WaitForSeconds(3);
		Globals.bulbBoy.dreamHints.ForgetDream2("image_5_05B_hint05_sausage");
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;

		// Wymioty
		while (true)
		{
			// The loop advances only while no dream hint is showing. Each pass runs a 6 s vomit
			// period, checks for cancel, then runs a roll period of at least 2 s, and checks
			// again.
			if (Globals.bulbBoy.dreamHints.IsDreaming() == false)
			{
				yield return StartCoroutine(VomitingPeriodSequenceCoroutine(6));
				if (CanCancelVomitting())
					break;

				yield return StartCoroutine(RollingPeriodSequenceCoroutine(2));
				if (CanCancelVomitting())
					break;
			}

			// Yields one frame per pass so that waiting out a dream does not spin inside a single
			// frame.
			yield return null;
		}
		sausageVommitingInProgress = false;
	}

	/// <summary>
	/// Ends vomiting with the reversed animation and turns off the acid collider. It then switches
	/// bulb boy to Roll movement and re-enables the acid lake and ear. The period lasts at least
	/// `time` seconds and keeps going while acidLake.InAcid() is true; with time 2, still being in
	/// acid at 2.5 s extends the roll until it leaves.
	/// </summary>
	private IEnumerator RollingPeriodSequenceCoroutine(float time)
	{
		CursorManager.showCursor = false;
		// Each CanCancelVomitting call also does its own cleanup when it returns true, so
		// returning here needs nothing more.
		if (CanCancelVomitting())
			yield break;

		// Zakonczenie wymiotowania
		Globals.bulbBoy.animations.StartAnimation("vomit_reverse", false);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		inside.rollingVomitAcidCollider.enabled = false;
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;

		// Start rollingu
		if (CanCancelVomitting())
			yield break;
		Globals.bulbBoy.moveSystem.ResetMovingMode(true);
		acidLake.Enable();
		ear.Enable();
		Globals.bulbBoy.StopMove(true);
		Globals.bulbBoy.moveTypeEnum = ABulbBoy.MoveTypeEnum.Roll;
		Globals.bulbBoy.moveSystem.StartMoveObserver(Globals.bulbBoy.gameObject);
		Globals.bulbBoy.moveSystem.ChangeMovingMode();
		// Lets the body rotate while rolling; the vomiting period locks rotation again.
		Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = false;
		// Keeps 10% of the horizontal speed and leaves vertical speed unchanged, e.g. (5, -2)
		// becomes (0.5, -2).
		Globals.bulbBoy.GetComponent<Rigidbody2D> ().velocity = new Vector2 (Globals.bulbBoy.GetComponent<Rigidbody2D> ().velocity.x * 0.1f, Globals.bulbBoy.GetComponent<Rigidbody2D> ().velocity.y);
		float wait = time;
		do
		{
			wait -= Time.deltaTime;
			yield return null;
			if (CanCancelVomitting())
				yield break;
		}
		while(wait > 0 || acidLake.InAcid());
	}

	/// <summary>
	/// Turns on the acid collider, stops rolling and locks rotation, then plays vomit_start. After
	/// that it switches to Vomit movement, keeps the facing direction, and feeds the move system's
	/// hit point to the vomit effect each frame for `time` seconds.
	/// </summary>
	private IEnumerator VomitingPeriodSequenceCoroutine(float time)
	{
		inside.rollingVomitAcidCollider.enabled = true;
		CursorManager.showCursor = false;
		// Waits one frame after enabling the collider before the first cancel check.
		yield return null;

		if (CanCancelVomitting())
			yield break;

		// Stop rolling
		acidLake.Disable();
		ear.Disable();
		Globals.bulbBoy.StopMove(true);
		Globals.bulbBoy.transform.localRotation = Quaternion.identity;
		(Globals.bulbBoy.moveSystem as MoveRollComponent).moveRotation = 0.0f;
		Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = true;

		// Zaczynaj wymiotowac w spokoju
		Globals.bulbBoy.animations.StartAnimation("vomit_start", false);
		if (CanCancelVomitting())
			yield break;
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		yield return new WaitForEndOfFrame();
		CursorManager.showCursor = true;

		// Zacznij wymiotowac jak to endorfina przystalo
		if (CanCancelVomitting())
			yield break;
		// The direction is read before StartMoveObserver and written back after it, so the
		// previous facing is restored in vomit mode.
		int directionFromPrevoiusMoveSystem = Globals.bulbBoy.moveSystem.direction;
		Globals.bulbBoy.moveTypeEnum = ABulbBoy.MoveTypeEnum.Vomit;
		Globals.bulbBoy.moveSystem.StartMoveObserver(Globals.bulbBoy.gameObject);
		Globals.bulbBoy.moveSystem.direction = directionFromPrevoiusMoveSystem;
		Globals.bulbBoy.animations.StartAnimation("vomit_loop", true);
		Globals.bulbBoy.moveSystem.ChangeMovingMode("vomit_loop", "vomit_loop");
		(Globals.bulbBoy.moveSystem as MoveVomitComponent).hitPoint = Vector3.zero;
		vomits.StartVomiting();

		float wait = time;
		do
		{
			wait -= Time.deltaTime;
			vomits.UpdateVomiting((Globals.bulbBoy.moveSystem as MoveVomitComponent).hitPoint);
			yield return null;
			// Uses break rather than yield break, so StopVomiting and the rotation unlock after
			// the loop still run when cancelled or dreaming.
			if(CanCancelVomitting())
				break ;
			if(Globals.bulbBoy.dreamHints.IsDreaming())
				break ;
		}
		while(wait > 0);

		vomits.StopVomiting();
		Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = false;
	}

	/// <summary>
	/// This check is not pure. It tests, in order, whether the pill was vomited, bulb boy is dead,
	/// or the acid lake is Empty. Each true branch stops the vomit effect; the pill and empty-lake
	/// branches also reset the pose, and the pill branch restores the moving mode.
	/// </summary>
	private bool CanCancelVomitting()
	{
		if(pill.vomitted)
		{
			Globals.bulbBoy.animations.SetStartPose();
			Globals.bulbBoy.moveSystem.ChangeMovingMode ();
			vomits.StopVomiting();
			return true;
		}

		if(Globals.bulbBoy.dead)
		{
			vomits.StopVomiting();
			return true;
		}

		if((item_5_05B_A_AcidLake.State)acidLake.GetState() == item_5_05B_A_AcidLake.State.Empty)
		{
			Globals.bulbBoy.animations.SetStartPose();
			vomits.StopVomiting();
			return true;
		}

		return false;
	}

	/// <summary>
	/// The ear scene's Start registers this method as the bulb boy animation's "sausage_remove"
	/// event callback.
	/// </summary>
	public void SausageRemoveEvent()
	{
		Hide ();
		this.scene.GetComponent<scene_5_05B_E_Ear>().earAnimations.StartAnimation ("tongue_inside", true);
	}

	public void OnLogic()
	{
	}

	public override void	AwakeItem()
	{
	}
	
	public override void	RegisterItem()
	{
		// Resolves the inside scene's items by their names and finds the vomit effect under the
		// "Mono/Vomits" children.
		inside = GameSceneManager.GetSceneWithName("Subroom_A_Inside").GetComponent<scene_5_05B_A_Inside>();
		acidLake = inside.items ["AcidLake"].GetComponent<item_5_05B_A_AcidLake>();
		ear = inside.items ["Ear"].GetComponent<item_5_05B_A_Ear>();
		pill = inside.items["Pill"].GetComponent<item_5_05B_A_Pill>();
		vomits = inside.transform.FindChild ("Mono").FindChild ("Vomits").GetComponent<mono_5_05B_A_Vomits> ();

		onLogic += OnLogic;
		onClick += OnClick;
	}
}
