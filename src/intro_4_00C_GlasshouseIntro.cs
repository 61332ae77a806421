/*
 * Plays a short timed intro and then moves on to the next level. Start opens the main subroom.
 * When the scene begins fading in, the intro coroutine starts the intro coroutines of the Bulbboy
 * and background actors on their own components, waits introLength seconds and then exits to the
 * watering level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class intro_4_00C_GlasshouseIntro : SubGameScene {

    public float introLength = 4f;
    
	void Start ()
	{
        GameSceneManager.StartSceneWithName("Subroom_Main");
    }
    
    void LoadNextScene()
    {
		GameSceneManager.StartExitToLevel("4_03F_WateringStrawberries");
    }
    
    IEnumerator PlayIntroSequenceCoroutine()
    {
        var bbActor = items["BulbboyActor"].GetComponent<item_4_00C_Bulbboy>();
        var bgActor = items["BackgroundActor"].GetComponent<item_4_00C_Background>();
        
        // Each actor runs its coroutine on its own component, so its animation keeps going on its
        // own; only the fixed delay below decides when the level changes.
        bbActor.StartCoroutine(bbActor.StartIntroCoroutine());
        bgActor.StartCoroutine(bgActor.StartIntroCoroutine());

        yield return new WaitForSeconds(introLength);

        LoadNextScene();
        
        yield return null;
    }


    public override void Logic()
    {
        
    }

    protected override void FadeInCompleted()
    {
        base.FadeInCompleted();
    }
    
    public override void BeginToFadeIn()
    {
        base.BeginToFadeIn();
        Globals.StartCoroutineWithCursorManagement(this, PlayIntroSequenceCoroutine());
    }
}
