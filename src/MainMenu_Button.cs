/*
 * Polled touch and mouse menu button. Each frame, Update checks whether the pointer is within
 * overSize of the button in the XY plane, grows the button while it is hovered and eases it back
 * afterwards, and on the first frame of a press calls Click through OnMouseDownMock. Click invokes
 * onClicked and shows the optional popup, except that the button named button_approve must be held
 * through ClickDeleteSequenceCoroutine. Entering the button turns
 * UserInterfaceManager.ingameInputEnabled off and leaving turns it back on.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainMenu_Button : MonoBehaviour
{
	public bool miniLocationButton = false;

	Vector3 scale = Vector3.zero;
	SpriteRenderer spriteRenderer;
	public float overSize = 1.15f;
	private float oldScale;
	protected bool over = false;
	protected bool click = false;
	public AItem.DelegateOnClick onClicked = null;
	public MainMenu_Popup popup = null;
	private float progress = 0.0f;
	private Boolean once=false;
	private Boolean clickInProgress = false;
	private Boolean clickAndHideInProgress = false;
	/// <summary>
	/// Static and shared by all buttons. It is set when a button_approve press is held past 5
	/// seconds, and reset by every button's Start and at the start of each hold.
	/// </summary>
	public static Boolean holdingButton = false;

	// Use this for initialization
	void Start()
	{
		holdingButton = false;
		oldScale = transform.localScale.x;
		// spriteRenderer is assigned in Awake, which runs before Start, so it is ready here.
		if (gameObject.name == "InventoryButton")
		{
			spriteRenderer.enabled = false;
		}
	}

	void Click()
	{
        if (!CursorManager.showCursor)
        {
            return;
        }
        // button_approve starts the hold check instead of firing at once; clickInProgress stops a
        // second hold check while one is running.
        if (!clickInProgress && (gameObject.name == "button_approve"))
		{
			StartCoroutine(ClickDeleteSequenceCoroutine());
		}
		else
		{
			if (onClicked != null)
			{
				onClicked();
			}
			if (popup!=null)
			{
				popup.ShowPopup();
			}
		}
	}
	/// <summary>
	/// Fires when the touch ends while still over the button, or after 5 seconds of holding, in
	/// which case holdingButton is also set. Moving off the button cancels without firing. With a
	/// mouse, touchCount is 0, so it fires on the first check.
	/// </summary>
	private IEnumerator ClickDeleteSequenceCoroutine()
	{
		clickInProgress = true;
		holdingButton = false;
		float time1 = Time.realtimeSinceStartup;
		while (true)
		{
			if (!IsTouchOver())
			{
				clickInProgress = false;
				yield break;
			}
			bool c = true;
			c = Input.touchCount>0;
			if (!c || (Time.realtimeSinceStartup - time1) > 5.0f)
			{
				if ((Time.realtimeSinceStartup - time1) > 5.0f)
				{
					holdingButton = true;
				}
				if (onClicked != null)
				{
					onClicked();
				}
				if (popup!=null)
				{
                    popup.ShowPopup();
                }
				clickInProgress = false;
				yield break;
			}
			yield return null;
		}
	}
	
	public void Hide()
	{
		GetComponent<SpriteRenderer>().enabled = false;
	}

	public void Show()
    {
        GetComponent<SpriteRenderer>().enabled = true;
	}

    void OnMouseDownMock()
    {
        if (!CursorManager.showCursor)
        {
            return;
        }


        if (over)
		{
            // Clicks are ignored unless FadeManager.GetProgress() is exactly 0.
            if (FadeManager.GetProgress() == 0)
            {
				Click();
            }
        }
    }

	void MouseOverButton()
	{
		if (!CursorManager.showCursor)
		{
			return;
		}
		if (!over)
        {
			 UserInterfaceManager.ingameInputEnabled = false;
			progress = 0.0f;
		}
	}

	void MouseOutsideButton()
	{
		if (!CursorManager.showCursor)
		{
			return;
		}
		if (over)
        {
            UserInterfaceManager.ingameInputEnabled = true;
			progress = 0.0f;
        }
	}

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public Boolean IsTouchOver()
	{
		if (!CursorManager.showCursor)
		{
			return false;
		}
		if (spriteRenderer!=null)
		{
			if (!spriteRenderer.enabled)
			{
				return false;
			}
		}
		// This is a radius test rather than sprite bounds: with overSize 1.15, a pointer 1.1 units
		// away counts as over.
		return (Globals.Vector3DistanceXY(transform.position, InputManager.mousePosition3D) < overSize);
	}

    // Update is called once per frame
    void Update()
	{
		// once makes a press fire only on its first frame. It clears only when the pointer leaves,
		// so holding the press triggers Click a single time.
		click = false;
		Color color = spriteRenderer.color;
        if ((CursorManager.showCursor)&&(!CursorManager.effortCursor))
        {
            color.a = 1.0f;
			if (IsTouchOver())
            {
                if ((Input.touchCount>0)||Input.GetMouseButton(0))
				{
                    click = true;
					                    if (popup!=null)
										{
										    popup.ShowPopup();
										}
                }
				MouseOverButton();
				over = true;
            }
            else
            {
				MouseOutsideButton();
				over = false;
				once = false;
            }

            if ((click) && (!once))
            {
                    OnMouseDownMock();
				once = true;
            }
        }
        else
        {
            over = false;
            // With the cursor hidden or an effort cursor active, the button is drawn at quarter
            // alpha and never counts as hovered.
            color.a = 0.25f;
        }
        spriteRenderer.color = color;
        // A zero start scale is treated as 1, so the hover target oldScale+0.2 is not measured
        // from zero.
        if (oldScale == 0f)
        {
            oldScale = 1f;
        }
        // Grows toward oldScale+0.2 with sine easing while hovered and fully opaque, and bounces
        // back to oldScale after leaving. The step argument is 0.1 for growing and 0.5 for
        // shrinking, and progress restarts on each enter or exit.
        if ((over) && (scale.x < (oldScale + 0.2f)))
        {
            Color c = spriteRenderer.color;
            if (c.a > 0.99f)
            {
				Globals.IncrementProgress(ref progress, 0.1f, GameSceneManager.menuScene.deltaTime);
                scale.x = scale.y = scale.z = iTween.easeInOutSine(oldScale, oldScale + 0.2f, progress);
                transform.localScale = scale;
            }
        }
        else
        if ((!over) && (scale.x > oldScale))
        {
			Globals.IncrementProgress(ref progress, 0.5f, GameSceneManager.menuScene.deltaTime);
            scale.x = scale.y = scale.z = iTween.easeOutBounce(oldScale + 0.2f, oldScale, progress);
            transform.localScale = scale;
        }
		// A popup shown while pressing is hidden as soon as no touches remain.
		if ((Input.touchCount==0)&&(popup!=null))
		{
		    popup.HidePopup();
		}

	}

}
