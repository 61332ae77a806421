/*
 * A pooled acid bubble that grows on a helper object, then pops and hides itself. An enabled mesh
 * marks it as busy, so the manager can reuse any bubble whose mesh is off. Each instance takes a
 * sequential ID from a static counter when it wakes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class mono_5_05B_A_AcidBubble : MonoBehaviour
{
    MeshRenderer mesh;
    AnimationsFramework animations;
    Coroutine coroutine;
    GameObject helper;

    public static int acidBubbleID_Counter = 0;

    /// <summary>
    /// Sets the depth layer. With IDs 0, 1 and 2, bubbles sit at z offsets 0, -0.1 and -0.2 from
    /// their helper, so overlapping bubbles draw in a fixed order.
    /// </summary>
    public int acidBubbleID;

    void Awake()
    {
        acidBubbleID = acidBubbleID_Counter; 
        acidBubbleID_Counter++;
        var spine = transform.FindChild("spine_5_05B_A_acid_bubble").gameObject;
        mesh = spine.GetComponent<MeshRenderer>();
        animations = spine.GetComponent<AnimationsFramework>();
        mesh.enabled = false;
    }

    public void StartBubble(GameObject h, Vector3 offset)
    {
        // Any z the caller passes is replaced by this per-bubble layer.
        offset.z = -0.1f*acidBubbleID;
        coroutine = StartCoroutine(BubbleSequenceCoroutine(h, offset));
    }

    public void StopBubble()
    {
        StopCoroutine(coroutine);
        mesh.enabled = false;
    }

    public bool IsInUse()
    {
        return mesh.enabled;
    }

    /// <summary>
    /// During the grow phase the bubble is moved onto the helper each frame, so it follows a helper
    /// that moves. During pop it stays where it last was. Random.Range(1,6) on ints picks grow1 to
    /// grow5.
    /// </summary>
    IEnumerator BubbleSequenceCoroutine(GameObject h, Vector3 offset)
    {
        mesh.enabled = true;
        animations.SetStartPose();
        animations.SetTimeScale(UnityEngine.Random.Range(0.4f, 0.6f));
        animations.StartAnimation("grow"+ UnityEngine.Random.Range(1,6));
        float time = animations.DurationToAnimationEnd();

        do
        {
            time -= Time.deltaTime;
            this.transform.position = h.transform.position + offset;
            yield return null;
        }
        while(time>0.0f);

        animations.SetTimeScale(UnityEngine.Random.Range(0.4f, 0.6f));
        animations.StartAnimation("pop");

        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        mesh.enabled = false;
    }
}
