/*
 * Loops forever on track 0, each time playing one randomly chosen non-looping idle animation and
 * waiting for it to end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mono_3_04B_A_Anemone : MonoBehaviour
{
    AnimationsFramework animations;

    void Awake()
    {
        animations = GetComponent<AnimationsFramework>();
    }

    IEnumerator IdleSequenceCoroutine()
    {
        while (true)
        {
            // Random.Range with ints excludes the upper bound, so r runs from 1 to 4.
            int r = Random.Range(1, 5);
            animations.StartAnimation("idle" + r, false, 0, true);
            yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        }
    }

    void Start()
    {
        StartCoroutine(IdleSequenceCoroutine());
    }
}
