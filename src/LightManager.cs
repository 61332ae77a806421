using UnityEngine;

/// <summary>
/// Drives one 2D light (the "Light" child of an item, the hero's "BulbBoyLight", eyes, torches).
/// Brightness is an intensity (1 = as placed, 0 = off) shown through the alpha of the light
/// sprite's colour and the enabled flag of the sprite and its renderer. The size is the uniform
/// x/y scale of this object, multiplied by SetSize2's factor and by the shock and fear flicker.
/// Fades and scale changes run over time in Update; the light follows its helper in LateUpdate.
/// </summary>
public class LightManager : MonoBehaviour
{
	public Light2D.LightSprite lightSprite;
	public VLight2D vLight;
	public Behaviour vShadow;
	public bool enabled2DVLS = true;
	// Height of the light above the helper it follows (0_01 raises it from 1 to 1.5 as the hero
	// gets up; the Skullberry bodies use 0).
	public float off;
	// The helper the light follows; its own transform when it follows nothing.
	public Transform myTransform;

	Renderer lightRenderer;
	float baseAlpha = 1f;
	float intensity = 1f;
	bool shown = true;
	bool lastEnabled2DVLS;

	// fade
	bool fadeRunning;
	bool fadeStarted;
	float fadeFrom;
	float fadeTo;
	float fadeTime;
	float fadeDelay;
	float fadeElapsed;
	iTween.EaseType fadeEase;

	// size
	float scale;
	float sizeFactor = 1f;
	bool scaleDirty;
	bool scaleRunning;
	float scaleFrom;
	float scaleTo;
	float scaleTime;
	float scaleElapsed;

	// shock: a random scale factor between min and max every frame; duration 0 runs until
	// StopShock
	bool shockRunning;
	float shockMin;
	float shockMax;
	float shockDuration;
	float shockElapsed;
	float shockFactor = 1f;

	// fear: the scale factor swings between min and max, pulses times over the duration; a
	// negative duration swings pulses times a second until StopFear
	bool fearRunning;
	float fearMin;
	float fearMax;
	float fearDuration;
	int fearPulses;
	float fearElapsed;
	float fearFactor = 1f;

	void Awake()
	{
		if (lightSprite == null)
		{
			lightSprite = GetComponent<Light2D.LightSprite>();
		}
		if (myTransform == null)
		{
			myTransform = transform;
		}
		lightRenderer = lightSprite.GetComponent<Renderer>();
		baseAlpha = lightSprite.Color.a;
		scale = transform.localScale.x;
		lastEnabled2DVLS = enabled2DVLS;
	}

	// Fades ---------------------------------------------------------------------------------

	public void StartFadeIn(float time = 0f, iTween.EaseType ease = iTween.EaseType.linear, float delay = 0f)
	{
		StartFade(1f, time, ease, delay);
	}

	public void StartFadeOut(float time = 0f, iTween.EaseType ease = iTween.EaseType.linear, float delay = 0f)
	{
		StartFade(0f, time, ease, delay);
	}

	/// <summary>
	/// Fades the intensity to target over time after delay; a new fade replaces a running one.
	/// With no time and no delay the light changes at once.
	/// </summary>
	public void StartFade(float target, float time, iTween.EaseType ease, float delay)
	{
		if (time <= 0f && delay <= 0f)
		{
			fadeRunning = false;
			intensity = target;
			ApplyIntensity();
			return;
		}
		fadeRunning = true;
		fadeStarted = false;
		fadeTo = target;
		fadeTime = time;
		fadeDelay = delay;
		fadeElapsed = 0f;
		fadeEase = ease;
	}

	public void Hide()
	{
		shown = false;
		ApplyIntensity();
	}

	public void Show()
	{
		shown = true;
		ApplyIntensity();
	}

	void ApplyIntensity()
	{
		Color c = lightSprite.Color;
		c.a = baseAlpha * intensity;
		lightSprite.Color = c;
		bool visible = shown && intensity > 0f;
		lightSprite.enabled = visible;
		if (lightRenderer != null)
		{
			lightRenderer.enabled = visible;
		}
	}

	// Size ----------------------------------------------------------------------------------

	/// <summary>
	/// Grows or shrinks the light to scale over time (0 = at once).
	/// </summary>
	public void StartScale(float scale, float time = 0f)
	{
		StartScale(this.scale, scale, time);
	}

	/// <summary>
	/// Sets the light to from at once, then grows or shrinks it to to over time.
	/// </summary>
	public void StartScale(float from, float to, float time)
	{
		scale = from;
		scaleDirty = true;
		if (time <= 0f)
		{
			scaleRunning = false;
			scale = to;
			return;
		}
		scaleRunning = true;
		scaleFrom = from;
		scaleTo = to;
		scaleTime = time;
		scaleElapsed = 0f;
	}

