/*
 * Moves a flying character in one of two ways. With the analog stick it moves the transform
 * directly, steering each step around points outside the navigation polygon. On a clicked point or
 * item it hands the target to the agent for pathfinding. UpdateAnalog also dims the nearest item
 * and sends the character to it on a click, while UpdateMove runs each frame to flip, tilt and
 * scale. With flying502 set, the second stick drives Globals.mothdog instead of Globals.bulbBoy,
 * and startPoint and rotate carry the tilt between frames.
 */
using UnityEngine;
using System;
public class MoveFlyComponent : AMoveComponent
{
    /// <summary>
    /// Set at the end of each UpdateAnalog that does not return early: true only if that frame
    /// moved by stick and no click consumed it.
    /// </summary>
    bool analogMovedOld = false;
    AItem nearestItemAnalog;
    /// <summary>
    /// The item currently dimmed to 0.5, kept so its colour can be put back to 1 when another item
    /// becomes nearest or the stick is released.
    /// </summary>
    AItem nearestItemAnalogActual;
    public bool flying502 = false;
    bool movingOld = false;
    Vector2 analogStickOld = Vector2.zero;
    /// <summary>
    /// Position where the current move began; UpdateRotate compares it with the current x to pick
    /// the tilt direction.
    /// </summary>
    Vector3 startPoint = Vector3.zero;
    /// <summary>
    /// Only z is used, as a tilt angle in radians kept within ±0.3 by UpdateRotate.
    /// </summary>
    Vector3 rotate = Vector3.zero;

    public Vector3 windForce = Vector3.zero;

    public override void StartMoveObserver(GameObject go)
    {
        this.bulbBoy = go.GetComponent<BulbBoy>();

        currentMovingAnimationName = "fly_happy";
        defaultMovingAnimationName = "fly_happy";
        idleAnimationName = string.Empty;

        bulbBoy.animations.StartAnimation(currentMovingAnimationName, true, 0, true);
        this.SetMoveSound("fly_mothdog");
    }

    public override AnimationsFramework GetActiveAnimation()
    {
        return bulbBoy.animations;
    }


    public override void EventDeath()
    {
        // Acts at most once: if the game-over coroutine is already running, nothing happens.
        // Gravity scale is lowered to 0.1 before the sequence starts.
        if (bulbBoy.gameOverCoroutineInProgress == false)
        {
            bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0.1f;
            bulbBoy.StartCoroutine(bulbBoy.StartGameOverSequenceCoroutine());
        }
    }

