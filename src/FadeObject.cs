/*
 * Fades this object's sprite alpha between 0 and alphaMax over a set time, advanced each frame in
 * Update. FadeIn or FadeOut resets progress and picks the direction, and the optional callback
 * runs once when that fade completes.
 */
using UnityEngine;
using System;

public class FadeObject : MonoBehaviour {

	public float FadeInTime = 0.5f;
	public float FadeOutTime = 0.5f;
	public float alphaMax = 1.0f;
	public bool autoFadeIn = false;
	public Action actionFadeIn, actionFadeOut;

	SpriteRenderer sr;
	Color color = new Color(1,1,1,0);
	float progress = 0;
	/// <summary>
	/// 1 means fading in, -1 fading out and 0 idle; Update changes nothing while this is 0.
	/// </summary>
	int direction = 0;

	void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
		sr.color = color;
	}

	public void FadeIn(Action _actionFadeIn = null)
	{
		progress = 0;
		direction = 1;
		actionFadeIn = _actionFadeIn;
	}

	public void FadeOut(Action _actionFadeOut = null)
	{
		progress = 0;
		direction = -1;
		actionFadeOut = _actionFadeOut;
	}

	void Start()
	{
		if (autoFadeIn) 
		{
			FadeIn();						
		}
	}

	public void Update () 
	{		
		float deltaTime = Time.deltaTime;
		// While time is stopped, the menu scene's own delta time is used instead, so fades can
		// still advance during a pause.
		if (Time.timeScale == 0) deltaTime = GameSceneManager.menuScene.deltaTime;
		if (direction == 1) 
		{
			if (Globals.IncrementProgress(ref progress, FadeInTime, deltaTime)) 
			{
				direction = 0;
				if (actionFadeIn != null) actionFadeIn();
			}
			color.a = progress * alphaMax;
			sr.color = color;
		}
		if (direction == -1) 
		{
			if (Globals.IncrementProgress(ref progress, FadeOutTime, deltaTime)) 
			{
				direction = 0;
				if (actionFadeOut != null) actionFadeOut();
			}
			// Fade-out inverts progress: at progress 0.25 with alphaMax 1, alpha is 0.75.
			color.a = (1 - progress) * alphaMax;
			sr.color = color;
		}
	}
}
