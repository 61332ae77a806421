/*
 * Controls the apartment entrance subscene. Start loads Subroom_Main and blocks the fade manager.
 * BeginToFadeIn tries to load a save on the first visit. A new game plays the intro: the player
 * starts dark at a helper point, the door opens after 3 s and the light fades in. The player walks
 * back to where the scene placed him and shouts, and the game is saved. A load or a later visit
 * only reopens the door quickly and hides the hatemeat mesh. Logic plays a distant chicken sound
 * every 30 s.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Apartment entrance scene, with intro.
/// </summary> 
[DoNotSerializePublic]
public class scene_1_03_Main : SubGameScene
{
  private PolyNavObstacle doorObstacle;
  private float chickenTimer = 0.0f;

  private void Start()
  {
    GameSceneManager.StartSceneWithName("Subroom_Main");

    FadeManager.blockFadeManager = true;
  }

  public override void Logic()
  {
    chickenTimer += Time.deltaTime;
    // About every 30 s, for example about 1875 frames at 0.016 s each. Resetting to zero drops the
    // extra fraction.
    if( chickenTimer > 30.0f )
    {
      chickenTimer = 0.0f;
      Globals.soundSystem.PlayManual("Chicken_from_distance", null);
    }
  }

  private IEnumerator StartSequenceCoroutine()
  {
    Globals.bulbBoy.lightManager.vShadow.enabled = false;
    Globals.bulbBoy.lightManager.StartFadeOut(0.0f, iTween.EaseType.linear, 0.0f);
    // The door obstacle stays off while the player walks in through the doorway.
    doorObstacle.enabled = false;
    yield return null;
    
    StartAudioListenerFollowingCamera();

    // Keeps the position the scene gave the player, so he can walk back to it after starting at
    // the helper.
    var bulbBoyTargetPosition = Globals.bulbBoy.transform.position;
    Globals.bulbBoy.transform.position = globalHelpers["StartBulbBoyHelper"].transform.position;

    var door = items["Door"].GetComponent<item_1_03_Door>();

    yield return new WaitForSeconds(3.0f);

    door.animations.StartAnimation("open");

    Globals.bulbBoy.lightManager.StartFadeIn(0.5f, iTween.EaseType.easeInSine, 2.0f);
    
    yield return new WaitForSeconds(2.0f);

    Globals.bulbBoy.StartMoveSystem(bulbBoyTargetPosition);
    // Waits at least one frame so the move can begin, then checks every frame until it stops.
    yield return null;
    do
    {
      yield return null;
    }
    while( Globals.bulbBoy.moveSystem.moving );
    
    yield return new WaitForSeconds(0.5f);

    Globals.bulbBoy.animations.StartAnimation("shout_grandpa");
    yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

    // Moves the door mask to z -1.1 once the player is inside, then puts the obstacle back.
    door.meshes["drzwi_mask"].transform.position = Globals.Vector3WithZ(door.meshes["drzwi_mask"].transform.position, -1.1f);
    doorObstacle.enabled = true;

    // Saving here lets later loads skip the intro.
    Globals.SaveGame("AfterStartSequence");
    StopAudioListenerFollowingCamera();
    
    Globals.bulbBoy.lightManager.vShadow.enabled = true;
  }

  private IEnumerator RestoreStartSequenceCoroutine()
  {
    doorObstacle.enabled = false;
    yield return null;

    var door = items["Door"].GetComponent<item_1_03_Door>();

    door.SpeedUpAnimation();

    door.animations.StartAnimation("open");

    yield return new WaitForSeconds(door.animations.DurationToAnimationEnd());

    door.SlowDownAnimation();

    door.meshes["drzwi_mask"].transform.position = Globals.Vector3WithZ(door.meshes["drzwi_mask"].transform.position, -1.1f);
    doorObstacle.enabled = true;
    
    // Hatemeat hiding preventional code.
    var grandpa = npcs["Grandpa"].GetComponent<npc_1_03_Grandpa>();
    var hatemeatAnimations = grandpa.meshes["spine_1_03_hatemeat"].GetComponent<AnimationsFramework>();
    // Hides the hatemeat mesh after a restore.
    hatemeatAnimations.meshRenderer.enabled = false; 
  }

  public override void BeginToFadeIn()
  {  
    // A save is loaded only on the first visit. While loading, the fade manager stays blocked
    // until Grandpa's restore clears it.
    if( firstTime && Globals.LoadGame() )
    {
        isLoadingGame = true;
    }
    
    if( !isLoadingGame )
    {
      FadeManager.blockFadeManager = false;
    }

    if( firstTime && !isLoadingGame )
    {
      Globals.StartCoroutineWithCursorManagement(this, StartSequenceCoroutine());
    }
    else
    {
      // Used on later visits and after loads: the door is opened again without the intro.
      StartCoroutine(RestoreStartSequenceCoroutine());
    }
    base.BeginToFadeIn();
  }
  
  protected override void FadeInCompleted()
  {
    base.FadeInCompleted();
  }
  
  public override void AwakeScene()
  {
    doorObstacle = GameObject.Find("door_obstacle").GetComponent<PolyNavObstacle>();
  }
}
