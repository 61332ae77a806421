/*
 * Moves a rolling character by spinning its Rigidbody2D instead of setting its position. The
 * analog stick and RollSequenceCoroutine both write moveRotation in degrees per second, and
 * UpdateMove applies it once and clears it. It must therefore be set again before each UpdateMove
 * for the spin to continue. StartMove starts the coroutine only when count is zero; later calls
 * just change the target the running one steers to. The coroutine ends on arrival, on a close
 * collider, after being stuck, or when moving is cleared.
 */
using UnityEngine;
using System.Collections;
using System;

public class MoveRollComponent : AMoveComponent
{
    /// <summary>
    /// At full stick this gives a spin of ∓162.5 degrees per second, and the coroutine uses ±162.5
    /// too.
    /// </summary>
    public float rollSpeed = 325f;
    /// <summary>
    /// Overwritten in StartMoveObserver with the body's current gravity scale.
    /// </summary>
    public float gravityOrginal = 0.5f;
    GameObject gameObject;
    Transform transform;
    Rigidbody2D rigidbody2D;
    bool analogMovedOld = false;
    AItem nearestItemAnalog;
    AItem nearestItemAnalogActual;
    /// <summary>
    /// Number of running RollSequenceCoroutine instances; StartMove launches one only at 0, and the
    /// loop exits if it exceeds 1.
    /// </summary>
    int count = 0;
    Vector2 analogStickOld = Vector2.zero;
    Vector3 startPosition = Vector3.zero;
    AnimationsFramework animationsRoll;
    float time = 0f;

    void Start()
    {
    }

    public float moveRotation = 0f;

    public override void StartMoveObserver(GameObject go)
    {
        this.bulbBoy = go.GetComponent<BulbBoy>();
        this.gameObject = go;
        this.transform = gameObject.transform;
        this.rigidbody2D = go.GetComponent<Rigidbody2D>();
        this.gravityOrginal = rigidbody2D.gravityScale;

        // A dead body may rotate freely; a live one stays upright until a roll unlocks it.
        if (bulbBoy.dead == true)
        {
            rigidbody2D.fixedAngle = false;
        }
        else
        {
            rigidbody2D.fixedAngle = true;
        }

        this.SetMoveSound("Head_roll");
    }

    /// <summary>
    /// Left empty, so this mover never mirrors the character through FlipX.
    /// </summary>
    public override void FlipX(int s)
    {
    }
        
    public override void UpdateAnalog()
    {
        var value = false;
        // Negative factor: stick x = 1 gives -162.5, a clockwise spin.
        moveRotation = InputManager.analogStick.x * rollSpeed * -0.5f;

        if (InputManager.analogStick.x != 0f)
        {
            AMoveComponent.actualUsingBB = this.bulbBoy;
            value = true;
            moving = true;
            rigidbody2D.fixedAngle = false;

            // Only refreshed while the stick moves, so after release nearestItemAnalog keeps its
            // last value and a click still sends the character to it.
            nearestItemAnalog = GetNearestItem();

            if (nearestItemAnalog != null)
            {
                nearestItemAnalog.SetMeshColorMultiplier(0.5f);
            }

            if (nearestItemAnalogActual != nearestItemAnalog)
            {
                if (nearestItemAnalogActual != null)
                {
                    nearestItemAnalogActual.SetMeshColorMultiplier(1f);
                }
                nearestItemAnalogActual = nearestItemAnalog;
            }
        }
        else
        {
            moving = false;
            if (nearestItemAnalogActual != null)
            {
                nearestItemAnalogActual.SetMeshColorMultiplier(1f);
            }
            nearestItemAnalogActual = null;
        }

        if (nearestItemAnalog != null)
        {
            if (InputManager.clickDown)
            {
                if (AMoveComponent.actualUsingBB == bulbBoy)
                {
                    value = false;
                    nearestItemAnalog.GoToStandHelper();
                }
            }
        }
        this.analogMovedOld = value;
    }

    public override void EventDeath()
    {
        if (Globals.bulbBoy.gameOverCoroutineInProgress == false)
        {
            Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0.1f;
            Globals.bulbBoy.StartCoroutine(Globals.bulbBoy.StartGameOverSequenceCoroutine());
        }
    }

    public override AnimationsFramework GetActiveAnimation()
    {
        // Looked up once and cached: the head child's AnimationsFramework if found, otherwise the
        // character's own animations.
        if (this.animationsRoll == null)
        {
            var roll = Globals.bulbBoy.gameObject.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_head");
            if (roll != null)
            {
                this.animationsRoll = roll.gameObject.GetComponent<AnimationsFramework>();
            }
            if (this.animationsRoll == null)
            {
                this.animationsRoll = Globals.bulbBoy.animations;
            }
        }
		
        return animationsRoll;
    }

