/*
 * Walking movement for the hero. Clicked targets go through the navigation agent, and the analog
 * stick steers directly with a fallback that slides along navigation edges. The hero's scale
 * follows his height through a replaceable scaling function. Two levels add raycast triggers that
 * turn steep stick pushes into scripted transitions. UpdateMove caches the position that
 * UpdateScale reads. SetScale writes a scale directly, which UpdateMove overwrites unless
 * updatingScale is off.
 */
using UnityEngine;
using System;

public class MoveWalkComponent : AMoveComponent
{
    public delegate float ScalingMethodDelegate(float x);
    Vector2 analogStickOld = Vector2.zero;
    /// <summary>
    /// Added to the y position before it goes to the scaling function, shifting where the size
    /// curve applies.
    /// </summary>
    public float scallingOffsetY;
    public ScalingMethodDelegate currentScallingMethod;
    bool analogMovedOld = false;


    public bool updatingScale = true;

    /// <summary>
    /// Linear in y, shrinking as the hero goes up: -8 gives 1.4, -1 gives 0.8 and 6 gives 0.2.
    /// Below -15 the result passes 2, where UpdateScale stops applying it.
    /// </summary>
    public float DefaultScallingMethod(float x)
    {
        return ((1.4f - 0.6f * (x + 8f) / 7f));
    }

    /// <summary>
    /// Called from StartMoveObserver, so a custom scaling method installed before that call is
    /// replaced by the default.
    /// </summary>
    public void RestoreScallingMethod()
    {
        currentScallingMethod = new ScalingMethodDelegate(DefaultScallingMethod);
    }


    public override void StartMoveObserver(GameObject go)
    {
        bulbBoy = go.GetComponent<BulbBoy>();

        enabledFlippingX = true;


        RestoreScallingMethod();

        bulbBoy.transform.rotation = Quaternion.identity;

        SetMoveSound("walk_floor");
    }

    public override AnimationsFramework GetActiveAnimation()
    {
        // Returns null until StartMoveObserver has cached bulbBoy.
        if (bulbBoy != null)
        {
            return bulbBoy.animations;
        }
        return null;
    }

    AItem nearestItemAnalog = null;
    AItem nearestItemAnalogActual = null;

