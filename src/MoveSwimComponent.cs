/*
 * Swimming movement for the hero. It covers pathfinding toward clicked targets, analog-stick
 * steering that slides along the navigation area's edge, highlighting of the nearest item, and a
 * slow-sinking game over. StartMoveObserver must run first, because it resolves the fish animation
 * that StartMove, the arrival callback and the swim-sound coroutine use. Animation switches happen
 * only when analog movement starts or stops, tracked across frames in analogMovedOld.
 */
using UnityEngine;
using System;
using System.Collections;

public class MoveSwimComponent : AMoveComponent
{
  Vector2 analogStickOld = Vector2.zero;
  AnimationsFramework animationsFish;
  bool analogMovedOld = false;
    public Vector3 windForce = Vector3.zero;

    public override void StartMoveObserver(GameObject go)
    {
        bulbBoy = go.GetComponent<BulbBoy>();

        currentMovingAnimationName = "swim";
        defaultMovingAnimationName = "swim";

        // Prefers the fish mesh's own animation component under Mesh, and falls back to the hero's
        // main animations when that child is absent.
        if (Globals.bulbBoy.gameObject.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_fish2"))
        {
            animationsFish = Globals.bulbBoy.gameObject.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_fish2").gameObject.GetComponent<AnimationsFramework>();
        }
        else
        {
            animationsFish = Globals.bulbBoy.animations;
        }

        SetMoveSound("BB_swim_fish");
    }

    public override AnimationsFramework GetActiveAnimation()
    {
        return animationsFish;
    }

    public override void EventDeath()
    {
        // The guard keeps a second death event from starting another game-over sequence. The low
        // gravity scale lets the body sink slowly.
        if (Globals.bulbBoy.gameOverCoroutineInProgress) return;

        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0.1f;
        Globals.bulbBoy.StartCoroutine(Globals.bulbBoy.StartGameOverSequenceCoroutine());
    }

    /// <summary>
    /// nearestItemAnalog is this frame's nearest item. nearestItemAnalogActual is the one currently
    /// dimmed, remembered so it can be restored when the nearest item changes.
    /// </summary>
    AItem nearestItemAnalog = null;
    AItem nearestItemAnalogActual = null;

    public override void UpdateAnalog()
    {
        bool analogMoved = false;

        if (updateAnalogEnabled)
        {
            if (InputManager.analogStick.x != 0 || InputManager.analogStick.y != 0)
            {
                // The step is agent speed times frame time in the stick direction, so a
                // half-tilted stick moves half as far.
                float distance = Globals.bulbBoy.agent.speed * Time.deltaTime;

                Vector3 target = distance * new Vector3(InputManager.analogStick.x, InputManager.analogStick.y, 0);
                // When the step leaves the navigation area, candidates fan out on both sides. Pair
                // i turns by ±(0.10 + 0.12·i) radians and shrinks the step by another 10%, testing
                // the counter-clockwise one first. The last pair turns about 1.42 radians at
                // roughly 28% of the original length.
                if (!PolyNav2D.current.PointIsValid((Vector2)(Globals.bulbBoy.transform.position + target)))
                {
                    // foundValid stays true only when no candidate was valid.
                    bool foundValid = true;
                    float angle = Mathf.Atan2(target.y, target.x);
                    for (int i = 0; i < 12; i++)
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

                    // Returning here skips highlighting, click handling and the animation edge
                    // checks, and leaves analogMovedOld unchanged.
                    if (foundValid) return;
                }

                moving = true;
                Globals.bulbBoy.transform.position += target;
                analogMoved = true;
            }
            else
            {
                moving = false;
                // The remembered item's highlight is reset to 1 before it is cleared, so it is
                // never left dimmed.
                if (nearestItemAnalogActual != null)
                {
                    nearestItemAnalogActual.SetMeshColorMultiplier(1f);
                }
                nearestItemAnalogActual = null;
            }
        }

        // Dimming the nearest item runs every frame, even with analog steering disabled.
        nearestItemAnalog = GetNearestItem();

        if (nearestItemAnalog != null)
        {
            nearestItemAnalog.SetMeshColorMultiplier(0.5f);
        }

        // When the nearest item changes, the old one is brightened back to 1 before the new one is
        // remembered.
        if (nearestItemAnalogActual != nearestItemAnalog)
        {
            if (nearestItemAnalogActual != null)
            {
                nearestItemAnalogActual.SetMeshColorMultiplier(1f);
            }
            nearestItemAnalogActual = nearestItemAnalog;
        }

        // A click sends the hero to the item's stand point. Clearing analogMoved lets a stop edge
        // switch to idle this same frame.
        if (nearestItemAnalog != null && InputManager.clickDown)
        {
            analogMoved = false;

            nearestItemAnalog.GoToStandHelper();
        }

        // The moving animation starts when steering begins. Idle, or the start pose when no idle
        // name is set, follows when it ends.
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
    /// Ignored while the component is disabled or the hero is dead. The pinned cursor item is
    /// captured at the moment of the call.
    /// </summary>
    public override void StartMove(Vector3 t, AItem i = null, bool animationEnabled = true, bool eventOnStartMove = true, Action<bool> arrivedCallback = null)
    {
        if (!enabled || Globals.bulbBoy.dead)
            return;
		targetItem = i;
        targetPosition = t;
        pinnedItemForUse = CursorManager.pinnedItem == null ? null : CursorManager.pinnedItem.item;


        // Runs when the agent finishes. It stops the looping swim sound, returns the fish to its
        // start pose and starts idle on the main animations. Then it faces the item's stand point
        // by the sign of its x scale and passes the agent's result on.
        Action<bool> MoveUnitDestinationCallback = delegate (bool arrived)
        {
            if (actMoveManualSound != null)
            {
                Globals.soundSystem.StopManual(actMoveManualSound, null);
            }

            if ((animationEnabled) && !Globals.bulbBoy.dead)
            {
                animationsFish.SetStartPose();
                if (idleAnimationName != string.Empty) Globals.bulbBoy.animations.StartAnimation(idleAnimationName, true, 0, true);
            }

            if (targetItem != null && targetItem.actStandTransform != null)
                FlipX((int)Mathf.Sign(targetItem.actStandTransform.localScale.x));

            if (arrivedCallback != null) arrivedCallback(arrived);
        };


        // While wind force is in progress, the hero only turns toward the target; no destination
        // is set and moving is left as it was.
        if (windForceInProgress)
        {
            FlipX((int)Mathf.Sign(targetPosition.x - Globals.bulbBoy.transform.position.x));
        }
        else
        {
            // Animation and sound start only when the agent reports there is somewhere to go, but
            // the destination is set either way.
            bool shouldMove = Globals.bulbBoy.agent.ShouldMove(targetPosition);
            if (shouldMove && animationEnabled)
            {
                animationsFish.StartAnimation(currentMovingAnimationName, true, 0, true);
                animationsFish.StartCoroutine(SwimSoundPlayAndObserveSequenceCoroutin());
            }

            moving = true;

            if (i != null)
                Globals.bulbBoy.agent.SetDestination(i, MoveUnitDestinationCallback);
            else
                Globals.bulbBoy.agent.SetDestinationToPosition(t, MoveUnitDestinationCallback);
        }
    }

    /// <summary>
    /// Restarts the manual swim sound at the head whenever it has stopped, once per frame until
    /// moving is cleared. The do-while runs at least once.
    /// </summary>
    IEnumerator SwimSoundPlayAndObserveSequenceCoroutin()
    {
        do
        {
            if (actMoveManualSound != null && !Globals.soundSystem.IsPlayingManual(actMoveManualSound))
            {
                Globals.soundSystem.PlayManual(actMoveManualSound, Globals.bulbBoy.GetHeadHelper(), 1f, false);
            }
            yield return null;
        } while (moving);
    }

    /// <summary>
    /// Uniform scale with x signed by direction, so flipping mirrors without resizing.
    /// </summary>
    public override void UpdateScale(Transform t)
    {
        scale.x = localScale * direction;
        scale.y = localScale;
        scale.z = localScale;

        t.localScale = scale;
    }

    /// <summary>
    /// Flipping happens only while moving. positionOld is stored after flipping and scaling, for
    /// the next call.
    /// </summary>
    public override void UpdateMove(Transform t)
    {
        position = t.position;
        scale = t.localScale;

        if (moving && EnabledFlippingX)
        {
            UpdateFlipX(t);
        }

        UpdateScale(t);

        positionOld = position;
    }
}
