/*
 * Falling ceiling tile. It spawns up to 7 units left or right of CeilingTileHelper, away from the
 * hero, with a random scale of 0.95–1.05, mirrored half the time. After up to 1 s it plays its
 * animation once and then destroys itself. Its hit_the_floor event plays a break sound.
 */
using UnityEngine;
using System.Collections;

public class mono_2_04_tile : MonoBehaviour {
    /// <summary>
    /// Shared by all tiles; GameObject.Find runs only while it is still null.
    /// </summary>
    private static GameObject ceilingTileHelper;
    private AnimationsFramework animations;

    void Awake() {
        if (ceilingTileHelper == null)
            ceilingTileHelper = GameObject.Find("CeilingTileHelper");

        animations = GetComponent<AnimationsFramework>();

        // The sound is tied to the animation event, so it plays at the landing frame rather than
        // at spawn.
        animations.AddEventCallback("hit_the_floor", SoundEvent);
    }

    void SoundEvent() {
        // Picks the first tile sound not already playing; if both are playing, no new sound
        // starts.
        if (!Globals.soundSystem.IsPlayingManual("Tile_break1")) {
            Globals.soundSystem.PlayManual("Tile_break1");
        } else if (!Globals.soundSystem.IsPlayingManual("Tile_break2")) {
            Globals.soundSystem.PlayManual("Tile_break2");
        } else if (!Globals.soundSystem.IsPlayingManual("Tile_break2")) {
            Globals.soundSystem.PlayManual("Tile_break2");
        }
    }

    void Start() {
        Vector3 offset = Vector3.zero;
        bool offsetObtained = false;

        do {
            offset.x = Random.Range(-7f, 7f);

            // Rerolls the offset until the tile lands more than 2.1 units horizontally from the
            // hero. Example: with the helper at x = 0 and the hero at x = 1, offset 2 lands at 1
            // and is rejected, while offset -3 lands at -3, 4 units away, and is accepted.
            if (Mathf.Abs(ceilingTileHelper.transform.position.x + offset.x - Globals.bulbBoy.transform.position.x) > 2.1f) {
                offsetObtained = true;
            }
        } while (!offsetObtained);

        transform.position = ceilingTileHelper.transform.position + offset;

		float f = Random.Range(0.95f, 1.05f);
		Vector3 s = new Vector3(f, f, f);
        if (Random.Range(0, 100) < 50)
            s.x *= -1;
        transform.localScale = s;

		StartCoroutine(StartAnimationSequenceCoroutine());
    }

	IEnumerator StartAnimationSequenceCoroutine() {
        yield return new WaitForSeconds(Random.Range(0,1.0f));

        animations.LookForSkeletonAnimation();
        animations.StartAnimation("animation");

        yield return new WaitForSeconds(animations.DurationToAnimationEnd());

		Destroy(gameObject);
	}

    void Update() {
    }
}
