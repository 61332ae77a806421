/*
 * Moves a crawling character over a curved surface. The analog stick drives it with the same
 * search around invalid points as the flying mover, and clicks send it through the agent. Each
 * UpdateMove pins z to -0.9 and fixes the scale at 0.9, mirrored by direction. While moving, it
 * also sets the z rotation from the position so the body follows the curve. Analog steps raycast
 * ahead for named colliders that start a jump coroutine on the scene's Ground item, and switch
 * between walk and idle animations on the frames where stick movement starts or stops.
 */
using UnityEngine;
using System;

public class MoveSpiderComponent : AMoveComponent
{
    public delegate float ScalingMethodDelegate(float x);

    public float scallingOffsetY = 0f;
    public MoveSpiderComponent.ScalingMethodDelegate currentScallingMethod;
    bool analogMovedOld = false;
    AItem nearestItemAnalog;
    AItem nearestItemAnalogActual;

    public bool updatingScale = true;

    Vector2 analogStickOld = Vector2.zero;
    Vector3 rotation = Vector3.zero;

    /// <summary>
    /// Linear in x: x = -8 gives 1.4, x = -1 gives 0.8, each unit lowering it by about 0.086.
    /// </summary>
    public float DefaultScallingMethod(float x)
    {
        return 1.4f - 0.6f * (x + 8f) / 7f;
    }

    /// <summary>
    /// StartMoveObserver calls this, so the delegate starts as DefaultScallingMethod.
    /// </summary>
    public void RestoreScallingMethod()
    {
        currentScallingMethod = DefaultScallingMethod;
    }

    public override void StartMoveObserver(GameObject go)
    {
        this.enabledFlippingX = true;
        this.RestoreScallingMethod();
        this.bulbBoy = go.GetComponent<BulbBoy>();
        // Sets the angle at once, so the character is oriented before its first move.
        this.UpdateRotation();
        this.SetMoveSound("walk_floor");
    }

    public void MoveRelativeToPivot(float dir)
    {
        Globals.bulbBoy.transform.position = Globals.bulbBoy.transform.position + Globals.RelativeToPivotOffset(dir);
    }

    public override void UpdateAnalog()
    {
        var value = false;
        // Set every frame, unlike the other movers, which set it only while the stick moves.
        AMoveComponent.actualUsingBB = Globals.bulbBoy;

        if (this.updateAnalogEnabled == true)
        {
            if (InputManager.analogStick.x != 0 || InputManager.analogStick.y != 0)
            {
                var maxSpeed = (Globals.bulbBoy.agent.speed) * Time.deltaTime;
                var offset = maxSpeed * new Vector3(InputManager.analogStick.x, InputManager.analogStick.y, 0);

                // All 24 candidates failing returns without moving and skips highlighting and the
                // animation edge checks this frame.
                if (PolyNav2D.current.PointIsValid(Globals.bulbBoy.transform.position + offset) == false)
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

                        if (PolyNav2D.current.PointIsValid(Globals.bulbBoy.transform.position + sub1))
                        {
                            valid = false;
                            offset = sub1;
                            break;
                        }
                        else if (PolyNav2D.current.PointIsValid(Globals.bulbBoy.transform.position + sub2))
                        {
                            valid = false;
                            offset = sub2;
                            break;
                        }
                    }

                    if (valid == true)
                    {
                        return;
                    }
                }

                moving = true;

                Globals.bulbBoy.transform.position += offset;

                // The ray starts at the new position and reaches one step ahead along the step
                // direction.
                string jumpCollider = this.LookforAnalogCollider(Globals.bulbBoy.transform.position, offset);

                if (jumpCollider != null)
                {
                    // Up needs stick y over 0.8 on the glass collider, down needs y under -0.8 on
                    // the ground collider; movement stops before the jump coroutine starts.
                    if (InputManager.analogStick.y > 0.8f && jumpCollider == "ColliderAnalogGlass")
                    {
                        Globals.bulbBoy.StopMove(true);
                        var spiderLayer = GameSceneManager.mainScene.items["Ground"].GetComponent<item_4_04B_Ground>();
                        Globals.StartCoroutineWithCursorManagement(spiderLayer, spiderLayer.JumpOnGlassSequenceCoroutine());
                    }
                    else if (InputManager.analogStick.y < -0.8f && jumpCollider == "ColliderAnalogGround")
                    {
                        Globals.bulbBoy.StopMove(true);
                        var spiderLayer = GameSceneManager.mainScene.items["Ground"].GetComponent<item_4_04B_Ground>();
                        Globals.StartCoroutineWithCursorManagement(spiderLayer, spiderLayer.JumpOnGroundSequenceCoroutine());
                    }
                }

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

        if (nearestItemAnalog != null)
        {
            // Unlike the flying mover, this ignores actualUsingBB. Items usable from a distance in
            // a moving scene also get onClick at once.
            if (InputManager.clickDown)
            {
                value = false;
                nearestItemAnalog.GoToStandHelper();

                if (nearestItemAnalog.scene.movingScene == true && nearestItemAnalog.usableFromDistance == true)
                {
                    nearestItemAnalog.onClick();
                }
            }
        }

        // The rising edge starts the walk animation; the falling edge shows the idle animation or
        // the start pose if none is named. A click sets value false, so it ends the walk
        // animation.
        if (value == true && this.analogMovedOld == false)
        {
            Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation(Globals.bulbBoy.moveSystem.currentMovingAnimationName, true, 0, true);
        }

        if (value == false && this.analogMovedOld == true)
        {
            if (Globals.bulbBoy.moveSystem.idleAnimationName == String.Empty)
            {
                Globals.bulbBoy.moveSystem.GetActiveAnimation().SetStartPose();
            }
            else
            {
                Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation(Globals.bulbBoy.moveSystem.idleAnimationName, true, 0, true);
            }
        }

        this.analogMovedOld = value;
    }

