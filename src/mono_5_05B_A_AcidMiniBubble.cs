/*
 * A pooled mini acid bubble that grows and pops at a fixed world point. An enabled mesh marks it
 * as busy, which lets callers of the manager's GetAcidMiniBubble pick an idle one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class mono_5_05B_A_AcidMiniBubble : MonoBehaviour
{
    MeshRenderer mesh;
    AnimationsFramework animations;
    Coroutine coroutine;
    GameObject helper;

    void Awake()
    {
        var spine = transform.FindChild("spine_5_05B_A_acid_bubble").gameObject;
        mesh = spine.GetComponent<MeshRenderer>();
        animations = spine.GetComponent<AnimationsFramework>();
        mesh.enabled = false;
    }

    /// <summary>
    /// The argument is used as an absolute world position, not as an offset from a helper.
    /// </summary>
    public void StartMiniBubble(Vector3 offset)
    {
        coroutine = StartCoroutine(MiniBubbleSequenceCoroutine(offset));
    }

    public void StopMiniBubble()
    {
        StopCoroutine(coroutine);
        mesh.enabled = false;
    }

    public bool IsInUse()
    {
        return mesh.enabled;
    }

    /// <summary>
    /// Grows at 1.2 to 1.7 times speed, so it appears faster than a normal bubble, but pops at the
    /// same 0.4 to 0.6 speed. Its position is reassigned every frame, which pins it in place even
    /// if its parent moves.
    /// </summary>
    IEnumerator MiniBubbleSequenceCoroutine(Vector3 pos)
    {
        mesh.enabled = true;
        animations.SetStartPose();
        animations.SetTimeScale(UnityEngine.Random.Range(1.2f, 1.7f));
        animations.StartAnimation("grow"+ UnityEngine.Random.Range(1,6));
        float time = animations.DurationToAnimationEnd();

        do
        {
            time -= Time.deltaTime;
            this.transform.position = pos;
            yield return null;
        }
        while(time>0.0f);

        animations.SetTimeScale(UnityEngine.Random.Range(0.4f, 0.6f));
        animations.StartAnimation("pop");

        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        // Hiding the mesh is what returns the bubble to the pool.
        mesh.enabled = false;
    }
}