	/// <summary>
	/// Sets the light's scale at once.
	/// </summary>
	public void SetSize(float size)
	{
		scaleRunning = false;
		scale = size;
		scaleDirty = true;
	}

	/// <summary>
	/// Multiplies the light's scale by factor (1 = normal size).
	/// </summary>
	public void SetSize2(float factor)
	{
		sizeFactor = factor;
		scaleDirty = true;
	}

	public void StartShock(float min = 0.8f, float max = 1.2f, float duration = 0f)
	{
		shockRunning = true;
		shockMin = min;
		shockMax = max;
		shockDuration = duration;
		shockElapsed = 0f;
	}

	public void StopShock()
	{
		shockRunning = false;
		shockFactor = 1f;
		scaleDirty = true;
	}

	public void StartFear(float min, float max, float duration, int pulses)
	{
		fearRunning = true;
		fearMin = min;
		fearMax = max;
		fearDuration = duration;
		fearPulses = pulses;
		fearElapsed = 0f;
	}

	public void StopFear()
	{
		fearRunning = false;
		fearFactor = 1f;
		scaleDirty = true;
	}

	// Following -----------------------------------------------------------------------------

	public void SetHelperToFollow(GameObject helper)
	{
		myTransform = helper.transform;
	}

	/// <summary>
	/// Takes over the 2DVLS light and its shadow from another body.
	/// </summary>
	public void SetVLight(VLight2D vLight, Behaviour vShadow)
	{
		this.vLight = vLight;
		this.vShadow = vShadow;
	}

	// ---------------------------------------------------------------------------------------

	void Update()
	{
		if (fadeRunning)
		{
			fadeElapsed += Time.deltaTime;
			if (fadeElapsed >= fadeDelay)
			{
				if (!fadeStarted)
				{
					// the fade starts from wherever the light is when the delay ends
					fadeStarted = true;
					fadeFrom = intensity;
				}
				float t = fadeTime <= 0f ? 1f : Mathf.Clamp01((fadeElapsed - fadeDelay) / fadeTime);
				intensity = iTween.Evaluate(fadeEase, fadeFrom, fadeTo, t);
				if (t >= 1f)
				{
					intensity = fadeTo;
					fadeRunning = false;
				}
				ApplyIntensity();
			}
		}

		if (scaleRunning)
		{
			scaleElapsed += Time.deltaTime;
			float t = Mathf.Clamp01(scaleElapsed / scaleTime);
			scale = Mathf.Lerp(scaleFrom, scaleTo, t);
			if (t >= 1f)
			{
				scaleRunning = false;
			}
			scaleDirty = true;
		}

		if (shockRunning)
		{
			shockElapsed += Time.deltaTime;
			if (shockDuration > 0f && shockElapsed >= shockDuration)
			{
				shockRunning = false;
				shockFactor = 1f;
			}
			else
			{
				shockFactor = Random.Range(shockMin, shockMax);
			}
			scaleDirty = true;
		}

		if (fearRunning)
		{
			fearElapsed += Time.deltaTime;
			float cycles;
			if (fearDuration < 0f)
			{
				cycles = fearElapsed * fearPulses;
			}
			else
			{
				cycles = fearDuration <= 0f ? fearPulses : fearPulses * Mathf.Clamp01(fearElapsed / fearDuration);
			}
			fearFactor = Mathf.Lerp(fearMin, fearMax, 0.5f - 0.5f * Mathf.Cos(2f * Mathf.PI * cycles));
			if (fearDuration >= 0f && fearElapsed >= fearDuration)
			{
				fearRunning = false;
				fearFactor = 1f;
			}
			scaleDirty = true;
		}

		if (scaleDirty)
		{
			scaleDirty = false;
			float s = scale * sizeFactor * shockFactor * fearFactor;
			transform.localScale = new Vector3(s, s, transform.localScale.z);
		}

		// The 2DVLS light is switched only when the flag changes, so bodies that switch their
		// vLight directly keep their setting.
		if (enabled2DVLS != lastEnabled2DVLS)
		{
			lastEnabled2DVLS = enabled2DVLS;
			if (vLight != null)
			{
				vLight.LightEnabled = enabled2DVLS;
			}
		}
	}

	void LateUpdate()
	{
		if (myTransform != transform)
		{
			Vector3 pos = myTransform.position;
			transform.position = new Vector3(pos.x, pos.y + off, transform.position.z);
		}
	}
}
