/*
 * Plays a urine-stream effect. A coroutine shows the stream sprite and moves and rotates this
 * object along an arc that starts at a helper's position. It then hides the sprite and plays a
 * random splash animation where the arc ended. The public inUse flag is set while the coroutine
 * runs and cleared only after the splash finishes. Awake must run before the coroutine, because it
 * finds both children and hides their renderers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mono_3_03F_Urine : MonoBehaviour
{
    private GameObject urine;
    private AnimationsFramework urineSplash;
    public bool inUse = false;

    private void Awake()
    {
        urine        = transform.FindChild("image_3_03F_urine_paricle").gameObject;
        urine.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        urineSplash  = transform.FindChild("spine_3_03F_urine_splash").gameObject.GetComponent<AnimationsFramework>();
        urineSplash.gameObject.GetComponent<MeshRenderer>().enabled = false;
    }

    private void Start()
    {
    }

    public IEnumerator StartPissSequenceCoroutine(GameObject urineHelper)
    {
        inUse = true;
        Vector3 offset = Vector3.zero;
        Vector3 rot    = Vector3.zero;
        transform.position = urineHelper.transform.position;
        // swing is the horizontal reach of the arc. Time.time is sampled once here, so the reach
        // stays fixed for this run and falls between -3.1 and -2.9.
        float swing = -3.0f + 0.1f * Mathf.Sin(Time.time * 12.0f);
        // The stream stops somewhere between 90% and 100% of the arc, so the splash point varies
        // from run to run.
        float progressEnd = Random.Range(0.9f, 1.0f);

        urine.gameObject.GetComponent<SpriteRenderer>().enabled = true;
        float progress = 0.0f;
        do
        {
            Globals.IncrementProgress(ref progress, 1.2f, -1.0f);
            // offset.x grows with sin(pi/2·p) and takes the sign of bulbBoy's facing. offset.y
            // equals 4·(cos(pi·p/2) − 1), which falls from 0 at p=0 to −4 at p=1; for example,
            // p=0.5 gives about −1.17.
            offset.x = swing * Mathf.Sin(Mathf.PI / 2.0f * progress) * Mathf.Sign(Globals.bulbBoy.transform.localScale.x);
            offset.y = 4.0f * (Mathf.Sin(Mathf.PI * (0.5f - progress / 2.0f)) - 1.0f);
            rot.z    = 95.0f * progress;
            transform.rotation = Quaternion.Euler(rot);
            transform.position = urineHelper.transform.position + offset;
            yield return null;
        } while (progress < progressEnd);

        urine.gameObject.GetComponent<SpriteRenderer>().enabled = false;

        urineSplash.SetStartPose();
        urineSplash.StartAnimation("splash" + Random.Range(1, 4));
        // The splash is placed at the last offset the loop reached, which is the end of the arc.
        urineSplash.gameObject.transform.position = urineHelper.transform.position + offset;

        yield return null;
        urineSplash.gameObject.GetComponent<MeshRenderer>().enabled = true;
        // inUse stays true until the splash animation's remaining time has passed.
        yield return new WaitForSeconds(urineSplash.DurationToAnimationEnd());
        urineSplash.gameObject.GetComponent<MeshRenderer>().enabled = false;
        inUse = false;
    }

    void Update()
    {
    }
}
