/*
 * Moves the bubble upward at a random speed and gives it a random scale. After it passes y 9.5 and
 * waits a random pause, it respawns at a new random x at its start height. Its idle animation
 * plays once and is restarted whenever no animation is playing.
 */
using System.Collections;
using UnityEngine;

public class mono_3_04B_A_Bubble : MonoBehaviour
{
    AnimationsFramework animations;

    Vector3 startPosition;
    Vector3 position;
    float speed = 1.0f;

    void Awake()
    {
        animations = GetComponent<AnimationsFramework>();
        startPosition = transform.position;
    }

    void RandomBubblePosition()
    {
        position = startPosition;
        // X is set as an absolute value from 88 to 112, not relative to the start position, while
        // y and z come from startPosition.
        position.x = 100.0f + Random.Range(-12.0f, 12.0f);

        speed = Random.Range(1.2f, 2.0f);

        float scale = Random.Range(0.7f, 1.1f);
        transform.localScale = new Vector3(scale, scale, scale);
    }

    IEnumerator IdleSequenceCoroutine()
    {
        animations.StartAnimation("idle", false, 0, true);
        RandomBubblePosition();
        while (true)
        {
            position.y += speed * Time.deltaTime;
            transform.position = position;

            if (position.y > 9.5f)
            {
                // During this pause of up to 2 s, the bubble holds still above 9.5.
                yield return new WaitForSeconds(Random.Range(0.0f, 2.0f));
                RandomBubblePosition();
            }

            if (animations.skeletonAnimation.AnimationName == null || animations.skeletonAnimation.AnimationName == string.Empty)
            {
                animations.StartAnimation("idle", false, 0, true);
            }

            yield return null;
        }
    }

    void Start()
    {
        StartCoroutine(IdleSequenceCoroutine());
    }
}
