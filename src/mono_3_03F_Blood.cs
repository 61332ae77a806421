/*
 * Pooled blood drop. Awake hides its particle sprite and splash mesh. The sequence marks the
 * instance in use and throws the particle along an arc from a helper. It then plays a random
 * splash with a sound where the particle stopped, and frees the instance.
 */
using UnityEngine;
using System.Collections;

public class mono_3_03F_Blood : MonoBehaviour {

    GameObject blood;
    AnimationsFramework bloodSplash;
    public bool inUse = false;

	void Awake () {
        blood = transform.FindChild("image_3_03F_blood_paricle").gameObject;
        blood.gameObject.GetComponent<SpriteRenderer>().enabled = false;
     
        bloodSplash = transform.FindChild("spine_3_03F_blood_splash").gameObject.GetComponent<AnimationsFramework>();
        bloodSplash.gameObject.GetComponent<MeshRenderer>().enabled = false;
	}

    void Start() {
	}

    public IEnumerator StartBloodingSequenceCoroutine(GameObject bloodHelper, float dir) {
        inUse = true;

        Vector3 offset = Vector3.zero;
        Vector3 rot = Vector3.zero;

        transform.position = bloodHelper.transform.position;

        // Horizontal reach is about 5.2 units, varying by ±0.15 with time, and its side is set by
        // the sign of dir.
        float xOffset = -5.2f + 0.15f * Mathf.Sin(Time.time * 12.0f);
      
        // The arc stops at 98 to 100% of its length, so landing points vary slightly.
        float progressEnd = UnityEngine.Random.Range(0.98f, 1.0f);

        blood.gameObject.GetComponent<SpriteRenderer>().enabled = true;

        float progress = 0.0f;

        do {
            Globals.IncrementProgress(ref progress, 1.2f, -1);

            offset.x = xOffset * Mathf.Sin(Mathf.PI / 2.0f * progress) * dir;
            // y falls from 0 to -8.2 on a cosine curve: at progress 0.5 it is about -2.4.
            offset.y = 8.2f * (Mathf.Sin(Mathf.PI * (0.5f - progress / 2.0f)) - 1.0f);

            rot.z = 95.0f * progress;
            transform.rotation = Quaternion.Euler(rot);

            transform.position = bloodHelper.transform.position + offset;

            yield return null;
        } while (progress < progressEnd);

        blood.gameObject.GetComponent<SpriteRenderer>().enabled = false;

        bloodSplash.SetStartPose();
        bloodSplash.StartAnimation("splash" + UnityEngine.Random.Range(1, 4), false, 0, true);
        bloodSplash.gameObject.transform.position = bloodHelper.transform.position + offset;

        yield return null;

        // The mesh becomes visible one frame after the splash animation has been started.
        bloodSplash.gameObject.GetComponent<MeshRenderer>().enabled = true;

        Globals.soundSystem.PlayManual("Blood Splat", gameObject, 1);

        yield return new WaitForSeconds(bloodSplash.DurationToAnimationEnd(0));

        bloodSplash.gameObject.GetComponent<MeshRenderer>().enabled = false;

        // Cleared only after the splash ends, so the pool cannot reuse the instance mid-splash.
        inUse = false;
    }

    void Update () {	
	}
}
