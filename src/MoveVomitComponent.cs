/*
 * Moves the hero as a rolling ball driven by physics rather than pathfinding. StartMove records
 * the target and starts a single coroutine that pushes the Rigidbody2D sideways until it is within
 * 0.1 units of the target. Each UpdateMove call raycasts to the ground and applies an upward
 * impulse that weakens with height. StartMoveObserver must run first, because both paths use the
 * game object, transform and body it caches.
 */
using UnityEngine;
using System;
using System.Collections;

public class MoveVomitComponent : AMoveComponent
{
    private GameObject gameObject;
    Transform transform = null;
    Rigidbody2D rigidbody2D;
    AnimationsFramework animationsRoll;
    /// <summary>
    /// Number of running movement coroutines; StartMove starts one only when this is 0.
    /// </summary>
    int count = 0;

    float time = 0;

    public float moveRotation = 0f;

    public Vector3 hitPoint = Vector3.zero;

    /// <summary>
    /// Latches true the first time the ball is more than half its size above the ground, which
    /// raises the lift. Only StartMoveObserver resets it.
    /// </summary>
    bool secondStage = false;

    public float distanceToGround = 0;

    void Start()
    {

    }

    public override void StartMoveObserver(GameObject go)
    {
        gameObject = go;

        bulbBoy = go.GetComponent<BulbBoy>();

        transform = gameObject.transform;
        rigidbody2D = go.GetComponent<Rigidbody2D>();

        rigidbody2D.fixedAngle = true;


        secondStage = false;
    }

    /// <summary>
    /// Empty, so facing changes only through the direction set inside the movement coroutine.
    /// </summary>
    public override void FlipX(int s)
    {
    }

    public override void UpdateAnalog()
    {
        return;
    }

    public override void EventDeath()
    {
        if (Globals.bulbBoy.gameOverCoroutineInProgress)
            return;

        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0.1f;
        Globals.bulbBoy.StartCoroutine(Globals.bulbBoy.StartGameOverSequenceCoroutine());
    }

    /// <summary>
    /// Resolved once and cached: the head bone's animation component if present, otherwise the
    /// hero's main animations.
    /// </summary>
    public override AnimationsFramework GetActiveAnimation()
    {
        if (animationsRoll == null)
        {
            Transform mainBone = Globals.bulbBoy.gameObject.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_head");

            if (mainBone != null)
            {
                animationsRoll = mainBone.gameObject.GetComponent<AnimationsFramework>();
            }
            else
            {
                animationsRoll = Globals.bulbBoy.animations;
            }
        }
        return animationsRoll;
    }

    public override void StartMove(Vector3 t, AItem i = null, bool animationEnabled = true, bool eventOnStartMove = true, Action<bool> arrivedCallback = null)
    {
        if (!enabled)
            return;

        targetItem = i;
        targetPosition = t;
        pinnedItemForUse = CursorManager.pinnedItem == null ? null : CursorManager.pinnedItem.item;
        moving = true;

        // While a coroutine runs, later calls only replace targetPosition, which the running loop
        // reads on each step.
        if (count == 0)
            moveCoroutine = gameObject.GetComponent<MonoBehaviour>().StartCoroutine(VomitSequenceCoroutine());
    }

    IEnumerator VomitSequenceCoroutine()
    {
        if (rigidbody2D == null)
            yield break;

        count++;

        time = 0;

        bool stop = false;

        float timeBlockedPosition = 0f;

        float xOld = rigidbody2D.position.x;

        Vector2 down = new Vector2(0, -1);
        Vector2 left = new Vector2(-0.1f, -1);
        Vector2 right = new Vector2(0.1f, -1);
        float speed = 1f;

        rigidbody2D.fixedAngle = true;

        do
        {
            time += Time.deltaTime;

            // Beyond 0.5 units the body is driven at a fixed 4 units/s while keeping its vertical
            // velocity. Closer in, it brakes at 16 units/s² without reversing. For example, at 4
            // units/s with 0.02 s frames it drops to 3.68; at 0.2 the 0.32 brake is capped, so
            // speed reaches 0.
            if (Mathf.Abs(targetPosition.x - transform.position.x) > 0.5f)
            {
                if ((targetPosition.x) > transform.position.x)
                {
                    rigidbody2D.velocity = new Vector2(4f, rigidbody2D.velocity.y);
                    direction = 1;
                }
                else
                {
                    rigidbody2D.velocity = new Vector2(-4f, rigidbody2D.velocity.y);
                    direction = -1;
                }
            }
            else
            {
                float breaking = 16 * Time.deltaTime * Mathf.Sign(rigidbody2D.velocity.x);
                if (Mathf.Abs(breaking) > Mathf.Abs(rigidbody2D.velocity.x)) breaking = rigidbody2D.velocity.x;
                rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x - breaking, rigidbody2D.velocity.y);
            }


            // Waiting for the physics step lets the new velocity take effect before the distance
            // check. The null check ends the run if the body is gone.
            yield return new WaitForFixedUpdate();


            if (rigidbody2D == null)
                yield break;

            if (Mathf.Abs(targetPosition.x - rigidbody2D.position.x) < 0.1f)
            {
                OnDestinationReached();
                stop = true;
            }

            xOld = rigidbody2D.position.x;
        } while (!stop && moving && count <= 1);

        // After the loop exits, rotation is reset and count drops, so the next StartMove can start
        // a new run.
        moveRotation = 0f;

        moveCoroutine = null;
        count--;

        rigidbody2D.fixedAngle = true;
    }

    public override void UpdateScale(Transform t)
    {
        scale.x = localScale * direction;
        scale.y = localScale;
        scale.z = localScale;

        t.localScale = scale;
    }

    public override void UpdateMove(Transform t)
    {
        UpdateScale(t);

        float ballSize = 3.5f;

        distanceToGround = 0;

        // Casts 10 units down against layer 9 only. With no hit, distanceToGround stays 0, giving
        // the strongest lift.
        RaycastHit2D hit = Physics2D.Raycast(Globals.bulbBoy.transform.position, new Vector2(0, -1), 10, 1 << 9);
        if (hit.collider != null)
        {
            distanceToGround = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, hit.point);
            hitPoint = hit.point;

            Debug.DrawLine(Globals.bulbBoy.transform.position, hit.point);
        }

        // Compared before clamping, so any height over 1.75 latches the second stage.
        if (distanceToGround > ballSize / 2f)
        {
            secondStage = true;
        }

        if (distanceToGround > ballSize)
        {
            distanceToGround = ballSize;
        }

        if (distanceToGround < 0)
        {
            distanceToGround = 0;
        }



        // The impulse per call is 30·(1 − d/3.5)·Δt in the first stage and 45·(1 − d/3.5)·Δt in
        // the second. At d = 1 that is about 21.4 and 32.1 times Δt, fading to zero at d = 3.5.
        if (!secondStage)
        {
            rigidbody2D.AddForce(new Vector2(0, ((3f*(ballSize - distanceToGround) / (ballSize*3f)) * 30f) * Time.deltaTime), ForceMode2D.Impulse);
        }
        else
        {
            rigidbody2D.AddForce(new Vector2(0, ((3f * (ballSize - distanceToGround) / (ballSize * 2f)) * 30f) * Time.deltaTime), ForceMode2D.Impulse);
        }
    }
}
