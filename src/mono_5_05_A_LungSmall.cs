/*
 * A lung whose wind is driven by its own animation: in the Enabled state it plays that clip every
 * 6 s plus the clip length, and the clip's blower_start and blower_end events switch the wind on
 * and off. While the wind is on, a player within 1 unit goes through the same pull, hover and
 * throw sequence as the left pipe, ending in a manual head-hit effect. Entering Disabled plays the
 * burned clip, turns the ChamberBlower item off and stops the wind.
 */
using UnityEngine;
using System.Collections;

using MonsterLove.StateMachine;

public class mono_5_05_A_LungSmall : MonsterStateMachineBehaviour
{
    public enum State
    {
        Enabled,
        Disabled
    }

    bool turnOn;
    bool inWind = false;

    GameObject windTargetHelper;
    GameObject windTargetLeftHelper;
    GameObject windTargetRightHelper;
    public AnimationsFramework animations;

    AnimationsFramework animationsBlow;

    /// <summary>
    /// MonsterLove calls this on entering Enabled; it starts the idle loop.
    /// </summary>
    void Enabled_Enter()
    {
        StartCoroutine(IdleSequenceCoroutine());
    }

    void Disabled_Enter()
    {
        GameSceneManager.GetSceneWithName("Subroom_A_Inside").items["ChamberBlower"].GetComponent<item_5_05B_A_ChamberBlower>().animations.StartAnimation("off", false, 0, true);
        animations.StartAnimation("burned", false, 0, true);
        // Calling BlowerEndEvent directly stops the wind even if no blower_end event arrives.
        BlowerEndEvent();
    }


    void Awake()
    {
        // Registers the State enum with the state machine; ChangeState in Start depends on it.
        Initialize<State>();

        windTargetHelper = this.transform.FindChild("Helpers").FindChild("WindTargetHelper").gameObject;
        windTargetLeftHelper = this.transform.FindChild("Helpers").FindChild("WindTargetLeftHelper").gameObject;
        windTargetRightHelper = this.transform.FindChild("Helpers").FindChild("WindTargetRightHelper").gameObject;
        animationsBlow = transform.FindChild("Mesh").FindChild("spine_5_05B_A_blow_long").GetComponent<AnimationsFramework>();

        animations = GetComponent<AnimationsFramework>();
    }

    void Start()
    {
        // The wind follows the clip: these events fire from the lung's own animation.
        animations.AddEventCallback("blower_start", BlowerStartEvent);
        animations.AddEventCallback("blower_end", BlowerEndEvent);


        animationsBlow.LookForSkeletonAnimation();

        animationsBlow.meshRenderer.enabled = false;

        ChangeState(State.Enabled);
    }

    IEnumerator WindSequenceCoroutine()
    {
        inWind = true;

        // Unlike the left pipe, player movement is stopped before the pull.
        Globals.bulbBoy.StopMove(true);
        //stop bulbboy movement sound because it can continue after this line, since its async
        Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);

