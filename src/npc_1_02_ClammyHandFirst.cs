/*
 * Drives the first clammy hand ambush as a two-state item. While Hidden, OnLogic waits for bulbBoy
 * to pass left of the reach helper and then switches to ThrowFirst, which shows the hand and plays
 * its reach. Animation events then start two cursor-managed coroutines: catching hides bulbBoy,
 * holds and throws him, then sends the second hand to Hidden; releasing flies bulbBoy from the
 * throw helper to the right door along an arc, with a ground shadow and scale changes. If a hand
 * to spawn is set, it is hidden and disabled at registration, and this item disables itself once
 * the release finishes.
 */
using System.Collections;
using UnityEngine;

public class npc_1_02_ClammyHandFirst : AItem
{
    item_1_02_BulbBoyShadow_A bulbBoyShadow;
    float defaultY;

    /// <summary>
    /// bulbBoy's y when the throw starts, used as the shadow's starting height.
    /// </summary>
    float bulbBoyStartShadowY;

    public GameObject clammyHandToSpawn;

    /// <summary>
    /// Overwritten with bulbBoy's current y scale at each release.
    /// </summary>
    float startFlyScale = 1f;
    public float maximumPointFlyScale = 1.5f;
    public float endFlyScale = 1.34f;

    public enum State
    {
        Hidden,
        ThrowFirst,
    };

    void Hidden_Enter()
    {
        Hide();
    }

    System.Collections.IEnumerator ThrowFirst_Enter()
    {
        // The cursor stays hidden through the reach animation and one more frame after it ends.
        CursorManager.showCursor = false;
        Show();
        Globals.bulbBoy.StopMove();
        Globals.bulbBoy.animations.StartAnimation("fear", false, 0, true);
        meshes["spine_1_02_floor"].GetComponent<AnimationsFramework>().StartAnimation("comes", false, 0, true);
        meshes["spine_1_02_floor_front"].GetComponent<AnimationsFramework>().StartAnimation("comes", false, 0, true);
        yield return new WaitForSeconds(0.3f);
        animations.StartAnimation("reach", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd((int)AnimationsFramework.AnimationLayer.Base));
        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
    }

    private float getDistanceTo(Vector2 target)
    {
        // Measures from this hand's position, not from bulbBoy's.
        Vector2 pos = new Vector2(transform.position.x, transform.position.y);
        return Vector2.Distance(pos, target);
    }

    float flyProgress = 0f;
    float progress = 0f;
    Vector3 startPosition;
    Vector3 position;
    float offsetY;
    private bool FlyTo(Vector3 target, float time, Transform movingTransform)
    {
        // Zero progress marks the start of a flight, so the start point is captured on the first
        // call; the reset to zero at the end lets the next flight capture a fresh one.
        if (flyProgress == 0f)
        {
            startPosition = movingTransform.position;
            position = movingTransform.position;
        }
        Globals.IncrementProgress(ref flyProgress, time);

        position.x = startPosition.x + (target.x - startPosition.x) * flyProgress;
        // The sine term lifts the straight path into an arc 1 unit high at its midpoint: at
        // progress 0.5 y is halfway between the start and target heights plus 1.
        position.y = startPosition.y + (target.y - startPosition.y) * flyProgress + 1f*Mathf.Sin(flyProgress*Mathf.PI);
        
        movingTransform.position = position;

        if (bulbBoyShadow != null)
        {
            // The shadow follows bulbBoy's x and moves in a straight line from his starting height
            // to the right door's height at z -5, without the arc.
            bulbBoyShadow.SetNewPosition(new Vector3(position.x,
                bulbBoyStartShadowY + (RightDoorPosition.y - bulbBoyStartShadowY) * flyProgress, -5));
        }

        // Scale runs linearly from startFlyScale to the peak at progress 0.5, then down to
        // endFlyScale. With a start of 1 and the defaults, progress 0.25 gives 1.25 and progress
        // 0.75 gives 1.5 - 0.16 × 0.5 = 1.42.
        if (flyProgress <= 0.5)
        {
            float bulbBoyScaleDifference = maximumPointFlyScale - startFlyScale;
            bulbBoyScaleDifference *= flyProgress * 2.0f;
            SetBulbBoyScale(startFlyScale + bulbBoyScaleDifference);
        }
        else if (flyProgress > 0.5)
        {
            float bulbBoyScaleDifference = endFlyScale - maximumPointFlyScale;
            bulbBoyScaleDifference *= (flyProgress - 0.5f) * 2.0f;
            SetBulbBoyScale(maximumPointFlyScale + bulbBoyScaleDifference);
        }
        
        if (flyProgress >= 1f)
        {
            flyProgress = 0f;
            //end of flying
            if (bulbBoyShadow != null)
                bulbBoyShadow.Hide();
            return true;
        }
        return false;
    }

    public void SetBulbBoyScale(float scale)
    {
        // The negative x scale mirrors bulbBoy horizontally.
        Globals.bulbBoy.transform.localScale = new Vector3(-scale, scale, 1);
    }

