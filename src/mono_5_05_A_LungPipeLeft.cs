/*
 * While blowing is on, a player within 0.5 units is caught by a wind coroutine that pulls them to
 * the wind target, bobs and spins them until a click or a firm stick push, then throws them toward
 * the left or right target. Gravity is off for the sequence and restored at the end, and inWind
 * stops Update from starting a second run. Turning blowing off mid-sequence cuts the pull or hover
 * short and skips the throw.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05_A_LungPipeLeft : MonoBehaviour
{
    /// <summary>
    /// Read every frame by the wind loops, which break out when it turns false.
    /// </summary>
    bool turnOn;
    bool inWind = false;

    GameObject windTargetHelper;
    GameObject windTargetLeftHelper;
    GameObject windTargetRightHelper;

    AnimationsFramework animationsBlow;

    void Awake()
    {
        windTargetHelper = this.transform.FindChild("Helpers").FindChild("WindTargetHelper").gameObject;
        windTargetLeftHelper = this.transform.FindChild("Helpers").FindChild("WindTargetLeftHelper").gameObject;
        windTargetRightHelper = this.transform.FindChild("Helpers").FindChild("WindTargetRightHelper").gameObject;
        animationsBlow = transform.FindChild("Mesh").FindChild("spine_5_05B_A_blow_short").GetComponent<AnimationsFramework>();
    }

    void Start()
    {
        animationsBlow.LookForSkeletonAnimation();

        animationsBlow.meshRenderer.enabled = false;
    }

    IEnumerator WindSequenceCoroutine()
    {
        // Set first so Update starts no second copy while this one runs.
        inWind = true;

        //stop bulbboy movement sound because it can continue after this line, since its async
        Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);

        //put below ground, so that the wind doesnt separate head and body
        Globals.bulbBoy.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, -3);

        //disable gravity
        float oldScale = Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale;
        // No gravity and zero velocity keep physics from pulling the player off the scripted path.
        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        float time = 0;
        float flyTime = 1.5f;
        Vector3 start = Globals.bulbBoy.transform.position;
        Vector3 target = Globals.Vector3WithZ(windTargetHelper.transform.position, start.z);
        do
        {
            time += Time.deltaTime;

            Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);

            // Eased over 1.5 s; at 0.75 s the factor is 0.5, halfway to the target.
            Vector3 p = start + (target - start) * iTween.easeInOutSine(0, 1, time / flyTime);
            Globals.bulbBoy.transform.position = p;

            if (!turnOn)
                break;

            yield return null;
        }
        while (time < flyTime);

        //let cursor be effected if no longer expected for changes by this script
        yield return new WaitForEndOfFrame();
        
        // The cursor stays shown through the hover, when the mouse x relative to the player
        // decides the throw side.
        CursorManager.showCursor = true;

        //bulbBoy is now in the middle of the wind, now let cursor screen manager again (for test reasons)
        time = 0;
        start = Globals.bulbBoy.transform.position;

        float windCircleRadius = 0.2f;

        Vector3 startRot = Globals.bulbBoy.transform.rotation.eulerAngles;

        do
        {
            // Time runs ten times faster, so the bob repeats about every 0.63 s: the offset is 0
            // at time 0 and -0.4 at pi, the lowest point.
            time += Time.deltaTime / 0.1f;

            Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);

            Vector3 p = start;
            p.y = start.y + windCircleRadius * (Mathf.Cos(time) - 1);
            Globals.bulbBoy.transform.position = p;


            // Slow spin of 30 degrees per second while hovering.
            startRot.z += Time.deltaTime * 30;

            Globals.bulbBoy.transform.rotation = Quaternion.Euler(startRot);

            if (!turnOn)
                break;

            yield return null;
        }
        //until any event
        while (!InputManager.click && Mathf.Abs(InputManager.analogStick.x) < 0.5f);

        if (turnOn)
        {
          
            CursorManager.showCursor = false;

            //flyAway
            int direction = 0;

            bool right = InputManager.mousePosition3D.x > Globals.bulbBoy.transform.position.x;
            // With a pad only a stick push above 0.5 means right; a click with a centred stick or
            // a left push throws left.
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
                Globals.bulbBoy.dreamHints.ForgetDream2("image_5_05B_hint03_kidney");
            }

            //adjust because bulbBoy is now not ongorund but in wind
            target.y += Globals.bulbBoy.GetComponent<CircleCollider2D>().radius;


            start = Globals.bulbBoy.transform.position;
            time = 0;
            // One-second throw: x eases out and y eases in, so the path curves.
            flyTime = 1;

            do
            {
                // This loop does not check turnOn, so a started throw finishes.
                time += Time.deltaTime;

                Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);

                Vector3 p = start;
                p.x = start.x + (target.x - start.x) * iTween.easeOutCubic(0, 1, time / flyTime);
                p.y = start.y + (target.y - start.y) * iTween.easeInCubic(0, 1, time / flyTime);
                Globals.bulbBoy.transform.position = p;

                // Spin rate rises from 220 to 660 degrees per second along an ease-in curve;
                // direction sets its sign.
                startRot.z -= Time.deltaTime * direction * iTween.easeInCubic(220, 660, time / flyTime);

                Globals.bulbBoy.transform.rotation = Quaternion.Euler(startRot);

                yield return null;
            }
            while (time < flyTime);
        }

        //if player is suiciding, respawn at start
        Globals.bulbBoy.StopMove(true);

        //restore gravity
        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = oldScale;

        // Cleared last, so if blowing is still on and the player is within 0.5 units, the next
        // Update starts a new run.
        inWind = false;
    }

    public void SetBlowState(bool b)
    {
        turnOn = b;

        if (turnOn)
        {
            animationsBlow.meshRenderer.enabled = true;
            animationsBlow.StartAnimation("start", true, 0, true);
        }
        else
        {
            animationsBlow.meshRenderer.enabled = false;
            animationsBlow.StartAnimation("stop", true, 0, true);
        }
    }

    void Update()
    {
        if (turnOn && !inWind)
            if (Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position) < 0.5f)
                Globals.StartCoroutineWithCursorManagement(this, WindSequenceCoroutine());

    }

}
