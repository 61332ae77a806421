/*
 * Controls the room's exit door. Targeting it before the scene is finished shows a thought bubble
 * with one hint per stage, dimmed when done. Once the scene is finished, bulbBoy reaches up, the
 * door opens, he whistles and the Mothdog starts moving. GoThroughDoor removes the door's
 * navigation obstacle and walks bulbBoy off to the right. It then fades and grows his light, pans
 * the camera and exits to the next level. The hints array is shared between the bubble's fade-in
 * and fade-out callbacks.
 */
using UnityEngine;
using System.Collections;

public class item_0_01_Door : AItem 
{
	/// <summary>
	/// Looked up by name in AwakeItem. GoThroughDoor needs it to unblock navigation.
	/// </summary>
	GameObject doorObstacle;
	bool isClosed = true;
	/// <summary>
	/// Slot 0 holds the bubble's own hint object and slot 1 holds a clone of it.
	/// </summary>
	GameObject[] hints = new GameObject[2];
	
	// Called whenever the item needs to do logic
	void OnLogic()
	{
	}

	// Called when the item is targeted
	void OnTarget()
	{
        scene_0_01_Main mainScene = (scene_0_01_Main)scene;
        if (mainScene.isSceneFinished())
        {
            Globals.StartCoroutineWithCursorManagement(this, BulbBoyWhistleSequenceCoroutine());
        }
        else
        {
            Globals.StartCoroutineWithCursorManagement(this, ShowHintBubbleSequenceCoroutine());
        }
	}
	
	// Called before any Start methods have been called
	public override void AwakeItem()
	{
		this.doorObstacle = GameObject.Find ("door_obstacle");
	}
	
	// Called to register all the callbacks necessary for the item to work
	public override void RegisterItem()
	{
		this.onTarget += OnTarget;
	}

	public void GoThroughDoor()
	{
		Globals.StartCoroutineWithCursorManagement(this, GoThroughDoorSequenceCoroutine());
	}

	public IEnumerator GoThroughDoorSequenceCoroutine()
	{
		Vector3 target = Globals.bulbBoy.transform.position;
		// A point 25 units to the right of bulbBoy's current position.
		target.x += 25;

		GameObject.Find ("@PolyNav2D").GetComponent<PolyNav2D>().RemoveObstacle(doorObstacle.GetComponent<PolyNavObstacle>());
		
		// Waits one frame so pathing sees the removed obstacle before the move starts.
		yield return null; //wait to update

		Globals.bulbBoy.gameObject.GetComponent <itemZ>().offsetY = 0.8f;
		
		Globals.bulbBoy.moveSystem.StartMove(target, null, true, true, null);

		Globals.bulbBoy.lightManager.StartFadeOut (0.7f, iTween.EaseType.linear, 0.5f);
		
		yield return new WaitForSeconds (1);
		
		Vector3 pos = helpers["FinalCameraMoveHelper"].transform.position;
		// Keeps the camera's current height, so the camera pans only horizontally to the helper.
		pos.y = Camera.main.transform.position.y;
		scene.MoveCamera(pos, 7, iTween.EaseType.easeInSine);

		Globals.bulbBoy.lightManager.StartScale (18f, 4f);

		yield return new WaitForSeconds (4);
		// Set before StartExitToLevel so the exit fades volume out over 3 seconds.
		scene.changeVolumeFadeOut = true;
		scene.fadeOutTime = 3.0f;
		GameSceneManager.StartExitToLevel ("0_04_BulbRoom1");

		yield return null;
	}
	
	public IEnumerator BulbBoyWhistleSequenceCoroutine()
	{
		//Starting to hit the door
		Globals.bulbBoy.animations.SetStartPose();
		Globals.bulbBoy.animations.StartAnimation("door_reach", false, 0, true);
		// The door starts opening half a second before door_reach ends.
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0) - 0.5f);
		
		//Open door
		this.animations.SetStartPose();
		this.animations.StartAnimation("open", false, 0, true);
		// The reach is reversed after half a second of the door's opening.
		yield return new WaitForSeconds(0.5f);
		
		//Coming back from the door
		Globals.bulbBoy.animations.StartAnimation ("door_reach_reverse", false, 0, true);
		
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		Globals.bulbBoy.animations.SetStartPose ();
		
		//Doing whistle
		Globals.bulbBoy.animations.StartAnimation ("whistle", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd (0));
		Globals.bulbBoy.animations.SetStartPose ();

		scene_0_01_Main mainScene = (scene_0_01_Main)scene;
		npc_0_01_Mothdog mothdog = mainScene.npcs["Mothdog"].GetComponent<npc_0_01_Mothdog>();
		// The Mothdog moves only after the whistle has finished.
		mothdog.StartMoving();

		yield return null;
	}

	public IEnumerator ShowHintBubbleSequenceCoroutine()
    {
        // Stops any bubble still showing before a new one starts.
        Globals.bubblesManager.StopBubble("scene_0_01_thoughts");
        Globals.bubblesManager.StartBubble("scene_0_01_thoughts", Globals.bulbBoy.gameObject, BubbleManager.BubbleType.Thought, 3, this.ActionHintFadeIn, this.ActionHintFadeOut);

        Globals.bulbBoy.animations.StartAnimation("better_not", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();

        yield return null;
    }

    private void ActionHintFadeIn(GameObject hint, Sprite sprite, float time)
    {
        hints[0] = hint;
        // The clone gets the same parent, position and scale, so both hints start stacked in the
        // same place.
        hints[1] = GameObject.Instantiate(hint) as GameObject;
        hints[1].transform.parent = hint.transform.parent;
        hints[1].transform.position = hint.transform.position;
		hints[1].transform.localScale = hint.transform.localScale;

        float finishedTransparency = 0.3f;
        scene_0_01_Main mainScene = (scene_0_01_Main)scene;
        // Stage i's hint goes into slot i, and the array has two slots.
        for (int i = 0; i < mainScene.Stages.Length; i++)
        {
            hints[i].GetComponent<SpriteRenderer>().sprite = Globals.bubblesManager.thoughts[mainScene.Stages[i].HintName];
            FadeObject fade = hints[i].GetComponent<FadeObject>();
            if (mainScene.Stages[i].IsFinished)
            {
                // A finished stage fades in only to alpha 0.3, so it looks dimmed next to an open
                // stage.
                fade.alphaMax = finishedTransparency;
            }
            fade.FadeInTime = time;
            fade.FadeIn();
		}
	}

    private void ActionHintFadeOut(GameObject hint, float time)
    {
        foreach (var h in hints)
        {
            // Skips empty slots, for example when fading out before any fade-in has filled them.
            if (h != null)
            {
                var fadeOut = h.GetComponent<FadeObject>();
                fadeOut.FadeOutTime = time;
                fadeOut.FadeOut();
            }
        }
    }
}