    string LookforAnalogCollider(Vector3 pos, Vector3 dir)
    {
        RaycastHit2D hit = Physics2D.Raycast(pos, dir, dir.magnitude, 268435456);

        if (hit.collider)
        {
            return hit.collider.name;
        }

        return null;
    }

    public override AnimationsFramework GetActiveAnimation()
    {
        return bulbBoy.animations;
    }

    public override void StartMove(Vector3 t, AItem i = null, bool animationEnabled = true, bool eventOnStartMove = true, System.Action<bool> arrivedCallback = null)
    {
        if (this.enabled == false)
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

        // On arrival with animation enabled, it stops the sound and plays idle at half speed. It
        // then turns toward the stand transform and forwards the arrived flag.
        System.Action<bool> startMoveArrivedCallback = delegate(bool arrived)
        {
            if (animationEnabled == true)
            {
                if (this.actMoveManualSound != null)
                {
                    Globals.soundSystem.StopManual(this.actMoveManualSound, null);
                }

                bulbBoy.animations.SetStartPose();
                bulbBoy.animations.SetTimeScale(0.5f);

                if (idleAnimationName != string.Empty)
                {
                    bulbBoy.animations.StartAnimation(idleAnimationName, true, 0, true);
                }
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

        var shouldStartMove = bulbBoy.agent.ShouldMove(this.targetPosition);

        // The walk animation and sound restart at 0.7 time scale only if the walk is not already
        // playing, so retargeting mid-walk does not reset it.
        if (shouldStartMove == true && animationEnabled == true)
        {
            if (bulbBoy.animations.skeletonAnimation.AnimationName != currentMovingAnimationName)
            {
                bulbBoy.animations.SetStartPose();
                bulbBoy.animations.SetTimeScale(0.7f);
                bulbBoy.animations.StartAnimation(currentMovingAnimationName, true, 0, true);


                if (this.actMoveManualSound != null)
                {
                    Globals.soundSystem.PlayManual(this.actMoveManualSound, bulbBoy.GetHeadHelper(), 1f, false);
                }
            }
        }

        this.moving = true;

        // No movement needed: arrival is reported at once with true.
        if (shouldStartMove == false)
        {
            startMoveArrivedCallback(true);
            this.OnDestinationReached();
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

    public override void EventDeath()
    {
        // Do nothing. Not default behaviour!
    }

    /// <summary>
    /// Z scale stays 1; newScale 0.9 with direction -1 gives (-0.9, 0.9, 1).
    /// </summary>
    public void SetScale(float newScale, Transform t)
    {
        scale.x = this.direction * newScale;
        scale.y = newScale;
        scale.z = 1f;
        t.localScale = scale;
    }

    /// <summary>
    /// Degrees from position: the right half gives 0 to 180 and the left -180 to 0. At y = -10 near
    /// x = 0 the sides give 180 and -180, the same orientation, so crossing x = 0 does not jump.
    /// </summary>
    float CalculateRotateAngle()
    {
        if (bulbBoy.transform.position.x > 0)
        {
            return Mathf.Cos(bulbBoy.transform.position.x / 10f - (bulbBoy.transform.position.y + 10f) / 25f) * 90f + 90f;
        }
        else
        {
            return Mathf.Cos(bulbBoy.transform.position.x / 10f + (bulbBoy.transform.position.y + 10f) / 25f) * -90f - 90f;
        }
    }

    void UpdateRotation()
    {
        rotation.z = CalculateRotateAngle();
        bulbBoy.transform.rotation = Quaternion.Euler(rotation);
    }

    public override void UpdateMove(Transform t)
    {
        // Z is forced to -0.9 every frame, whatever set it before.
        t.position = Globals.Vector3WithZ(t.position, -0.9f);

        this.position = t.position;
        this.scale = t.localScale;

        if (this.moving == true)
        {
            if (this.enabledFlippingX == true)
            {
                this.UpdateFlipX(t);
            }
        }

        // Only while moving, so a standing character keeps its last angle.
        if (this.moving == true)
        {
            UpdateRotation();
        }

        // Fixed at 0.9 each frame, overriding the scale read from the transform above.
        SetScale(0.9f, t);
        this.positionOld = this.position;
    }
}
