/*
 * A deadly wind pipe: while blowing, a player within 0.7 units has physics suspended and is pulled
 * into the wind target over 1 s, the death clip and game-over sequence start near the end of the
 * pull, and blood drop particles then spawn at a slowing rate. SetBlowState sets turnOn and the
 * blow clip; turning blowing off during the pull ends it early, after which physics is restored
 * and inWind cleared.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05_A_LungPipeRight : MonoBehaviour
{
    bool turnOn;
    bool inWind = false;

    GameObject windTargetHelper;

    AnimationsFramework animationsBlow;

    mono_5_05B_A_BloodDropParticleManager bloodDropParticleManager;


    void Awake()
    {
        windTargetHelper = this.transform.FindChild("Helpers").FindChild("WindTargetHelper").gameObject;
        animationsBlow = transform.FindChild("Mesh").FindChild("spine_5_05B_A_blow_short").GetComponent<AnimationsFramework>();
        bloodDropParticleManager = transform.FindChild("BloodDropParticlesManager").GetComponent<mono_5_05B_A_BloodDropParticleManager>();
    }

    void Start()
    {
        animationsBlow.LookForSkeletonAnimation();

        animationsBlow.meshRenderer.enabled = false;
    }

    void StartDeathAnimation()
    {
        // Rotation is reset before the non-looping death_spike clip starts.
        Globals.bulbBoy.transform.localRotation = Quaternion.identity;
        Globals.bulbBoy.animations.StartAnimation("death_spike", false, 0, true);
    }

    IEnumerator WindSequenceCoroutine()
    {
        inWind = true;

        //bulbBoy in wind
        Globals.bulbBoy.StopMove(true);

        //stop bulbboy movement sound because it can continue after this line, since its async
        Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);

        //put below ground, so that the wind doesnt separate head and body
        Globals.bulbBoy.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, -3);

        //disable gravity
        float oldScale = Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = true;
        // Gravity, rotation and collisions are all suspended so the scripted path is followed
        // exactly.
        Globals.bulbBoy.GetComponent<CircleCollider2D>().enabled = false;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        float time = 0;
        float flyTime = 1;
        Vector3 start = Globals.bulbBoy.transform.position;
        Vector3 target = Globals.Vector3WithZ(windTargetHelper.transform.position, start.z);

        bool animationStarted = false;

        do
        {
            time += Time.deltaTime;

            Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound);

            // Ease-in, so the pull speeds up toward the target.
            Vector3 p = start + (target - start) * iTween.easeInSine(0, 1, time / flyTime);
            Globals.bulbBoy.transform.position = p;

            // At 90% of the pull, 0.9 s in, the death clip and game-over sequence start; the flag
            // keeps this to once.
            if (!animationStarted && time / flyTime > 0.9f)
            {
                animationStarted = true;
                StartDeathAnimation();
                EventDeath();
            }

            if (!turnOn)
                break;

            yield return null;
        }
        while (time < flyTime);

        // A pull cut short before 90% still plays the death clip but skips EventDeath.
        if (!animationStarted)
        {
            StartDeathAnimation();
        }

        if (turnOn)
        {
            // Quarter-second pause before the first blood drop.
            yield return new WaitForSeconds(0.25f);

            //start particles
            Vector3 pos = transform.FindChild("Helpers").FindChild("BloodDropHelper").position;
            Vector3 off = Vector3.zero;

            float freq = 0.1f;
            float tolerance = 0.0003f;//tolerate this frequencie when updating

            while (true)
            {
                // Each drop jitters up to 0.05 units up or down from the helper.
                off.y = Random.Range(-0.05f,0.05f);
                bloodDropParticleManager.StartParticle(pos+off);

                // The wait varies only by 0.03% either way around freq.
                yield return new WaitForSeconds(Random.Range(freq - tolerance * freq, freq + tolerance * freq));

                // The interval grows 1.4 times per drop, 0.1, 0.14, 0.196 s and so on, hitting the
                // 4 s cap after 11 drops.
                freq *= 1.4f;

                if (freq > 4)
                    freq = 4;
            }
        }

        //if player is suiciding, respawn at start
        Globals.bulbBoy.StopMove(true);
        //restore gravity
        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = oldScale;
        // Undoes the physics suspension set at the start.
        Globals.bulbBoy.GetComponent<Rigidbody2D>().fixedAngle = false;
        Globals.bulbBoy.GetComponent<CircleCollider2D>().enabled = true;

        // Cleared last so Update can start the sequence again.
        inWind = false;
    }

    void EventDeath()
    {
        // Starts the player's game-over coroutine through the cursor-managing starter.
        Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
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
            if (Globals.Vector3DistanceXY(Globals.bulbBoy.transform.position, transform.position) < 0.7f)
                Globals.StartCoroutineWithCursorManagement(this, WindSequenceCoroutine());

    }

}
