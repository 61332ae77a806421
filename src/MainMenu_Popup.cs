/*
 * Scale-in and scale-out popup that starts collapsed at zero. ShowPopup and HidePopup flip the
 * target state and restart progress, and Update eases localScale between 0 and 1 using the menu
 * scene's deltaTime.
 */
using UnityEngine;

public class MainMenu_Popup : MonoBehaviour
{
	Vector3 scale = Vector3.zero;
	private float oldScale;
	protected bool showPopup = false;
	public float showingTime = 0.2f;
	private float progress = 0.0f;

	void Start()
	{
		transform.localScale=Vector3.zero;
    }

	public void ShowPopup() {
		// Repeated calls in the same state leave progress alone, so an ease that is already
		// running is not restarted.
		if (!showPopup)
		{
            progress = 0f;
            showPopup = true;
		}
    }
    public void HidePopup(){
		if (showPopup)
		{
            progress = 0f;
            showPopup = false;
		}
    }
	void Update()
    {
		if ((showPopup) && (scale.x < (1)))
        {
            Globals.IncrementProgress(ref progress, 0.0f, GameSceneManager.menuScene.deltaTime);
            scale.x = scale.y = scale.z = iTween.easeOutSine(0f, 1f, progress);
            transform.localScale = scale;
        }else
		if ((!showPopup) && (scale.x > (0)))
			{
				
            // Progress restarts at 0 on hide, and easeInSine(1, 0, 0) is 1, so a popup hidden
            // partway through growing jumps to full size before shrinking.
            Globals.IncrementProgress(ref progress, 0.2f, GameSceneManager.menuScene.deltaTime);
            scale.x = scale.y = scale.z = iTween.easeInSine(1f, 0f, progress);
            transform.localScale = scale;
        }
	}

}