    public override void StartMove(Vector3 t, AItem i = null, bool animationEnabled = true, bool eventOnStartMove = true, System.Action<bool> arrivedCallback = null)
    {
        if (this.enabled == false)
        {
            return;
        }

        // The coroutine compares the target with this start x to know which side it must pass.
        this.startPosition = rigidbody2D.position;
        this.targetItem = i;
        this.targetPosition = t;
        this.pinnedItemForUse = (CursorManager.pinnedItem == null) ? null : CursorManager.pinnedItem.item;

        this.moving = true;

        // When a roll is already running, it picks up the new targetPosition on its next
        // iteration.
        if (count == 0)
        {
            moveCoroutine = gameObject.GetComponent<MonoBehaviour>().StartCoroutine(RollSequenceCoroutine());
        }
    }

    private IEnumerator RollSequenceCoroutine()
    {
        if (rigidbody2D == null)
        {
            yield break;
        }

        // Counted only after the null check, so an early exit leaves count unchanged.
        count++;
        time = 0f;
        bool stop = false;
        float timeBlockedPosition = 0f;
        float xOld = rigidbody2D.position.x;

        if (this.actMoveManualSound != null)
        {
            Globals.soundSystem.PlayManual(this.actMoveManualSound, bulbBoy.GetHeadHelper(), 1f, false);
        }

        moveRotation = 0f;
        rigidbody2D.fixedAngle = false;

        do
        {
            time += Time.deltaTime;

            // Restarts the roll sound whenever it has stopped and vertical speed is under 1.2.
            if (Mathf.Abs(gameObject.GetComponent<Rigidbody2D>().velocity.y) < 1.20f && Globals.soundSystem.IsPlayingManual(this.actMoveManualSound) == false)
            {
                Globals.soundSystem.PlayManual(this.actMoveManualSound, bulbBoy.GetHeadHelper(), 1f, false);
            }

            // Recomputed each step toward the current target: a target to the right gives -162.5,
            // otherwise +162.5.
            moveRotation = rollSpeed * 0.5f;
            if (targetPosition.x > rigidbody2D.position.x)
            {
                moveRotation *= -1;
            }
            float rollSign = Mathf.Sign(moveRotation);

            // Checks below run after the physics step, so they see the body's updated position.
            yield return new WaitForFixedUpdate();

            if (rigidbody2D == null)
            {
                count--;
                yield break;
            }

            bool reach = false;

            // Reached means the body has passed the target x on the side away from the start.
            // Start 0, target 5 and x 5.2 count; the 1.0 distance test then includes y, so a
            // target 3 units higher ends as invalid.
            if (targetPosition.x > startPosition.x && rigidbody2D.position.x > targetPosition.x ||
                targetPosition.x < startPosition.x && rigidbody2D.position.x < targetPosition.x)
            {
                reach = true;
            }

            if (reach == true)
            {
                if (Vector2.Distance(targetPosition, rigidbody2D.position) < 1.0f)
                {
                    OnDestinationReached();
                    stop = true;
                }
                else
                {
                    OnDestinationInvalid();
                    stop = true;
                }
            }

            // Short ray toward the target, since rollSign is negative when the target is to the
            // right; a hit closer than 1.0 ends the roll unless its name or layer is excluded.
            RaycastHit2D hit = Physics2D.Raycast(rigidbody2D.position, -Vector2.right * rollSign, 1.10f, 512);
            if (hit.collider != null && Vector2.Distance(hit.point, rigidbody2D.position) < 1.0f)
            {
                if (hit.collider.name != "GroundColliderForLarvae" && hit.collider.gameObject.layer != 9)
                {
                    OnDestinationInvalid();
                    stop = true;
                }
            }

            // Stuck test: steps moving less than 0.05 × deltaTime in x accumulate time, and more
            // than 0.3 s in a row ends the roll; any real movement resets it.
            if (Mathf.Abs(xOld - rigidbody2D.position.x) < 0.05f * Time.deltaTime)
            {
                timeBlockedPosition += Time.deltaTime;

                if (timeBlockedPosition > 0.3f)
                {
                    OnDestinationInvalid();
                    stop = true;
                }
            }
            else
            {
                timeBlockedPosition = 0f;
            }

            xOld = rigidbody2D.position.x;
        }
        while (stop == false && (moving == true && count <= 1));
        
        // Cleanup stops the spin and sound, clears the handle, releases the count and locks
        // rotation again.
        moveRotation = 0f;

        if (this.actMoveManualSound != null)
        {
            Globals.soundSystem.StopManual(this.actMoveManualSound, null);
        }

        moveCoroutine = null;
        count--;

        rigidbody2D.fixedAngle = true;
    }

    public override void UpdateScale(Transform t)
    {
        this.scale.x = this.localScale * this.direction;
        this.scale.y = this.localScale;
        this.scale.z = this.localScale;
        t.localScale = this.scale;
    }

    public override void UpdateMove(Transform t)
    {
        if (this.moveRotation != 0f && this.rigidbody2D != null)
        {
            // MoveRotation takes degrees: 162.5 at deltaTime 0.02 turns 3.25 degrees this call.
            this.rigidbody2D.MoveRotation(rigidbody2D.rotation + this.moveRotation * Time.deltaTime);
        }

        this.moveRotation = 0f;
        this.UpdateScale(t);
    }
}
