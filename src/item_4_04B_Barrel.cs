/*
 * Drives the main-scene barrel as it falls from the net, either onto the trampoline and later to
 * the ground, or straight to the ground once the trampoline is damaged. State enter methods set
 * the PolyNav obstacles and colliders, and the fall sequences run on animation tracks 1 (net) and
 * 2 (trampoline) with camera pans and the cursor hidden. Animation event callbacks chain the
 * steps: net_barrel_fall picks the landing by trampolineDamaged, and trampoline_barrel_fall drops
 * a barrel resting on the trampoline. The serialized flags onTrampoline, onGround and
 * trampolineDamaged record progress, and OnDeserialized replays the matching animations to rebuild
 * the scene.
 */
using UnityEngine;
using System.Collections;

public class item_4_04B_Barrel : AItem
{
    public enum State
    {
        HangOnTheNet,
        OnTheTrampoline,
        Fall1,
        Fall2,
        BarrelOnTheGround
    }

    [SerializeThis]
    public bool trampolineDamaged = false;
    [SerializeThis]
    bool onTrampoline = false;
    [SerializeThis]
    bool onGround = false;

    item_4_04B_Ground ground;

    PolyNavObstacle barrelInWebObstacle1;
    PolyNavObstacle barrelInWebObstacle2;
    PolyNavObstacle barrelOnGroundObstacle;

    /// <summary>
    /// Set only by OnDeserialized before the ground restore, so BarrelOnTheGround_Enter skips the
    /// landing sound once and then clears it.
    /// </summary>
    bool isDesarializing = false;

    public override void AwakeItem()
    {
        Initialize<State>();

        // The two web obstacles block walking while the barrel hangs; the ground obstacle replaces
        // them once it lands.
        barrelOnGroundObstacle = GameObject.Find("BarrelOnGroundObstacle").GetComponent<PolyNavObstacle>();
        barrelInWebObstacle1 = GameObject.Find("BarrelObstacle1").GetComponent<PolyNavObstacle>();
        barrelInWebObstacle2 = GameObject.Find("BarrelObstacle2").GetComponent<PolyNavObstacle>();
    }

    public override void RegisterItem()
    {
        animations.AddEventCallback("trampoline_barrel_fall", TrampolineBarrelFallEvent);

        onTarget += OnTarget;

        ground = scene.items["Ground"].GetComponent<item_4_04B_Ground>();

        ChangeState(State.HangOnTheNet);
    }

    void OnTarget()
    {
        // Only the hanging and landed states react to targeting; OnTheTrampoline and the Fall
        // states ignore it.
        if ((State)GetState() == State.HangOnTheNet)
        {
            Globals.StartCoroutineWithCursorManagement(this, TargetInTheWebSequenceCoroutine());
        }
		
		if((State)GetState() == State.BarrelOnTheGround)
		{    
			Globals.StartCoroutineWithCursorManagement(this, TargetOnTheGroundSequenceCoroutine());
		}
    }	

	/// <summary>
	/// Public because both close-up barrel use sequences start it when used from the main scene; it
	/// plays the look animation on hero track 1 and then opens Subroom_A_Barrel.
	/// </summary>
	public IEnumerator TargetOnTheGroundSequenceCoroutine()
	{
        Globals.bulbBoy.animations.StartAnimation("barrel_look", false, 1);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(1));

