/*
 * Drives the ceiling lamp. Each frame it checks whether any moth is near the bulb helper and, if
 * so, plays hit animations. It sets the static lighting flag only when the switch is on and the
 * cables conduct. On the frames lighting changes, it swaps the skin, fades the light and turns on
 * the obstacles. While lit, it fires random light shocks.
 */
using UnityEngine;

public class item_5_02_Lamp : AItem
{
	/// <summary>
	/// Static so other items, such as the right snot mound, can read whether the lamp is lit; it is
	/// reset in AwakeItem.
	/// </summary>
	public static bool lighting = false;

	private npc_5_02_Moths mothsObject;
	private GameObject bulbHelper;
	/// <summary>
	/// Each "Old" value holds the previous frame's state, so changes are detected as edges.
	/// </summary>
	private bool mothsAround, mothsAroundOld;
	private float time;
	[SerializeThis]
	private GameObject lampObstacle1;
	[SerializeThis]
	private GameObject lampObstacle2;
	private mono_5_02_MothdogFearObject fearObject;
	private float flashTime;
	private bool lightingOld;
	private bool lampHintForgetten;

	private void OnLogic() {
		mothsAround = false;
		foreach (npc_5_02_Moths.Moth moth in mothsObject.moths) {
			// Any moth near the bulb counts; the hint is forgotten only the first time.
			if (Globals.Vector3DistanceXY(moth.gameObject.transform.position, bulbHelper.transform.position) < 0.5f) {
				if (!lampHintForgetten) {
					Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint02_moths_to_bulb");
					lampHintForgetten = true;
				}
				mothsAround = true;
				break;
			}
		}
		if (mothsAround) {
			time += Time.deltaTime;
			if (time > 0.5f) {
				time = 0;
				// Random.Range(0, 100) yields 0 to 99, so the rand < 100 test passes on every
				// half-second tick; a hit starts only when no animation is playing.
				int rand = Random.Range(0, 100);
				if (!mothsAroundOld) {
					rand = 0;
				}
				if (rand < 100 && (animations.skeletonAnimation.AnimationName == null || animations.skeletonAnimation.AnimationName == string.Empty)) {
					if (Random.Range(0, 2) == 0) {
						animations.StartAnimation("hit", false, 0, true);
					}
					else {
						animations.StartAnimation("hit2", false, 0, true);
					}
				}
			}
		}
		else if (mothsAroundOld) {
			// This plays once, on the frame the last moth leaves the bulb.
			animations.StartAnimation("last_hit", false, 0, true);
		}
		else if (animations.skeletonAnimation.AnimationName == null || animations.skeletonAnimation.AnimationName == string.Empty) {
			animations.StartAnimation("idle", false, 0, true);
		}
		// The fear collider is disabled every frame and re-enabled only when lit, so it follows
		// the lighting state without extra flags.
		fearObject.Disable();
		lighting = false;
		if (scene.GetComponent<scene_5_02_Main>().lampSwitch.turnOn && scene.GetComponent<scene_5_02_Main>().cables.conduct) {
			lighting = true;
			fearObject.Enable();
		}
		// These steps run only on the frame the lamp turns on: hint removal, fade in and both
		// obstacles.
		if (lighting && !lightingOld) {
			animations.SetSkin("on");
			Globals.bulbBoy.dreamHints.ForgetDream("image_5_02B_hint01_fix_bulb");
			lightManager.StartFadeIn(0.06f, iTween.EaseType.linear, 0);
			lampObstacle1.SetActive(true);
			lampObstacle2.SetActive(true);
		}
		if (!lighting && lightingOld) {
			animations.SetSkin("default");
			lightManager.StartFadeOut(0.06f, iTween.EaseType.linear, 0);
		}
		lightingOld = lighting;
		if (lighting) {
			// flashTime is 0 on the first lit frame, so a shock fires at once; later ones follow
			// every 1 to 6 seconds, and resetting to 0 when dark repeats this on relight.
			flashTime -= Time.deltaTime;
			if (flashTime < 0) {
				lightManager.StartShock(0.8f, 1, Random.Range(0.08f, 0.12f));
				flashTime = Random.Range(1f, 6f);
			}
		}
		else {
			flashTime = 0;
		}
		mothsAroundOld = mothsAround;
	}

	public override void AwakeItem() {
		lighting = false;
	}
	
	public override void RegisterItem() {
		fearObject = transform.FindChild("ColliderMothdogFear").GetComponent<mono_5_02_MothdogFearObject>();
		mothsObject = scene.npcs["Moths"].GetComponent<npc_5_02_Moths>();
		bulbHelper = helpers["BulbHelper"];
		// The obstacles are found by scene name and hidden, and the light fades out in zero time,
		// so the lamp starts dark.
		lampObstacle1 = GameObject.Find("LampObstacle1");
		lampObstacle2 = GameObject.Find("LampObstacle2");
		lampObstacle1.SetActive(false);
		lampObstacle2.SetActive(false);
		lightManager.StartFadeOut(0, iTween.EaseType.linear, 0);
		onLogic += OnLogic;
	}
}
