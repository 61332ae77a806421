/*
 * Self-destroying dust puff. It is placed up to 7 units left or right of the CeilingTileHelper
 * object and given a random uniform scale of 1.2–1.6, mirrored half the time. After a random delay
 * of up to 1.5 s it plays its animation once and then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class mono_2_04_dust : MonoBehaviour {
    private static GameObject ceilingTileHelper;
    private AnimationsFramework animations;

    void Awake() {
        // The helper is cached in a static field, so GameObject.Find runs only while that field is
        // still null.
        if (ceilingTileHelper == null)
            ceilingTileHelper = GameObject.Find("CeilingTileHelper");

        animations = GetComponent<AnimationsFramework>();


    }

    void Start() {
        Vector3 offset = new Vector3(Random.Range(-7f, 7f), 0, 0);

        transform.position = ceilingTileHelper.transform.position + offset;

        float f = Random.Range(1.2f, 1.6f);
        Vector3 s = new Vector3(f, f, f);
        if (Random.Range(0, 100) < 50)
            s.x *= -1;
        transform.localScale = s;
		
        StartCoroutine(StartAnimationSequenceCoroutine());
    }

    IEnumerator StartAnimationSequenceCoroutine() {
        yield return new WaitForSeconds(Random.Range(0.0f, 1.5f));

        // The skeleton is looked up again right before the animation starts.
        animations.LookForSkeletonAnimation();
        animations.StartAnimation("animation");

        yield return new WaitForSeconds(animations.DurationToAnimationEnd());

        Destroy(gameObject);
    }

    void Update() {
    }
}