        GameSceneManager.StartSceneWithName("Subroom_A_Barrel", string.Empty);
	}

    IEnumerator TargetInTheWebSequenceCoroutine()
    {
        // BarrelHittedEvent fires at the barrel_touch event mark, so the net reacts while the
        // hero's animation is still running.
        Globals.bulbBoy.animations.AddEventCallback("barrel_touch", BarrelHittedEvent);
        Globals.bulbBoy.animations.StartAnimation("barrel_touch", false, 1);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(1));
    }

    public void BarrelHittedEvent()
	{
        StartCoroutine(BarrelHittedSequenceCoroutine());
    }

	IEnumerator BarrelHittedSequenceCoroutine()
    {
		animations.StartAnimation("net_hit", false, 1);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
		// The state is rechecked after the hit so net_idle is not restarted once the barrel has
		// left the net.
		if ((State)GetState() == State.HangOnTheNet)
		{
			animations.StartAnimation("net_idle", true, 1);
		}
    }

	/// <summary>
	/// Marking the trampoline damaged makes a later net fall land on the ground instead of the
	/// trampoline.
	/// </summary>
	public void TrampolineHittedEvent(int track = 2)
	{
		StartCoroutine(TrampolineHittedSequenceCoroutine(track));
	}

    IEnumerator TrampolineHittedSequenceCoroutine(int track)
    {
        trampolineDamaged = true;

        animations.StartAnimation("trampoline_vomit", false, track);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(track));
    }

	IEnumerator HangOnTheNet_Enter()
	{
	    barrelOnGroundObstacle.enabled = false;

	    barrelInWebObstacle1.enabled = true;
	    barrelInWebObstacle2.enabled = true;

		transform.FindChild("Collider").GetComponent<CapsuleCollider>().enabled = true;
        transform.FindChild("Collider").GetComponent<SphereCollider>().enabled = false;

        // After a one second delay, track 0 is cleared and the net and trampoline idles loop on
        // tracks 1 and 2.
        yield return new WaitForSeconds(1f);

        animations.StartAnimation("net_idle", true, 0);
		
		animations.StopAnimations(0);
		animations.StartAnimation("net_idle", true, 1);
		animations.StartAnimation("trampoline_idle", true, 2);
	}

    IEnumerator Fall1_Enter()
    {
        CursorManager.showCursor = false;

        animations.AddEventCallback("net_barrel_fall", NetBarrelFallEvent);
		animations.StartAnimation("net_vomit", false, 1);

        // The camera pan to the trampoline starts 1.5 seconds into net_vomit, while the fall is
        // still playing.
        yield return new WaitForSeconds(1.5f);

        scene.MoveCamera((helpers["BarrelTrampolineHelper"].transform.position), 1.5f, iTween.EaseType.easeOutSine);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));

        yield return new WaitForSeconds(1.5f);

        scene.ReturnMoveCamera(1f, iTween.EaseType.easeOutSine);

        yield return new WaitForSeconds(1f);

        Globals.bulbBoy.dreamHints.ForgetDream("image_4_04B_hint02_barrel_vomit");

        ChangeState(State.OnTheTrampoline);

        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;

        // onTrampoline is set only after the cursor returns, and it is the flag OnDeserialized
        // uses to rebuild this state.
        onTrampoline = true;
    }

    IEnumerator Fall2_Enter()
    {
        CursorManager.showCursor = false;

        animations.AddEventCallback("net_barrel_fall", NetBarrelFallEvent);
		animations.StartAnimation("net_vomit", false, 1);
 
        yield return new WaitForSeconds(1.5f);

        scene.MoveCamera((helpers["BarrelGroundHelper"].transform.position), 2f, iTween.EaseType.easeOutSine);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));

        yield return new WaitForSeconds(1f);

        Globals.bulbBoy.dreamHints.ForgetDream("image_4_04B_hint03_trampoline_vomit");

        // Unlike Fall1, the state changes before the camera returns, so BarrelOnTheGround_Enter
        // plays the landing sound and saves while the camera is still at the ground.
        ChangeState(State.BarrelOnTheGround);

        yield return new WaitForSeconds(1f);

        scene.ReturnMoveCamera(1f, iTween.EaseType.easeOutSine);

        yield return new WaitForSeconds(1f);

        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
    }

    void TrampolineBarrelFallEvent()
    {
        if ((State)GetState() == State.OnTheTrampoline)
        {
            Globals.StartCoroutineWithCursorManagement(this, Fall3SecondPartSequenceCoroutine());
        }
    }

    IEnumerator Fall3SecondPartSequenceCoroutine()
    {
        CursorManager.showCursor = false;

        animations.AddEventCallback("net_barrel_fall", NetBarrelFallEvent);
        animations.StartAnimation("barrel_trampoline_fall", false, 2);

        scene.MoveCamera((helpers["BarrelGroundHelper"].transform.position), 1.5f, iTween.EaseType.easeOutSine);

        // The state changes half a second before barrel_trampoline_fall ends; for example, with 3
        // seconds left on track 2 the wait is 2.5 seconds.
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(2) - 0.5f);

        Globals.bulbBoy.dreamHints.ForgetDream("image_4_04B_hint03_trampoline_vomit");

        ChangeState(State.BarrelOnTheGround);

        yield return new WaitForSeconds(2f);

        scene.ReturnMoveCamera(1f, iTween.EaseType.easeOutSine);

        yield return new WaitForSeconds(1f);

        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
    }

    void NetBarrelFallEvent()
    {
        // Chooses the landing from trampolineDamaged alone; the ground landing's state change
        // comes from Fall2_Enter on its own timer, not from these sequences.
        if (trampolineDamaged)
        {
            Globals.StartCoroutineWithCursorManagement(this, NetBarrelFallOnGroundSequenceCoroutine());
        }
        else
        {
            Globals.StartCoroutineWithCursorManagement(this, NetBarrelFallOnTrampolineSequenceCoroutine());
        }
    }

    IEnumerator NetBarrelFallOnTrampolineSequenceCoroutine()
    {
		animations.StartAnimation("barrel_net_fall", false, 1);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
		
		animations.StartAnimation("trampoline_barrel", false, 2);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(2));

        // The web obstacles and barrel capsule go off once the barrel rests on the trampoline; the
        // sphere collider stays off until BarrelOnTheGround.
        barrelInWebObstacle1.enabled = false;
        barrelInWebObstacle2.enabled = false;

        transform.FindChild("Collider").GetComponent<CapsuleCollider>().enabled = false;
    }

    IEnumerator NetBarrelFallOnGroundSequenceCoroutine()
    {
		animations.StartAnimation("barrel_net_fall", false, 1);
		
		yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
		
		animations.StartAnimation("barrel_trampoline_fall", false, 2);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(2));
    }

    void BarrelOnTheGround_Enter()
    {
        // Restoration enters this state through RestoreOnGroundCoroutine, so the flag keeps a load
        // from replaying the impact sound.
        if (isDesarializing)
        {
            isDesarializing = false;
        }
        else
        {
            Globals.soundSystem.PlayManual("Barrel_hit_ground", helpers["BarrelGroundHelper"]);
        }


        barrelOnGroundObstacle.enabled = true;

        barrelInWebObstacle1.enabled = false;
        barrelInWebObstacle2.enabled = false;

        transform.FindChild("Collider").GetComponent<CapsuleCollider>().enabled = false;
        transform.FindChild("Collider").GetComponent<SphereCollider>().enabled = true;

        onTrampoline = false;
        onGround = true;

        // This also runs when a load restores the ground state, so the game is saved again then.
        Globals.SaveGame("BarrelOnGround");
    }

    public override GameObject GetStandHelper()
    {
        if ((State)GetState() == State.BarrelOnTheGround)
        {
            // While the Ground item is OnTheGlass with nothing postponed, the walk is handed to
            // Ground as a postponed walk to GroundStandHelper, and null is returned instead of a
            // stand point.
            if (ground.postponeItem == null && ((item_4_04B_Ground.State)ground.GetState() == item_4_04B_Ground.State.OnTheGlass))
            {
                ground.PostponeWalkFromGlassToGroundItem(this,  helpers["GroundStandHelper"].transform.position);
                return null;
            }

            return helpers["GroundStandHelper"];
        }

        return helpers["StandHelper"];
    }

    #region Restorations

    IEnumerator RestoreOnTrampolineCoroutine()
    {
        // Each restore is wrapped in SpeedUpAnimation and SlowDownAnimation and ends in the same
        // state as the live fall, without camera moves, cursor changes or hints.
        SpeedUpAnimation();

		animations.StartAnimation("barrel_net_fall", false, 1);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));

		animations.StartAnimation("trampoline_barrel", false, 2);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(2));

        SlowDownAnimation();

        ChangeState(State.OnTheTrampoline);

        yield return null;
    }

    IEnumerator RestoreOnGroundCoroutine()
    {
        SpeedUpAnimation();

		// Track 6 replays the trampoline damage pose before the barrel's fall from the trampoline
		// on track 2.
		animations.StartAnimation("trampoline_vomit", false, 6);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(6));

		animations.StartAnimation("barrel_trampoline_fall", false, 2);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(2));

        SlowDownAnimation();

        ChangeState(State.BarrelOnTheGround);

        yield return null;
    }

    IEnumerator RestoreBrokenTrampolineCoroutine()
    {
        // Only the damaged-trampoline pose is rebuilt; unlike the other two restores, no state
        // change follows.
        SpeedUpAnimation();
	
		animations.StartAnimation("trampoline_vomit", false, 6);

        yield return new WaitForSeconds(animations.DurationToAnimationEnd(6));

        SlowDownAnimation();

        yield return null;
    }

    void OnDeserialized()
    {
        // Checked in this order: landing clears onTrampoline, and the ground restore already
        // replays trampoline_vomit, so trampolineDamaged on its own matters only while the barrel
        // still hangs.
        if (onTrampoline)
        {
            StartCoroutine(RestoreOnTrampolineCoroutine());
        }
        else if (onGround)
        {
            isDesarializing = true;
            StartCoroutine(RestoreOnGroundCoroutine());
        }
        else if (trampolineDamaged)
        {
            StartCoroutine(RestoreBrokenTrampolineCoroutine());
        }
    }

    #endregion
}