        //put below ground, so that the wind doesnt separate head and body
        Globals.bulbBoy.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, -3);

        //disable gravity
        float oldScale = Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        float time = 0;
        float flyTime = 1.5f;
        Vector3 start = Globals.bulbBoy.transform.position;
        Vector3 target = Globals.Vector3WithZ(windTargetHelper.transform.position, start.z);
        do
        {
            time += Time.deltaTime;

            // Eased over 1.5 s; at 0.75 s the player is halfway to the target.
            Vector3 p = start + (target - start) * iTween.easeInOutSine(0, 1, time / flyTime);
            Globals.bulbBoy.transform.position = p;

            if (!turnOn)
                break;

            yield return null;
        }
        while (time < flyTime);


        //let cursor be effected if no longer expected for changes by this script
        yield return new WaitForEndOfFrame();

        CursorManager.showCursor = true;

        //bulbBoy is now in the middle of the wind, now let cursor screen manager again (for test reasons)
        time = 0;
        start = Globals.bulbBoy.transform.position;

        float windCircleRadius = 0.2f;

        Vector3 startRot = Globals.bulbBoy.transform.rotation.eulerAngles;

        do
        {
            // Time runs ten times faster, so the y offset 0.2 times (cos - 1) swings from 0 to
            // -0.4 about every 0.63 s while the rotation gains 30 degrees per second.
            time += Time.deltaTime / 0.1f;

            Vector3 p = start;
            p.y = start.y + windCircleRadius * (Mathf.Cos(time) - 1);
            Globals.bulbBoy.transform.position = p;


            startRot.z += Time.deltaTime * 30f;

            Globals.bulbBoy.transform.rotation = Quaternion.Euler(startRot);

            if (!turnOn)
                break;

            yield return null;
        }
        //until any event
        while (!InputManager.click && Mathf.Abs(InputManager.analogStick.x) < 0.5f);

        // If the wind stopped during the pull or hover, the throw is skipped.
        if (turnOn)
        {
            CursorManager.showCursor = false;

            //flyAway
            int direction = 0;

            bool right = InputManager.mousePosition3D.x > Globals.bulbBoy.transform.position.x;
            // With a pad only a stick push above 0.5 means right; a click with a centred stick
            // throws left.
            if (UserInterfaceManager.playerUsingPad) right = InputManager.analogStick.x > 0.5f;

            if (right)
            {
                direction = 1;
                target = Globals.Vector3WithZ(windTargetRightHelper.transform.position, start.z);
            }

            else
            {
                direction = -1;
                target = Globals.Vector3WithZ(windTargetLeftHelper.transform.position, start.z);

                //inside bulbBoy
                Globals.bulbBoy.dreamHints.ForgetDream2("image_5_05B_hint02_lung");

            }

            //adjust because bulbBoy is now not ongorund but in wind
            target.y += Globals.bulbBoy.GetComponent<CircleCollider2D>().radius;



            start = Globals.bulbBoy.transform.position;
            time = 0;
            // One-second throw: x eases out and y eases in, curving the path.
            flyTime = 1;

            do
            {
                time += Time.deltaTime;

                Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);

                Vector3 p = start;
                p.x = start.x + (target.x - start.x) * iTween.easeOutCubic(0, 1, time / flyTime);
                p.y = start.y + (target.y - start.y) * iTween.easeInCubic(0, 1, time / flyTime);
                Globals.bulbBoy.transform.position = p;

                // Spin rate rises from 220 to 660 degrees per second on an ease-in; direction sets
                // its sign.
                startRot.z -= Time.deltaTime * direction * iTween.easeInCubic(220, 660, time / flyTime);

                Globals.bulbBoy.transform.rotation = Quaternion.Euler(startRot);

                yield return null;
            }
            while (time < flyTime);
        }

        //if player is suiciding, respawn at start
        Globals.bulbBoy.GetComponent<mono_HeadHitGroundObserver>().PlayHitManual(0.9f);

        Globals.bulbBoy.StopMove(true);
        //restore gravity
        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = oldScale;

        // Cleared last, so if the wind is still on and the player is within 1 unit, the next
        // Update starts a new run.
        inWind = false;
    }

    /// <summary>
    /// Every 6 s while Enabled, plays the non-looping clip and waits until it ends, so plays start
    /// 6 s plus the clip length apart.
    /// </summary>
    IEnumerator IdleSequenceCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(6);

            if ((State)GetState() == State.Enabled)
            {
                animations.StartAnimation("animation", false, 0, true);
                yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
            }
        }
    }

    void BlowerStartEvent()
    {
        turnOn = true;

        animationsBlow.meshRenderer.enabled = true;
        animationsBlow.StartAnimation("start", true, 0, true);
    }

    /// <summary>
    /// Wind off also breaks the pull and hover loops of a running sequence.
    /// </summary>
    void BlowerEndEvent()
    {
        turnOn = false;

        animationsBlow.meshRenderer.enabled = false;
        animationsBlow.StartAnimation("stop", true, 0, true);
    }

    void Update()
    {
        if (turnOn && !inWind)
            if (Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position) < 1)
                Globals.StartCoroutineWithCursorManagement(this, WindSequenceCoroutine());
    }
}
