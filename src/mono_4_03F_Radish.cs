/*
 * Moves the radius along the iTween path RadishPath, looping every 40 seconds, while a coroutine
 * replays its one-shot fly_loop3 animation back to back.
 */
using UnityEngine;
using System.Collections;

public class mono_4_03F_Radish : MonoBehaviour {
    
    AnimationsFramework animations;
    float progress;

    void Awake() {
        animations = GetComponent<AnimationsFramework>();
    }

    IEnumerator AnimationsSequenceCoroutine() {
        animations.SetTimeScale(1.0f);
        while (true) {
            animations.StartAnimation("fly_loop3", false, 0, true);
            yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        }
    }

	void Start () {
        animations.LookForSkeletonAnimation();
        StartCoroutine(AnimationsSequenceCoroutine());
	}

    void Update() {     
        // Adds a fortieth of the elapsed time, e.g. 0.5 after 20 s; once past 1 it snaps to 0 and
        // the lap restarts.
        progress += Time.deltaTime/40.0f;
        if (progress > 1.0f) progress = 0f;
        iTween.PutOnPath(gameObject, iTweenPath.GetPath("RadishPath"), progress);
    }
}
