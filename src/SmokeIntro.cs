/*
 * Drifts one smoke puff upward from the parent's origin at 0.15 units per second, starts the
 * animation of its 'dymek' child on the first frame, and destroys itself after five seconds.
 */
using UnityEngine;

public class SmokeIntro : MonoBehaviour
{
    Vector3 position;
    Vector3 scale;
    Vector3 rotation;

    float posY;

    Vector3 speed;
    float angleSpeed;

    float amplitudeY;
    float frequencyY;

    float offsetY;
    float time;

    void Start()
    {
        scale.x = scale.y = scale.z = 1;
        transform.localScale = scale;
        rotation.x = 0;
        rotation.y = 0;
        rotation.z = 0;

        speed.y = 0.15f;

        amplitudeY = 0.7f * scale.x;
        frequencyY = scale.x * 0.3f;

        transform.position = Vector3.zero;
    }

    void Update()
    {
        // time is still exactly 0 only on the first Update, before it is increased below, so the
        // animation starts once.
        if (time == 0)
        {
            GameObject dymek = transform.FindChild("dymek").gameObject;
            AnimationsFramework af = dymek.GetComponent<AnimationsFramework>();
            af.StartAnimation("animation", false, 0, true);
        }

        time += Time.deltaTime;

        position.y += speed.y * Time.deltaTime;

        if (time > 5)
        {
            Destroy(gameObject);
            return;
        }

        transform.localPosition = position;
    }
}
