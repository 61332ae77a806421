/*
 * TV button item. A click tells the scene's TV set this button is pressed, marks it clicked and
 * plays the tv_button sound. After deserialization, a saved clicked state is pushed to the TV set
 * again. SetState switches the 'on' and 'off' meshes to match.
 */
using UnityEngine;
using System.Collections;

public class item_0_01A_Button : AItem
{
    public string movieAnimationName;

    [SerializeThis]
    public bool isClicked;

    void OnLogic()
    {
    }

    void OnClick()
    {
        // The item must belong to a scene_0_01A_TV, or the cast throws.
        scene_0_01A_TV tvScene = (scene_0_01A_TV)scene;
        tvScene.tvSet.setButtonPressed(this);
        isClicked = true;
        Globals.soundSystem.PlayManual("tv_button", gameObject, 1, false);
    }

    public override void AwakeItem() { }
    public override void RegisterItem()
    {
        onClick += new DelegateOnClick(OnClick);
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; an empty
    /// movieAnimationName is filled from the object's name, and any other name leaves it empty.
    /// </summary>
    void Reset()
    {
        if (movieAnimationName == null || movieAnimationName == string.Empty)
        {
            if (gameObject.name == "ButtonTop")
            {
                movieAnimationName = "tvb1_alien";
            }
            else if (gameObject.name == "ButtonMiddle")
            {
                movieAnimationName = "tvb2_he-man";
            }
            else if (gameObject.name == "ButtonDown")
            {
                movieAnimationName = "tvb3_ringu";
            }
        }
    }

    public IEnumerator ExampleSequenceCoroutine()
    {
        yield return null;
    }

    public void SetState(bool enabled)
    {
        isClicked = enabled;
        if (enabled == true)
        {
            Transform t;
            // Both children sit under 'Mesh'; a missing 'on' or 'off' child is skipped.
            t = gameObject.transform.FindChild("Mesh").FindChild("on");
            if (t != null)
            {
                t.gameObject.SetActive(true);
            }
            t = gameObject.transform.FindChild("Mesh").FindChild("off");
            if (t != null)
            {
                t.gameObject.SetActive(false);
            }
        }
        else
        {
            Transform t;
            t = gameObject.transform.FindChild("Mesh").FindChild("on");
            if (t != null)
            {
                t.gameObject.SetActive(false);
            }
            t = gameObject.transform.FindChild("Mesh").FindChild("off");
            if (t != null)
            {
                t.gameObject.SetActive(true);
            }
        }
    }

    void OnDeserialized()
    {
        if (isClicked == true)
        {
            scene_0_01A_TV tvScene = (scene_0_01A_TV)scene;
            tvScene.tvSet.setButtonPressed(this);
        }
    }
}
