/*
 * Menu bar button that opens the menu scene. Update hit-tests the pointer within 1 unit in the XY
 * plane, calls OnMouseDown once per press and draws the button at 1.2 scale while hovered. Opening
 * the menu hides the inventory and starts the menu scene, but only while the menu is not visible
 * and the cursor is shown.
 */
using System;
using System.Collections;
using UnityEngine;

public class MenuBar_Menu : MonoBehaviour
{
	Vector3 scale = Vector3.zero;
	private Boolean once=false;
	private Boolean over = false;

	private Boolean click = false;
	private Boolean clickEscape = false;

	void Start()
	{
	}
	void OnMouseDown()
	{
        if (!MenuScene.isVisible)
        {
            if (CursorManager.showCursor)
            {
				InventoryManager.inventoryShowing.Hide();
				GameSceneManager.StartMenuScene();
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
			// Runs once per exit, because Update sets over to false right after this call. In-game
			// input stays off for 0.1 seconds after the pointer leaves.
			StartCoroutine(EnableWithDelaySequenceCoroutine());
		}
    }

	private IEnumerator EnableWithDelaySequenceCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		UserInterfaceManager.ingameInputEnabled = true;
	}
	
	public Boolean IsTouchOver()
	{
		if (MenuScene.isVisible)
		{
			return false;
		}
		return (Globals.Vector3DistanceXY(transform.position, InputManager.mousePosition3D) < 1f);
	}

    // Update is called once per frame
    void Update()
	{
		click = false;
		if (IsTouchOver())
        {
            if ((Input.touchCount>0)||Input.GetMouseButton(0))
            {
                click = true;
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

        // once is cleared only when the pointer is off the button or the menu is visible. A second
        // press without leaving the button therefore does not call OnMouseDown again.
        if ((click) && (!once))
        {
            OnMouseDown();
            once = true;
        }
		scale.x = scale.y = scale.z = (over) ? (1.2f) : (1f);
		transform.localScale = scale;
	}

}
