/*
 * Draws fading debug labels for the sound design mode: SDM_AnimationText lists the Spine tracks
 * playing on its object, and SDM_ClipText names the clip its AudioSource plays. A Set method
 * builds each label's text, measures it and moves it away from other labels in the matching
 * SoundDesignMode list. After that, Update reprojects the label every frame and fades it, and
 * OnGUI draws it centred on its point. ManualMonoBehaviour has no logic.
 */
using UnityEngine;

public class ManualMonoBehaviour : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}

public class SDM_AnimationText : MonoBehaviour
{
	Spine.AnimationState spineState;
	float progress = 0;
	string text;
	public Vector3 offset;
	public Vector3 screenPosition;
	public Vector2 size;
	Color color = new Color(0.5f, 0.5f, 1.0f, 0);
	GUIStyle style = new GUIStyle();

	int lines;
	
	AnimationsFramework aaf;

	// Use this for initialization
	void Start () 
	{
		style.normal.textColor = color;
	}
	
	public void SetSpineAnimation(AnimationsFramework af, Spine.Animation a, Spine.AnimationState state, bool loop)
	{
		aaf = af;
		progress = 0;
		offset = Vector3.zero;
		style.alignment = TextAnchor.UpperCenter;
		spineState = state;
		lines = 2;
		text = "<" + gameObject.name + ">\n";
		for(int i = 0; i < state.tracks.Count; i++)
		{
			if(state.tracks[i] != null)
			{
				// Duration is divided by the skeleton's time scale to get real time. For example,
				// 2.5 s at time scale 1 prints "2s500ms", and at 0.5 it prints "5s0ms".
				float duration = state.tracks[i].animation.Duration / af.skeletonAnimation.timeScale;
				float seconds = (int)duration;
				float milis = (duration - seconds) * 1000;
				text += "[" + i + "] " + state.tracks[i].animation.name + "' [" + (int)seconds + "s" + (int)milis + "ms]" ;
				if(loop && state.tracks[i].animation == a)
				{
					text += " (loop)";
				}
				text += "\n";
				lines++;
			}
		}

		size = style.CalcSize( new GUIContent (text));
		offset = Vector3.zero;
		CalculateScreenPosition();
		// If another label lies closer than this label's own size on both axes, this one is raised
		// by one label height. The offset is set, not added, so several overlaps still give one
		// shift, and only labels checked after the move see the new position.
		foreach(SDM_AnimationText sdm_at in Globals.soundSystem.soundDesignMode.animationSpawns)
		{
			if(sdm_at != this && Mathf.Abs(screenPosition.x - sdm_at.screenPosition.x) < size.x && Mathf.Abs(screenPosition.y - sdm_at.screenPosition.y) < size.y)
			{
				offset.y = size.y;
				CalculateScreenPosition();
			}
		}
	}

	void UpdateText()
	{
	}

	void OnGUI()
	{	 
		GUI.Label(new Rect(screenPosition.x - size.x / 2, screenPosition.y, size.x, size.y), text, style);
	}

	Vector3 CalculateScreenPosition()
	{
		// Projects into screen space (origin bottom-left) and flips y into GUI space (origin
		// top-left). It then keeps the point 25 px from the top and bottom, and keeps the centred
		// text 25 px inside each side. The returned point is flipped but unclamped, so Update can
		// measure how far clamping moved the label.
		screenPosition = Camera.main.WorldToScreenPoint(transform.position) + offset;
		Vector3 returnPosition = screenPosition;
		returnPosition.y = Screen.height - returnPosition.y;
		screenPosition.y = Screen.height - screenPosition.y;
		float borderSizeDownUp = 25;
		if(screenPosition.y > Screen.height - borderSizeDownUp)
		{
			screenPosition.y = Screen.height - borderSizeDownUp;
		}
		if(screenPosition.y < borderSizeDownUp)
		{
			screenPosition.y = borderSizeDownUp;
		}
		float borderSizeLeftRight = 25;
		if(screenPosition.x > Screen.width - borderSizeLeftRight - size.x/2)
		{
			screenPosition.x = Screen.width - borderSizeLeftRight - size.x/2;
		}
		if(screenPosition.x < borderSizeLeftRight + size.x/2)
		{
			screenPosition.x = borderSizeLeftRight + size.x/2;
		}
		return returnPosition;
	}