    public override void UpdateAnalog()
    {
        bool analogMoved = false;
        actualUsingBB = Globals.bulbBoy;

        if (updateAnalogEnabled)
        {
            if (InputManager.analogStick.x != 0 || InputManager.analogStick.y != 0)
            {
                float distance = Globals.bulbBoy.agent.speed * Time.deltaTime;

                Vector3 target = distance * new Vector3(InputManager.analogStick.x, InputManager.analogStick.y, 0);
                // Same edge fallback as swimming: up to 12 pairs of directions fan out by ±(0.10 +
                // 0.12·i) radians, each 10% shorter, counter-clockwise first. If none is valid,
                // the method returns and skips highlighting, clicks and animation edges for this
                // frame. foundValid stays true only when nothing was found.
                if(!PolyNav2D.current.PointIsValid((Vector2)(Globals.bulbBoy.transform.position + target)))
                {
                    bool foundValid = true;
                    float angle = Mathf.Atan2(target.y, target.x);
                    for(int i = 0; i < 12; i++)
                    {
                        float angle2 = angle - 0.10f - 0.12f * i;
                        float angle1 = angle + 0.10f + 0.12f * i;

                        distance *= 0.9f;

                        Vector3 target1 = Vector3.zero;
                        Vector3 target2 = Vector3.zero;
                        target1.x = distance * Mathf.Cos(angle1);
                        target1.y = distance * Mathf.Sin(angle1);

                        target2.x = distance * Mathf.Cos(angle2);
                        target2.y = distance * Mathf.Sin(angle2);


                        if (PolyNav2D.current.PointIsValid((Vector2)(Globals.bulbBoy.transform.position + target1)))
                        {
                            foundValid = false;
                            target = target1;
                            break;
                        }

                        if (PolyNav2D.current.PointIsValid((Vector2)(Globals.bulbBoy.transform.position + target2)))
                        {
                            foundValid = false;
                            target = target2;
                            break;
                        }
                    }

                    if (foundValid) return;
                }

                moving = true;
                Globals.bulbBoy.transform.position += target;

                // In this level and the next, a raycast along the step from the already-moved
                // position looks for trigger colliders. A push above 0.8 up or below -0.8 down
                // onto the named collider stops the walk and hands over to the level's table
                // state.
                if(Application.loadedLevelName == "1_05B_HeadlessChicken")
                {
                    string collisionWithAnalogCollider = LookforAnalogCollider(Globals.bulbBoy.transform.position, target);

                    if (InputManager.analogStick.y > 0.8f && collisionWithAnalogCollider == "ColliderAnalogTable")
                    {
                        Globals.bulbBoy.StopMove(true);
                        GameSceneManager.mainScene.items["Table"].GetComponent<item_1_05B_Table>().ChangeState(item_1_05B_Table.State.Table);
                    }
                    else if(InputManager.analogStick.y < -0.8f && collisionWithAnalogCollider == "ColliderAnalogGround")
                    {
                        Globals.bulbBoy.StopMove(true);
                        GameSceneManager.mainScene.items["Table"].GetComponent<item_1_05B_Table>().ChangeState(item_1_05B_Table.State.Ground);
                    }
                }
                else if (Application.loadedLevelName == "4_04B_Skullberry")
                {
                    // Same pattern here, but it starts the ground item's jump coroutines through
                    // the cursor-managed helper.
                    string collisionWithAnalogCollider = LookforAnalogCollider(Globals.bulbBoy.transform.position, target);

                    if (InputManager.analogStick.y > 0.8f && collisionWithAnalogCollider == "ColliderAnalogGlass")
                    {
                        Globals.bulbBoy.StopMove(true);
                        var script = GameSceneManager.mainScene.items["Ground"].GetComponent<item_4_04B_Ground>();
                        Globals.StartCoroutineWithCursorManagement(script, script.JumpOnGlassSequenceCoroutine());
                    }
                    else if (InputManager.analogStick.y < -0.8f && collisionWithAnalogCollider == "ColliderAnalogGround")
                    {
                        Globals.bulbBoy.StopMove(true);
                        var script = GameSceneManager.mainScene.items["Ground"].GetComponent<item_4_04B_Ground>();
                        Globals.StartCoroutineWithCursorManagement(script, script.JumpOnGroundSequenceCoroutine());
                    }
                }

                analogMoved = true;
            }
            else
            {
                // Unlike swimming, the start pose is set on every frame the stick rests, not only
                // on release.
                moving = false;
                if (nearestItemAnalogActual != null)
                {
                    nearestItemAnalogActual.SetMeshColorMultiplier(1f);
                }
                nearestItemAnalogActual = null;

                Globals.bulbBoy.moveSystem.GetActiveAnimation().SetStartPose();
            }
        }

        // The nearest item is dimmed to 0.5 each frame, and the previously dimmed one is restored
        // to 1 when it changes.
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

        // A click walks to the item's stand point. In a moving scene, it also fires the item's
        // click event at once when the item is usable from a distance.
        if (nearestItemAnalog != null && InputManager.clickDown)
        {
            analogMoved = false;
            
            nearestItemAnalog.GoToStandHelper();

            if(nearestItemAnalog.scene.movingScene && nearestItemAnalog.usableFromDistance)
            {
                nearestItemAnalog.onClick.Invoke();
            }
        }

        if (analogMoved && !analogMovedOld)
        {
            Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation(Globals.bulbBoy.moveSystem.currentMovingAnimationName, true, 0, true);
        }
        if (!analogMoved && analogMovedOld)
        {
            if (Globals.bulbBoy.moveSystem.idleAnimationName == string.Empty)
            {
                Globals.bulbBoy.moveSystem.GetActiveAnimation().SetStartPose();
            }
            else
            {
                Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation(Globals.bulbBoy.moveSystem.idleAnimationName, true, 0, true);
            }
        }
        analogMovedOld = analogMoved;
    }

    /// <summary>
    /// Casts along the step for exactly its length, on layer 28 only. Returns the first hit
    /// collider's name, or null when nothing is hit.
    /// </summary>
    string LookforAnalogCollider(Vector2 pos, Vector2 dir)
    {
        RaycastHit2D hit;
        hit = Physics2D.Raycast(pos, dir, dir.magnitude, 1 << 28);
        if (hit.collider)
            return hit.collider.name;

        return null;
    }

