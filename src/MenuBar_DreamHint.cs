/*
 * Dream-hint menu button. A click while the cursor is shown and no dream hint is on screen resets
 * the pinned cursor item and starts the dream. Hovering disables in-game input, and leaving
 * re-enables it.
 */
using System;
using UnityEngine;

public class MenuBar_DreamHint : MonoBehaviour
{
	Vector3 scale = Vector3.zero;
	private Boolean over = false;

	// Use this for initialization
	void Start()
	{
	}

	void OnMouseDown()
	{
        if (!Globals.bulbBoy.dreamHints.show)
        {
            if (CursorManager.showCursor)
            {
				CursorManager.SetPinnedItem();
				Globals.bulbBoy.dreamHints.StartDream();
			}
		}
	}

    void MouseOverButton()
    {
        if (!over)
        {
			UserInterfaceManager.ingameInputEnabled = false;
        }
    }

    void MouseOutsideButton()
    {
        if (over)
        {
			UserInterfaceManager.ingameInputEnabled = true;
		}
    }

    void OnMouseEnter()
    {
        MouseOverButton();
        over = true;
    }
    void OnMouseExit()
    {
        MouseOutsideButton();
        over = false;
    }

    // Update is called once per frame
    void Update()
	{
		// Scale is set outright each frame, 1.2 while hovered and 1 otherwise, with no easing.
		scale.x = scale.y = scale.z = (over) ? (1.2f) : (1f);
		transform.localScale = scale;
	}

}
