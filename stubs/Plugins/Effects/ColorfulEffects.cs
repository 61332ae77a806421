// Plain stand-in of the Colorful image effects (CC_*) render effects, written from the game's calls: they hold their values.
using UnityEngine;

public class CC_HueSaturationValue : MonoBehaviour
{
	public float hue;
	public float saturation;
	public float value;
}

public class CC_BrightnessContrastGamma : MonoBehaviour
{
	public float brightness = 0f;
	public float contrast = 0f;
	public float gamma = 1f;
	public float redCoeff = 0.5f;
	public float greenCoeff = 0.5f;
	public float blueCoeff = 0.5f;
}
