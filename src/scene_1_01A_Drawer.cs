/*
 * The drawer subscene slides its camera as the drawer opens and closes, and keeps a static timer
 * of the time since the last entry. On the first entry only, the camera first moves down 15, and
 * then the opening move up 15 plays. Leaving for any scene except the menu plays the close sound
 * and moves the camera down 15 again.
 */
using UnityEngine;

class scene_1_01A_Drawer: SubGameScene
{
    bool first = true;

    public scene_1_01A_Drawer()
    {

    }

    /// <summary>
    /// This timer is static, so all instances share it. It is reset on each fade-in.
    /// </summary>
    public static float timeInScene = 0;

	void Start()
    {
	
	}

    public override void Logic()
    {
        timeInScene += Time.deltaTime;
    }

    public override void BeginToFadeIn()
    {
        base.BeginToFadeIn();

        if(first)
        {
            StartCoroutine(GetComponent<CameraMovement>().MoveToSequenceCoroutine(new Vector3(0, -15, 0), iTween.EaseType.linear));
            first = false;
        }
        Globals.soundSystem.PlayManual("drawer_open");
        Globals.StartCoroutineWithCursorManagement(this, GetComponent<CameraMovement>().MoveToSequenceCoroutine(new Vector3(0, 15, 0), iTween.EaseType.easeOutSine, 0.6f));

        timeInScene = 0;
    }

    public override void BeginToFadeOut(SubGameScene nextScene, string bbReverseAnim)
    {
        base.BeginToFadeOut(nextScene, bbReverseAnim);

        if(nextScene.name != "Subroom_Menu(Clone)")
        {
            Globals.soundSystem.PlayManual("drawer_close");
            Globals.StartCoroutineWithCursorManagement(this, GetComponent<CameraMovement>().MoveToSequenceCoroutine(new Vector3(0, -15, 0), iTween.EaseType.easeInSine, 0.4f));
        }
    }

}