    public override void StartMove(Vector3 t, AItem i = null, bool animationEnabled = true, bool eventOnStartMove = true, Action<bool> arrivedCallback = null)
    {
        if (!enabled)
            return;

        targetItem = i;
        targetPosition = t;
        pinnedItemForUse = CursorManager.pinnedItem == null ? null : CursorManager.pinnedItem.item;


        // A registered onStartMove handler can veto the move by returning false. By then,
        // targetItem and targetPosition have already been replaced.
        if (eventOnStartMove && bulbBoy.onStartMove != null && !bulbBoy.onStartMove())
            return;

        // Arrival callback. With animation enabled, it stops the walk sound and drops to the start
        // pose at half time scale before idle. Facing then follows the stand point's x-scale sign,
        // and the caller's callback gets the agent's result.
        Action<bool> MoveUnitDestinationCallback = delegate (bool arrived)
        {
            if (animationEnabled)
            {
                if (actMoveManualSound != null)
                {
                    Globals.soundSystem.StopManual(actMoveManualSound, null);
                }

                bulbBoy.animations.SetStartPose();
                bulbBoy.animations.SetTimeScale(0.5f);

                if (idleAnimationName != string.Empty) bulbBoy.animations.StartAnimation(idleAnimationName, true, 0, true);
            }

            if (targetItem != null && targetItem.actStandTransform != null)
                FlipX((int)Mathf.Sign(targetItem.actStandTransform.localScale.x));

            if (arrivedCallback != null) arrivedCallback(arrived);
        };

        bool shouldMove = bulbBoy.agent.ShouldMove(targetPosition);
        // The walk animation restarts only if it is not already playing, so repeated clicks do not
        // reset it. It runs at 0.7 time scale, and the walk sound starts if it is silent.
        if (shouldMove && animationEnabled && bulbBoy.animations.skeletonAnimation.AnimationName != currentMovingAnimationName)
        {
            bulbBoy.animations.SetStartPose();
            bulbBoy.animations.SetTimeScale(0.7f);
            bulbBoy.animations.StartAnimation(currentMovingAnimationName, true, 0, true);
            if (actMoveManualSound != null && !Globals.soundSystem.IsPlayingManual(actMoveManualSound))
            {
                Globals.soundSystem.PlayManual(actMoveManualSound, bulbBoy.GetHeadHelper(), 1f, false);
            }
        }

        moving = true;

        // When there is nowhere to go, arrival is reported at once and synchronously: the callback
        // with true, then OnDestinationReached, then moving is cleared.
        if (!shouldMove)
        {
            MoveUnitDestinationCallback(true);
            OnDestinationReached();
            moving = false;
        }
        else
        {
            if (i != null)
                bulbBoy.agent.SetDestination(i, MoveUnitDestinationCallback);
            else
                bulbBoy.agent.SetDestinationToPosition(t, MoveUnitDestinationCallback);
        }
    }

    /// <summary>
    /// Death events are ignored while walking.
    /// </summary>
    public override void EventDeath()
    {
        return;
    }

    /// <summary>
    /// Reads the position cached by UpdateMove. Results of 2 or more are not written, so the
    /// transform keeps its previous scale; for example, y = -16 gives about 2.09 and is skipped.
    /// Depth scale is fixed at 1.
    /// </summary>
    public override void UpdateScale(Transform t)
    {
        float posYscale = currentScallingMethod(position.y + scallingOffsetY);
        scale.x = direction * posYscale;
        scale.y = posYscale;
        scale.z = 1f;
        if (posYscale < 2f) t.localScale = scale;
    }

    /// <summary>
    /// Applies the given scale with the current facing. UpdateMove replaces it on its next call
    /// unless updatingScale is false.
    /// </summary>
    public void SetScale(float newScale, Transform t)
    {
        scale.x = direction * newScale;
        scale.y = newScale;
        scale.z = 1f;
        t.localScale = scale;
    }

    /// <summary>
    /// Position and scale are captured first, so flipping and scaling work from this call's values.
    /// positionOld is stored last, for the next call.
    /// </summary>
    public override void UpdateMove(Transform t)
    {
        position = t.position;
        scale = t.localScale;

        if (moving && enabledFlippingX)
        {
            UpdateFlipX(t);
        }
        if (updatingScale)
        {
            UpdateScale(t);
        }

        positionOld = position;
    }
}
