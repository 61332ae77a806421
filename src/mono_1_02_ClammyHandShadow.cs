/*
 * Plays a one-off pass of the clammy hand's shadow. The spine mesh is hidden from Start until
 * StartFirstClammyHand runs the coroutine, which shows the mesh, plays the intro clips, slides the
 * object left and then hides it again.
 */
using UnityEngine;

public class mono_1_02_ClammyHandShadow : MonoBehaviour
{
    AnimationsFramework animations;

    void Awake()
    {
        animations = transform.FindChild("spine_1_02_clammy_hand").GetComponent<AnimationsFramework>();
    }

    void Start()
    {
        animations.meshRenderer.enabled = false;
    }

    public void StartFirstClammyHand()
    {
        Globals.StartCoroutineWithCursorManagement(this, StartFirstClammyHandSequenceCoroutine());
    }

    System.Collections.IEnumerator StartFirstClammyHandSequenceCoroutine()
    {
        yield return null;
        animations.meshRenderer.enabled = true;
        animations.StartAnimation("intro_start", false, 0, true);
        // The intro clip gets a fixed five seconds before the loop replaces it, whatever the
        // clip's own length.
        yield return new WaitForSeconds(5f);
        animations.StartAnimation("intro_loop", true, 0, true);

        float progress = 0f;
        Vector3 startPos = transform.position;
        Vector3 offset = Vector3.zero;
        do
        {
            Globals.IncrementProgress(ref progress, 3f);
            // The offset grows with progress, so at progress 0.5 the shadow sits 5 units left of
            // its start and at 1 it ends 10 units left.
            offset.x = -10f * progress;
            transform.position = startPos + offset;

            yield return null;
        } while (progress < 1f);
        animations.StopAnimations();
        animations.meshRenderer.enabled = false;
    }

    void Update()
    {

    }
}