	// Update is called once per frame
	void Update () 
	{
		Vector3 ppp = CalculateScreenPosition();

		Globals.IncrementProgress(ref progress, 3, -1);

		// Alpha stays full for the first third of progress and then fades linearly: progress 0.66
		// gives 0.5, and 0.99 gives 0. Clamping fades it too, with 250 px of clamp distance
		// removing another 0.5.
		if(progress < .33f)
		{
			color.a = 1.0f;
		}
		else
		{
			color.a = 1.0f - ((progress - .33f)/.66f);
		}

		color.a -= Vector3.Distance(ppp, screenPosition)/500;

		style.normal.textColor = color;
	}
}

public class SDM_ClipText : MonoBehaviour
{
	AudioSource audioSource;
	float progress = 0;
	string text;

	public Vector3 offset;
	public Vector3 screenPosition;
	public Vector2 size;
	float sizing;
	Color color = new Color(1.0f, 0, 0, 0);
	GUIStyle style = new GUIStyle();

	// Use this for initialization
	void Start () 
	{
		style.normal.textColor = color;
	}

	public void SetClipSource(AudioSource a)
	{
		progress = 0;
		offset = Vector3.zero;
		style.alignment = TextAnchor.UpperCenter;
		audioSource = a;
		text = gameObject.name + ": '" + audioSource.clip.name + "'";
		size = style.CalcSize( new GUIContent ( text ) );
		CalculateScreenPosition();
		foreach(SDM_ClipText sdm_ct in Globals.soundSystem.soundDesignMode.soundsSpawns)
		{
			// Uses fixed bounds of 70 by 14 px instead of the measured size, and an overlap moves
			// the label down 14 px.
			if(sdm_ct != this && Mathf.Abs(screenPosition.x - sdm_ct.screenPosition.x) < 10 * 7 && Mathf.Abs(screenPosition.y - sdm_ct.screenPosition.y) < 14)
			{
				offset.y = -14;
				CalculateScreenPosition();
			}
		}
	}

	void OnGUI()
	{	 
		GUI.Label(new Rect(screenPosition.x - size.x / 2, screenPosition.y, size.x, size.y), text, style);
	}

	Vector3 CalculateScreenPosition()
	{
		// Unlike the animation label, this clamps in screen space before flipping y and then lifts
		// the label 14 px. Even an unclamped label therefore sits 14 px from the returned point
		// and loses 14/500 = 0.028 alpha in Update.
		screenPosition = Camera.main.WorldToScreenPoint(transform.position) + offset;
		Vector3 returnPosition = screenPosition;
		returnPosition.y = Screen.height - returnPosition.y;
		float borderSizeDownUp = 25;
		if(screenPosition.y > Screen.height - borderSizeDownUp)
		{
			screenPosition.y = Screen.height - borderSizeDownUp;
		}
		if(screenPosition.y < borderSizeDownUp)
		{
			screenPosition.y = borderSizeDownUp;
		}
		screenPosition.y = Screen.height - screenPosition.y;
		float borderSizeLeftRight = 25;
		if(screenPosition.x > Screen.width - borderSizeLeftRight - size.x/2)
		{
			screenPosition.x = Screen.width - borderSizeLeftRight - size.x/2;
		}
		if(screenPosition.x < borderSizeLeftRight + size.x/2)
		{
			screenPosition.x = borderSizeLeftRight + size.x/2;
		}
		screenPosition.y -= 14;
		return returnPosition;
	}


	// Update is called once per frame
	void Update () 
	{
		if(audioSource == null)
		{
			return;
		}

		Vector3 ppp = CalculateScreenPosition();

		Globals.IncrementProgress(ref progress, 3, -1);

		if(progress < .33f)
		{
			color.a = 1.0f;
		}
		else
		{
			color.a = 1.0f - ((progress - .33f)/.66f);
		}
		color.a -= Vector3.Distance(ppp, screenPosition)/500;
		// Hidden as soon as its source stops playing, whatever the fade progress.
		if(!audioSource.isPlaying)
		{
			color.a = 0;
		}
		style.normal.textColor = color;
	}
}
