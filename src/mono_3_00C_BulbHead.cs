/*
 * After a 3.2-second delay, moves the object from its start position toward the FallHelper
 * position by a factor, value. During the first fifth of progress, value eases up toward 0.65
 * while a bubble is emitted every 0.2 seconds; after that, Globals.IncrementProgress drives value.
 */
using UnityEngine;

public class mono_3_00C_BulbHead : MonoBehaviour
{
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Vector3 position;
    private float progress;
    private float value;
    private float delay = 3.2f;
    private float bubbleTime = 0.2f;

    private void Start()
    {
        startPosition = transform.position;
        position = startPosition;
        targetPosition = GameSceneManager.mainScene.globalHelpers["FallHelper"].transform.position;
        progress = 0.0f;
        LightManager lightManager = transform.FindChild("Light").GetComponent<LightManager>();
        lightManager.StartScale(10f, 0f);
        lightManager.StartScale(8f, 4f);
    }

    private void Update()
    {
        delay -= Time.deltaTime;
        if (delay > 0.0)
            return;
        // Progress goes from 0 to 1 over 16 seconds.
        Globals.IncrementProgress(ref progress, 16f, -1f);
        float maxValue = 0.65f;
        float riseEnd = 0.2f;
        if (progress < riseEnd)
        {
            // The sine reaches 0.9 of a quarter turn at riseEnd, so value tops out at 0.65 ×
            // sin(0.45π) ≈ 0.642 rather than 0.65.
            value = maxValue * Mathf.Sin(1.5707964f * progress / riseEnd * 0.9f);
            bubbleTime -= Time.deltaTime;
            if (bubbleTime < 0.0)
            {
                bubbleTime = 0.2f;
                float angle = UnityEngine.Random.Range(-180f, 0.0f);
                Vector3 direction = Vector3.zero;
                direction.x = Mathf.Cos(angle);
                direction.y = Mathf.Sin(angle);
                // Each bubble spawns 0.8 units from the head along the drawn direction.
                AirBubblesManager.CreateBubble(transform.position + 0.8f * direction, 0.0f, UnityEngine.Random.Range(3f, 6f), 0.05f, 1.2f);
            }
        }
        else
        {
            Globals.IncrementProgress(ref value, 30f, -1f);
        }
        // A value of 0.5 puts the object halfway between its start and FallHelper.
        transform.position = startPosition + (targetPosition - startPosition) * value;
    }
}
