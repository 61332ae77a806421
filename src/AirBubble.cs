/*
 * Drives one pooled bubble. StartBubble sets its position, size, rise speed and pop height. Update
 * then shows the bubble and lifts it each frame. A coroutine plays the pop animation, hides the
 * bubble and frees it for reuse. The use flag marks the bubble as taken, and SetMesh must supply
 * the renderer before Start runs, because Start and Update both read it.
 */
using System;
using System.Collections;
using UnityEngine;

public class AirBubble : MonoBehaviour
{
    private AnimationsFramework af;
    private Vector3 startPosition;
    private Vector3 offset = new Vector3();
    private Vector3 speed = new Vector3();
    private float distance;
    private int type;
    public bool use;
    private MeshRenderer meshRenderer;
    private bool popInProgress;

    private void Start()
    {
        use = false;
        af = meshRenderer.GetComponent<AnimationsFramework>();
        af.LookForSkeletonAnimation();
    }

    public void SetMesh(MeshRenderer mr)
    {
        meshRenderer = mr;
    }

    public void StartBubble(Vector3 pos, float dx, float d = 0.0f, float bb_z_offset = -0.01f, float multipliyScale = 1)
    {
        use = true;
        offset = Vector3.zero;
        startPosition = pos;
        if (Globals.bulbBoy != null)
            startPosition.z = Globals.bulbBoy.transform.position.z + bb_z_offset;
        // Draws 1 to 5 and folds 4 and 5 into 1, so type 1 comes up three times in five and types
        // 2 and 3 once each; the number prefixes the animation names.
        type = UnityEngine.Random.Range(1, 6);
        if (type > 3)
            type = 1;
        float scale = UnityEngine.Random.Range(0.8f, 1.2f) * multipliyScale;
        transform.localScale = new Vector3(scale, scale, scale);
        // Smaller bubbles rise faster: scale 0.8 gives 1.0 units per second, scale 1.2 about 0.67.
        speed.y = 0.8f / scale;
        distance = d;
        // With no height given, a random height from 1.5 to 4 is used, unless a ray cast upward
        // from 0.72 above the start hits the larva ground collider within 16 units; then the
        // height becomes the hit distance plus 0.05.
        if (d == 0.0)
        {
            Vector3 origin = startPosition;
            origin.y += 0.72f;
            distance = UnityEngine.Random.Range(1.5f, 4f);
            RaycastHit2D raycastHit2D = Physics2D.Raycast(origin, (Vector3.up), 16f);
            if (raycastHit2D.collider != null && raycastHit2D.collider.gameObject == item_3_01_Larva.groundCollider)
                distance = raycastHit2D.distance + 0.05f;
        }
        // Halving gives a horizontal drift in [-dx/2, dx/2]; for example, dx 2 gives -1 to 1.
        dx /= 2f;
        offset.x = UnityEngine.Random.Range(-dx, dx);
    }

    private IEnumerator StartBubblePopSequenceCoroutine()
    {
        popInProgress = true;
        af.StartAnimation(type + "bubble_pop");
        yield return new WaitForSeconds(af.DurationToAnimationEnd());
        use = false;
        meshRenderer.enabled = false;
        popInProgress = false;
    }

    private void Update()
    {
        if (!use)
            return;
        bool wasHidden = false;
        if (!meshRenderer.enabled)
            wasHidden = true;
        meshRenderer.enabled = true;
        if (wasHidden)
        {
            af.SetStartPose();
            af.StartAnimation(type + "bubble_idle", true);
        }
        if (!popInProgress)
            offset += speed * Time.deltaTime;
        // The pop starts at 90% of the height: with distance 2 at 0.8 units per second, it starts
        // after 2.25 seconds. popInProgress stops both the rise and any second pop start.
        if (!popInProgress && offset.y > distance * 0.9f)
            StartCoroutine(StartBubblePopSequenceCoroutine());
        transform.position = startPosition + offset;
    }
}
