/*
 * Sets up the scene around the boss character. Start fetches the character and opens the
 * Subroom_Main subscene. On the first visit, BeginToFadeIn tries to load a save; if none loads,
 * Bulb Boy walks in and plays his tummy ache, which saves. A set mirror water flag starts the
 * water attack. While the character is shown, Logic replays the tummy ache after 60 seconds of
 * uninterrupted play with the normal cursor and no dream.
 */
using System.Collections;
using Spine;
using UnityEngine;

public class scene_2_04_Main : SubGameScene
{
  private PolyNavObstacle doorObstacle;
  public float timeInScene;
  public npc_2_04_Poopess poopess;

  public override void AwakeScene()
  {
    doorObstacle = GameObject.Find("DoorObstacle").GetComponent<PolyNavObstacle>();
  }

  private void Start()
  {
    poopess = npcs["Poopess"].GetComponent<npc_2_04_Poopess>();
    GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
  }

  /// <summary>
  /// On restart, reactivates the silverfish and clears the character's screaming flag.
  /// </summary>
  public override void OnRestarted()
  {
    enviroment_2_04_Silverfish.activated = true;
    poopess.screaming = false;
  }

  public IEnumerator CameraUpSequenceCoroutine()
  {
    // Pans the camera 2.5 units up over 0.5 seconds, holds for 1.3 seconds and pans back over 1
    // second; following on both axes is off meanwhile.
    Vector3 dist = new Vector3(0f, 2.5f, 0f);
    cameraFollowingX.DisableFollowing();
    cameraFollowingY.DisableFollowing();
    yield return new WaitForSeconds(0.2f);
    yield return StartCoroutine(cameraMovement.MoveToSequenceCoroutine(dist, iTween.EaseType.easeInOutSine, 0.5f, true, false));
    yield return new WaitForSeconds(1.3f);
    yield return StartCoroutine(cameraMovement.MoveToSequenceCoroutine(-1f * dist, iTween.EaseType.easeInOutSine, 1f, false, true));
    cameraFollowingX.EnableFollowing();
    cameraFollowingY.EnableFollowing();
    yield return null;
  }

  public IEnumerator IllSequenceCoroutine()
  {
    Globals.bulbBoy.dreamHints.SetDreamEnabled(false);
    Globals.bulbBoy.StopMove(true);
    Globals.bulbBoy.animations.StartAnimation("tummy_ache1");
    yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
    Globals.bulbBoy.animations.SetStartPose();
    Globals.bulbBoy.dreamHints.SetDreamEnabled(true);
    Globals.SaveGame("AfterStartSceneSeqeuence");
  }

  public IEnumerator StartWalkInSequenceCoroutine()
  {
    Vector3 pos = globalHelpers["StartWalkInHelper"].transform.position;
    // Only on arrival is the door obstacle enabled and the ill sequence started; an unfinished
    // walk does neither.
    System.Action<bool> arrivedCallback = (bool arrived) =>
    {
        if (arrived)
        {
            doorObstacle.enabled = true;
            Globals.StartCoroutineWithCursorManagement(this, IllSequenceCoroutine());
        }
    };
    Globals.bulbBoy.StartMoveSystem(pos, true, true, arrivedCallback);
    yield return null;
  }

  public override void Logic()
  {
    if (poopess.showed)
    {
      // Any time with the effort cursor, a hidden cursor or a dream resets the 60-second count.
      if (CursorManager.showCursor && !CursorManager.effortCursor && !Globals.bulbBoy.dreamHints.IsDreaming())
      {
        timeInScene += Time.deltaTime;
        if (timeInScene > 60.0)
        {
          timeInScene = 0.0f;
          Globals.StartCoroutineWithCursorManagement(this, IllSequenceCoroutine());
        }
      }
      else
      {
        timeInScene = 0.0f;
      }
    }
  }

  public override void BeginToFadeIn()
  {
    // Setting isLoadingGame here suppresses the walk-in below, and base.BeginToFadeIn runs last,
    // after both checks.
    if (firstTime && Globals.LoadGame())
      isLoadingGame = true;
    if (scene_2_04A_Mirror.water)
      Globals.StartCoroutineWithCursorManagement(this, npcs["Poopess"].GetComponent<npc_2_04_Poopess>().WaterAttackSequenceCoroutine());
    if (firstTime && !isLoadingGame)
      Globals.StartCoroutineWithCursorManagement(this, StartWalkInSequenceCoroutine());
    base.BeginToFadeIn();
  }
}
