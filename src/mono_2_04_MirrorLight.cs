/*
 * Fades a light sprite by the hero's offset from the mirror helper. Each frame CalculateProgress
 * maps the offset to a 0–1 value, and Update scales the original alpha by it. The helper position
 * is read once in Start.
 */
using UnityEngine;
using Light2D;

public class mono_2_04_MirrorLight : MonoBehaviour {
	private LightSprite lightSprite;
	private Color colorOrginal;
	private Color color;
	float progress = 0f;

	Vector3 mirrorHelper;

	void Awake() {
		this.lightSprite = GetComponent<LightSprite>();
		colorOrginal = this.lightSprite.Color;
		color = colorOrginal;
	}

	void Start() {
		mirrorHelper = GameSceneManager.mainScene.globalHelpers["MirrorDistanceHelper"].transform.position;
	}

	void CalculateProgress() {
		float deltaX = Globals.bulbBoy.transform.position.x - mirrorHelper.x;
		float deltaY = Globals.bulbBoy.transform.position.y - mirrorHelper.y;
		float halfBound = 4.0f;
		float boundY = 1.6f;

		if (deltaX < 0) {
			// Left of the helper the fade spans 4 units; right of it deltaX is multiplied by 4, so
			// it spans 1 unit. Example: deltaX = -2 gives 0.5, and deltaX = 0.5 gives (4 - 2) / 4
			// = 0.5.
			this.progress = Mathf.Clamp01((halfBound - Mathf.Abs(deltaX)) / halfBound);
		} else {
			this.progress =  Mathf.Clamp01((halfBound - Mathf.Abs(deltaX * 4)) / halfBound);
		}
		// Vertical falloff over 1.6 units, times the alpha of the hero's own light, so this light
		// dims when the hero's light does.
		this.progress *= Mathf.Clamp01((boundY - Mathf.Abs(deltaY)) / boundY) * Globals.bulbBoy.lightManager.lightSprite.Color.a;
	}

	void Update(){
		CalculateProgress();
		color.a = colorOrginal.a  * progress;
		this.lightSprite.Color = color;
	}
}