    public override void UpdateAnalog()
    {
        var value = false;
        var analogStick = InputManager.analogStick;
        // In flying502 mode both the stick and the moved character switch, and the click check
        // below compares against this local character.
        if (flying502)
        {
            analogStick = InputManager.analogStick2;
        }

        BulbBoy bulbBoy = Globals.bulbBoy;
        if (flying502)
        {
            bulbBoy = Globals.mothdog;
        }
        if (this.updateAnalogEnabled == true)
        {
            if (analogStick.x != 0 || analogStick.y != 0)
            {
                AMoveComponent.actualUsingBB = bulbBoy;
                // The step is agent speed times frame time scaled by stick deflection, so a fully
                // tilted stick travels at agent speed per second.
                var maxSpeed = (bulbBoy.agent.speed) * Time.deltaTime;
                var offset = maxSpeed * new Vector3(analogStick.x, analogStick.y, 0);

                // When the step would leave the polygon, up to 12 pairs of directions are tried,
                // each pair fanning further from the stick angle and shorter than the last. For
                // example, i=0 tries ±0.1 rad at 0.9 of the step, and i=11 tries ±1.42 rad at
                // 0.9^12, about 0.28 of it. The first valid one is used.
                if (PolyNav2D.current.PointIsValid(bulbBoy.transform.position + offset) == false)
                {
                    bool valid = true;
                    float angle = Mathf.Atan2(offset.y, offset.x);
                    for (int i = 0; i < 12; i++)
                    {
                        float test = 0.1f + 0.12f * i;
                        float dir1 = angle + test;
                        float dir2 = angle - test;
                        maxSpeed *= 0.9f;

                        var sub1 = Vector3.zero;
                        sub1.x = maxSpeed * Mathf.Cos(dir1);
                        sub1.y = maxSpeed * Mathf.Sin(dir1);

                        var sub2 = Vector3.zero;
                        sub2.x = maxSpeed * Mathf.Cos(dir2);
                        sub2.y = maxSpeed * Mathf.Sin(dir2);

                        if (PolyNav2D.current.PointIsValid(bulbBoy.transform.position + sub1))
                        {
                            valid = false;
                            offset = sub1;
                            break;
                        }
                        else if (PolyNav2D.current.PointIsValid(bulbBoy.transform.position + sub2))
                        {
                            valid = false;
                            offset = sub2;
                            break;
                        }
                    }

                    // Still true only when all 24 candidates failed; the frame then returns
                    // without moving and skips the highlight update and analogMovedOld.
                    if (valid == true)
                    {
                        return;
                    }
                }

                moving = true;

                bulbBoy.transform.position += offset;
                value = true;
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
        }

        // Refreshed every frame, even when updateAnalogEnabled is false.
        nearestItemAnalog = GetNearestItem();

        if (nearestItemAnalog != null)
        {
            nearestItemAnalog.SetMeshColorMultiplier(0.5f);
        }

        // Restoring the previous item keeps at most one item dimmed at a time.
        if (nearestItemAnalogActual != nearestItemAnalog)
        {
            if (nearestItemAnalogActual != null)
            {
                nearestItemAnalogActual.SetMeshColorMultiplier(1f);
            }
            nearestItemAnalogActual = nearestItemAnalog;
        }

        if (nearestItemAnalog != null)
        {
            if (InputManager.clickDown)
            {
                // A click only counts when the character last driven by a stick is the one this
                // call moves, so in two-character mode one stick's character is not sent by the
                // other's click.
                if (AMoveComponent.actualUsingBB == bulbBoy)
                {
                    value = false;
                    nearestItemAnalog.canStartMoveManyTimesToThisItem = true;
                    nearestItemAnalog.GoToStandHelper();
                }
            }
        }
        this.analogMovedOld = value;
    }

    public override void StartMove(Vector3 t, AItem i = null, bool animationEnabled = true, bool eventOnStartMove = true, System.Action<bool> arrivedCallback = null)
    {
        // Ignored while disabled or dead; a false from onStartMove cancels the move after the
        // target fields below are already stored.
        if (this.enabled == false || bulbBoy.dead == true)
        {
            return;
        }

        this.targetItem = i;
        this.targetPosition = t;
        this.pinnedItemForUse = (CursorManager.pinnedItem == null) ? null : CursorManager.pinnedItem.item;

        if (eventOnStartMove == true && bulbBoy.onStartMove != null)
        {
            if (bulbBoy.onStartMove() == false)
            {
                return;
            }
        }

        // Runs on arrival: stops the manual move sound, turns to match the sign of the stand
        // transform's x scale, then forwards the arrived flag.
        System.Action<bool> startMoveArrivedCallback = delegate(bool arrived)
        {
            if (this.actMoveManualSound != null)
            {
                Globals.soundSystem.StopManual(this.actMoveManualSound, null);
            }

            if (this.targetItem != null)
            {
                if (this.targetItem.actStandTransform != null)
                {
                    this.FlipX((int)Mathf.Sign(targetItem.actStandTransform.localScale.x));
                }
            }

            if (arrivedCallback != null)
            {
                arrivedCallback(arrived);
            }
        };

        // Under wind force no path is set; the character only turns toward the target's x.
        if (this.windForceInProgress == true)
        {
            this.FlipX((int)Mathf.Sign(targetPosition.x - bulbBoy.transform.position.x));
        }
        else
        {
            float currentRemainingDistance = bulbBoy.agent.remainingDistance;

            // Zero remaining distance means the agent is not already travelling, so the fly
            // animation and sound restart only then and continue through a retarget mid-flight.
            if (currentRemainingDistance == 0 && animationEnabled == true)
            {
                bulbBoy.animations.StartAnimation(currentMovingAnimationName, true, 0, true);

                if (this.actMoveManualSound != null && Globals.soundSystem.IsPlayingManual(this.actMoveManualSound) == false)
                {
                    Globals.soundSystem.PlayManual(this.actMoveManualSound, bulbBoy.GetHeadHelper(), 1f, false);
                }
            }

            this.moving = true;
            bool shouldStartMove = bulbBoy.agent.ShouldMove(this.targetPosition);

            // When the agent reports no need to move, arrival is handled at once with true and
            // moving is cleared.
            if (shouldStartMove == false)
            {
                startMoveArrivedCallback(true);
                this.OnDestinationReached();
                this.moving = false;
                return;
            }

            if (i != null)
            {
                bulbBoy.agent.SetDestination(i, startMoveArrivedCallback);
            }
            else
            {
                bulbBoy.agent.SetDestinationToPosition(t, startMoveArrivedCallback);
            }
        }
    }

    /// <summary>
    /// Uniform scale with x mirrored by direction: localScale 1.2 and direction -1 give (-1.2, 1.2,
    /// 1.2).
    /// </summary>
    public override void UpdateScale(Transform t)
    {
        this.scale.x = this.localScale * this.direction;
        this.scale.y = this.localScale;
        this.scale.z = this.localScale;
        t.localScale = this.scale;
    }

    public void UpdateRotate(Transform t)
    {
        // The rising edge of moving records where this flight started.
        if (movingOld == false && bulbBoy.moveSystem.moving == true)
        {
            startPoint = bulbBoy.transform.position;
        }

        bool reach = false;

        if (bulbBoy.moveSystem.moving == true)
        {
            // Within 0.9 units in XY of primeGoal counts as reached, so the tilt starts easing
            // back before arrival.
            if (Globals.Vector3DistanceXY(bulbBoy.transform.position, bulbBoy.agent.primeGoal) < 0.9f)
            {
                reach = true;
            }
            else
            {
                // The tilt grows 1 radian per second, positive while the character is left of its
                // start point and negative otherwise.
                if (startPoint.x > bulbBoy.transform.position.x)
                {
                    rotate.z += Time.deltaTime / 1f;
                }
                else
                {
                    rotate.z -= Time.deltaTime / 1f;
                }
            }
        }
        else
        {
            reach = true;
        }

        if (reach == true)
        {
            // Decay toward level: at deltaTime 0.02 the factor is 0.98 × 0.95 ≈ 0.93 per frame.
            rotate.z *= (1f - Time.deltaTime) * 0.95f;
        }

        rotate.z = Mathf.Clamp(rotate.z, -0.3f, 0.3f);

        // Quaternion.EulerAngles reads radians, so the ±0.3 clamp is about ±17 degrees.
        bulbBoy.transform.rotation = Quaternion.EulerAngles(rotate);

        movingOld = bulbBoy.moveSystem.moving;
    }

    public override void UpdateMove(Transform t)
    {
        this.position = t.position;
        this.scale = t.localScale;

        if (this.moving == true && this.EnabledFlippingX == true)
        {
            // After a flip the tilt restarts from zero, measured from the current position.
            if (this.UpdateFlipX(t) == true)
            {
                rotate.z = 0f;
                startPoint = bulbBoy.transform.position;
            }
        }

        UpdateRotate(t);
        UpdateScale(t);

        this.positionOld = this.position;
    }
}
