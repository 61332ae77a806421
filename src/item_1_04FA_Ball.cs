/*
 * Moves a ball each logic tick along a roaming path around its starting point. It can be
 * redirected to a target along a curved arc that ends in a callback. In normal mode it moves in a
 * straight line from crossStart to crossTarget and picks a new target on an ellipse around
 * crossCenter when it arrives. MoveToPosition sets callbackTarget, which switches OnLogic to the
 * arc mode. When the arc finishes it sends the named message to that target and stops moving.
 * Clicking the ball makes the handle play its reach animation.
 */
using UnityEngine;

public class item_1_04FA_Ball : AItem, IClickable, ILogic
{
    public float crossTime = 0.5f;
    private float radiusA = 0; //x
    private float radiusB = 0; //y
    private float startTime = 0;
    private float angle;

    private string methodCallback = "";
    private bool moving = true;

    private Vector3 position;
    private Vector3 crossCenter;
    private Vector3 crossStart;
    private Vector3 direction;
    private Vector3 crossTarget;

    private float crossLength;
    private float crossProgress;

    private GameObject callbackTarget;

    public void OnClick()
    {
        scene.items["Handle"].GetComponent<item_1_04FA_Handle>().StartReachAnimation();
    }

    public void OnLogic()
    {
        if (!moving) return;
        if (callbackTarget)
            speedUpMovement();
        else
            normalMovement();
    }

    private void normalMovement()
    {
        // Progress grows by (deltaTime/crossTime)/crossLength, so the speed is 1/crossTime units
        // per second whatever the segment length. With crossTime 0.5, a 4-unit segment takes 2 s.
        // A zero-length segment gives infinity, which clamps to 1 and picks a new target at once.
        crossProgress += (Time.deltaTime/crossTime) / crossLength;
        crossProgress = Mathf.Clamp01(crossProgress);

        position = crossStart + (crossTarget - crossStart) * crossProgress;

        if (crossProgress >= 1.0f)
        {
            RandomNewTarget();
        }

        transform.position = position;
    }

    private void speedUpMovement()
    {
        float speedUpMovementTime = 0.25f;

        float start2target = (crossStart - crossTarget).magnitude;

        // The stored heading is a unit vector, capped here at half the segment length. For
        // example, a 1-unit segment caps it to 0.5. It is then negated, which shifts the arc
        // centre back against the heading the ball had when it was redirected.
        Vector3 effect = Vector3.ClampMagnitude(direction, start2target/2.0f);

        effect *= -1;

        Vector3 finalCrossCenter = (crossStart + crossTarget) * 0.5f;
        finalCrossCenter += effect;

        Vector3 fromCenter2CrossStart = crossStart - finalCrossCenter;
        Vector3 fromCenter2CrossTarget = crossTarget - finalCrossCenter;

        // Time is measured from the startTime set in MoveToPosition. Slerp clamps this progress to
        // 1, so after 0.25 s the ball sits at the target's offset from the arc centre.
        float speedUpProgress = (Time.time-startTime) / speedUpMovementTime;

        position = Vector3.Slerp(fromCenter2CrossStart, fromCenter2CrossTarget, speedUpProgress);
        // translacja nowego srodka
        position += finalCrossCenter;

        // On completion the message goes to the callback target and moving is cleared before the
        // transform is written. After this, OnLogic does nothing; only MyStart sets moving back to
        // true.
        if (speedUpProgress >= 1.0f)
        {
            if (callbackTarget)
            {
                callbackTarget.SendMessage(methodCallback);
                callbackTarget = null;
                methodCallback = "";
                moving = false;
                return;
            }
        }

        transform.position = position;
    }

    public override void AwakeItem()
    {
        
    }

    public override void RegisterItem()
    {
        MyStart();
        onClick += OnClick;
        onLogic += OnLogic;
    }

    private void RandomNewTarget()
    {
        crossProgress = 0f;
        crossStart = position;

        if (Random.Range(0,100) < 50)
        {
            // Random.Range(0,100) returns 0–99, so each branch has an even chance. The first
            // branch turns the angle by 160–200 degrees, sending the ball roughly across the
            // ellipse. The second turns it by 50–100 degrees.
            angle += Random.Range(160f, 200f) * Mathf.Deg2Rad;
        }
        else
        {
            angle += Random.Range(50f, 100f) * Mathf.Deg2Rad;
        }

        // Only x and y are set; z keeps the value the target got in MyStart.
        crossTarget.x = crossCenter.x + radiusA * Mathf.Cos(angle);
        crossTarget.y = crossCenter.y + radiusB * Mathf.Sin(angle);

        crossLength = Vector3.Distance(crossStart, crossTarget);
    }

    private void MyStart()
    {
        moving = true;
        startTime = 0.0f;
        // The ellipse is centred on where the ball is at registration, with radii 3.7 in x and 3.3
        // in y.
        crossTarget = crossCenter = crossStart = transform.position;
        position = crossStart;
        radiusA = 3.7f;
        radiusB = 3.3f;
        RandomNewTarget();
    }

    public Vector2 getPosition()
    {
        return new Vector2(transform.position.x, transform.position.y);
    }

    public void StartScene(bool withBall)
    {
        if( withBall )
        {
        	ShowAndEnable();
        }
        else
        {
        	HideAndDisable();
        }
    }

    public void MoveToPosition(Vector3 target, GameObject callbackTarget = null, string methodCallback = "")
    {
        startTime = Time.time;
        crossProgress = 0f;

        this.methodCallback = methodCallback;
        this.callbackTarget = callbackTarget;

        // The heading is taken from the current position toward the old target before crossTarget
        // is replaced, so it records where the ball was going at the moment it is redirected.
        Vector3 direction = (crossTarget - position);

        float distance = direction.magnitude;
        this.direction = direction / distance;

        crossStart = position;
        // The new target keeps the ball's current z.
        crossTarget = Globals.Vector3WithZ(target, position.z);

        crossLength = Vector3.Distance(crossStart, crossTarget);
    }
}