    System.Collections.IEnumerator ReleaseBulbBoyCoroutine()
    {
        // The cast throws an InvalidCastException unless bulbBoy's move system is a
        // MoveWalkComponent.
        MoveWalkComponent walkComponent = (MoveWalkComponent)Globals.bulbBoy.moveSystem;

        bulbBoyStartShadowY = Globals.bulbBoy.transform.position.y;
        bulbBoyShadow.Show();
        startFlyScale = Globals.bulbBoy.transform.localScale.y;
        SetBulbBoyScale(startFlyScale);

        // Stops the walk component from setting bulbBoy's scale while FlyTo controls it; it is
        // turned back on once he lands.
        walkComponent.updatingScale = false;

        Transform bulbBoyThrowHelper = helpers["BulbBoyThrowHelper"].transform;
        Globals.bulbBoy.transform.position = bulbBoyThrowHelper.position;
        walkComponent.FlipX(-1);

        Globals.bulbBoy.transform.rotation = Quaternion.identity;

        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.Show();
        Globals.bulbBoy.animations.StartAnimation("fly", true, 0, true);

        // Cleared so that FlyTo captures bulbBoy's position at the throw helper as the start of
        // the flight.
        flyProgress = 0f;
        float bulbBoyFlydistance = getDistanceTo(RightDoorPosition);
        // The time passed to FlyTo grows with distance: a hand 20 units from the right door gives
        // 20 × 0.05 = 1.
        float time = bulbBoyFlydistance * 0.05f;
		     
        // itemZ stays off for the whole flight and the hit animation, and is turned back on before
        // bulbBoy stands up.
        Globals.bulbBoy.GetComponent<itemZ>().enabled = false;
        do
        {
            yield return null;
        } while (!FlyTo(RightDoorPosition, time, Globals.bulbBoy.transform));

        walkComponent.updatingScale = true;

        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.animations.StartAnimation("fly_hit", false, 0, true);
        scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.05f, 0.6f);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd((int)AnimationsFramework.AnimationLayer.Base));

        Globals.bulbBoy.GetComponent<itemZ>().enabled = true;
        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.animations.StartAnimation("fly_stand", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd((int)AnimationsFramework.AnimationLayer.Base));

        Globals.bulbBoy.moveSystem.ResetMovingMode();
        Globals.bulbBoy.animations.SetStartPose();
		
		// The item disables itself only when a hand to spawn is assigned.
		if (clammyHandToSpawn)
		{
        	Disable();
		}
    }

    System.Collections.IEnumerator CatchBulbBoyCoroutine()
    {
        // bulbBoy is hidden while the hand's animation shows him being held; he is shown again in
        // the release coroutine.
        Globals.bulbBoy.Hide();
        animations.StartAnimation("hold_bulbboy_loop", true, 0, true);
        yield return new WaitForSeconds(2f);
        animations.StartAnimation("throw_bulbboy", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd((int)AnimationsFramework.AnimationLayer.Base));
        animations.StartAnimation("hides", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd((int)AnimationsFramework.AnimationLayer.Base));

        scene.npcs["ClammyHand2"].GetComponent<npc_1_02_ClammyHand_A>().ChangeState(npc_1_02_ClammyHand_A.State.Hidden);
        
    }

    public void ReleaseBulbBoy()
    {
        Globals.StartCoroutineWithCursorManagement(this, ReleaseBulbBoyCoroutine());
    }

    public void CatchBulbBoy()
    {
        Globals.StartCoroutineWithCursorManagement(this, CatchBulbBoyCoroutine());
    }

    public Vector2 LeftDoorPosition
    {
        // Returns the helper's XY position, or the origin when the scene has no LeftDoorHelper.
        get
        {
            if (scene.globalHelpers.ContainsKey("LeftDoorHelper"))
            {
                Vector2 bulbBoyPosition = Globals.bulbBoy.transform.position;
                Vector2 helperPosition = scene.globalHelpers["LeftDoorHelper"].transform.position;
                return new Vector2(helperPosition.x, helperPosition.y);
            }
            else
            {
                return Vector2.zero;
            }
        }
    }

    public Vector2 RightDoorPosition
    {
        // When RightDoorHelper is missing this returns the origin, and the release flight then
        // heads there.
        get
        {
            if (scene.globalHelpers.ContainsKey("RightDoorHelper"))
            {
                Vector2 bulbBoyPosition = Globals.bulbBoy.transform.position;
                Vector2 helperPosition = scene.globalHelpers["RightDoorHelper"].transform.position;
                return new Vector2(helperPosition.x, helperPosition.y);
            }
            else
            {
                return Vector2.zero;
            }
        }
    }

    void OnLogic()
    {
        switch ((State)GetState())
        {
            case State.Hidden:
                if (Globals.bulbBoy.transform.position.x < helpers["ReachPointHelper"].transform.position.x)
                {
                    ChangeState(State.ThrowFirst);
                }
                break;
        }
    }

    /// <summary>
    /// Sets up this item's states from the State enum before registration calls ChangeState.
    /// </summary>
    public override void AwakeItem()
    {
        Initialize<State>();
    }

    public override void RegisterItem()
    {
        // The reach animation's events drive the rest of the sequence, so these callbacks must be
        // in place before the hand animates.
        animations.AddEventCallback("release_bulbboy", ReleaseBulbBoy);
        animations.AddEventCallback("catch_bulbboy", CatchBulbBoy);

        bulbBoyShadow = scene.items["BulbBoyShadow"].GetComponent<item_1_02_BulbBoyShadow_A>();

		if (clammyHandToSpawn)
		{
        	// The hand to spawn starts hidden and disabled.
        	clammyHandToSpawn.GetComponent<npc_1_02_ClammyHand_A>().HideAndDisable();
		}

        onLogic += OnLogic;

        ChangeState(State.Hidden);
    }
}
