/*
 * Runs the scene's boss character. RegisterItem starts four endless coroutines: idle animation,
 * the naked-skin tongue idle, skin application, and bone tracking of Bulb Boy. Each acts only
 * while flags such as showed, idle, dance and lifes allow. The fan, faucet and flush attacks play
 * a hurt animation and then start DeathSequenceCoroutine, which ends the level only once lifes is
 * 0; lifes and the skin change through the skin_one_layer_down animation event. Scream sequences
 * shake the room, may start an effort challenge for Bulb Boy, and keep Globals.blockSave raised
 * until they save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[DoNotSerializePublic]
public class npc_2_04_Poopess : AItem
{
  [SerializeThis]
  public bool screaming;
  [SerializeThis]
  public bool showed;
  [SerializeThis]
  public bool idle;
  [SerializeThis]
  public bool dance;
  /// <summary>
  /// At 0, ConfusedSequenceCoroutine keeps dancing. Any other value ends the dance loop, and 2 or
  /// more also keeps following off afterwards.
  /// </summary>
  private int stopDancing;
  private int dancePhase;
  private item_2_04_FanSwitch fanSwitch;
  private item_2_04_Shelf shelf;
  private item_2_04_HangingLightbulb hangingLightbulb;
  private GameObject tilesPrefab;
  private GameObject dustPrefab;
  [SerializeThis]
  private bool follow = true;
  /// <summary>
  /// Counts down from 3 in SkinLayerDownSequenceCoroutine; the skin tracks it, and
  /// DeathSequenceCoroutine acts only at 0.
  /// </summary>
  [SerializeThis]
  public int lifes = 3;
  [SerializeThis]
  private string skinName = "mask";
  private bool flipPoopessInProgress;
  /// <summary>
  /// Rest rotations of the two tracked bones, recorded once by StartFollowing; Vector3.zero means
  /// not recorded yet.
  /// </summary>
  private Vector3 startIdle2Rotation = Vector3.zero;
  private Vector3 startIdle5Rotation = Vector3.zero;
  private float stopProgress;
  /// <summary>
  /// Non-zero while a side-switch animation runs, so the follow loop does not start another.
  /// </summary>
  private int directionNew;
  public float followProgress;
  private float leftMargin = -0.4f;
  private float rightMargin = 7f;
  private float rotSpeed = 10f;
  private bool layerDownInProgress;
  private Vector3 startPoopessPosition = Vector3.zero;
  [SerializeThis]
  private int direction = 1;
  public Vector3 offset2Rotation = Vector3.zero;
  public Vector3 offset5Rotation = Vector3.zero;
  private string skinNameOld = "mask";

  /// <summary>
  /// Serialized so that the facing, stored as the sign of the x scale, survives save and load.
  /// </summary>
  [SerializeThis]
  private float localScaleX
  {
    get
    {
      return transform.localScale.x;
    }
    set
    {
      transform.localScale = new Vector3(value, transform.localScale.y, transform.localScale.z);
    }
  }

  private void OnLogic()
  {
    if (!showed)
      return;
  }

  /// <summary>
  /// Calls Hide only on the scene's first visit.
  /// </summary>
  private void OnSceneStart()
  {
    if (!scene.firstTime)
      return;
    Hide();
  }

  public void FlipPoopessEvent()
  {
    StartCoroutine(FlipPoopessSequenceCoroutine());
  }

  /// <summary>
  /// The in-progress flag drops repeated flip_bone events while one is pending. After one frame it
  /// faces Bulb Boy by the sign of the x scale and, when facing left, sits 0.38 units right of the
  /// first recorded position.
  /// </summary>
  private IEnumerator FlipPoopessSequenceCoroutine()
  {
    if (!flipPoopessInProgress)
    {
      flipPoopessInProgress = true;
      yield return null;
      if (startPoopessPosition == Vector3.zero)
        startPoopessPosition = transform.position;
      if (Globals.bulbBoy.transform.position.x > transform.position.x)
        transform.localScale = Globals.Vector3WithX(transform.localScale, 1f);
      else
        transform.localScale = Globals.Vector3WithX(transform.localScale, -1f);
      if (transform.localScale.x > 0.0)
      {
        transform.position = startPoopessPosition;
      }
      else
      {
        Vector3 pos = startPoopessPosition;
        pos.x += 0.38f;
        transform.position = pos;
      }
      flipPoopessInProgress = false;
    }
  }

  public void StopDancing(int type)
  {
    dancePhase = 0;
    stopDancing = type;
  }

  public void ConfusedByFreshener()
  {
    if (!showed)
      return;
    StartCoroutine(ConfusedSequenceCoroutine());
  }

  /// <summary>
  /// Sets dance, which pauses the idle loop and the bone tracking, then plays the dance loop for up
  /// to three of its lengths. Each pass checks stopDancing every frame, so StopDancing ends it at
  /// once. The reverse animation always plays, and following resumes only when stopDancing is below
  /// 2.
  /// </summary>
  private IEnumerator ConfusedSequenceCoroutine()
  {
    stopDancing = 0;
    Globals.bulbBoy.dreamHints.ForgetDream("image_2_04_hint1_use_freshener");
    dance = true;
    yield return StartCoroutine(StopFollowing());
    Globals.blockSave = true;
    animations.StartAnimation("poopess_dance_start");
    yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
    animations.StartAnimation("poopess_dance_loop2", true);
    float danceTime = animations.DurationToAnimationEnd(0);
    for (int i = 0; i < 3; ++i)
    {
      if (stopDancing == 0)
      {
        float time = danceTime;
        do
        {
          time -= Time.deltaTime;
          yield return null;
        }
        while (time > 0.0 && stopDancing == 0);
      }
    }
    animations.StartAnimation("poopess_dance_reverse");
    yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
    if (stopDancing < 2)
      yield return StartCoroutine(StartFollowing());
    dance = false;
  }

  private IEnumerator IdleSequenceCoroutine()
  {
    while (true)
    {
      // A null AnimationName means the main track is empty, so idle starts only after any other
      // animation there has finished; starting idle also clears blockSave.
      if (!dance && showed && (idle && lifes > 0) && animations.skeletonAnimation.AnimationName == null)
      {
        Globals.blockSave = false;
        animations.StartAnimation("poopess_idle");
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        // 30% chance of a hand gesture on track 1, which leaves the main track free for the next
        // idle.
        if (UnityEngine.Random.Range(0, 100) < 30)
          animations.StartAnimation("poopess_idle_hands", false, 1);
      }
      yield return null;
    }
  }

  private void ResetFollowingAngles()
  {
    offset2Rotation = startIdle2Rotation;
    offset5Rotation = startIdle5Rotation;
  }

  /// <summary>
  /// Override mode lets the rotations written by FollowBulbBoySequenceCoroutine replace the
  /// animated ones; the rest angles are read before the switch.
  /// </summary>
  private IEnumerator StartFollowing()
  {
    follow = true;
    if (startIdle2Rotation == Vector3.zero)
      startIdle2Rotation = mono_2_04_PoopessBone2.registeredBone.transform.rotation.eulerAngles;
    if (startIdle5Rotation == Vector3.zero)
      startIdle5Rotation = mono_2_04_PoopessBone5.registeredBone.transform.rotation.eulerAngles;
    mono_2_04_PoopessBone2.registeredBone.GetComponent<SkeletonUtilityBone>().mode = SkeletonUtilityBone.Mode.Override;
    mono_2_04_PoopessBone5.registeredBone.GetComponent<SkeletonUtilityBone>().mode = SkeletonUtilityBone.Mode.Override;
    yield return null;
  }

  /// <summary>
  /// Clearing follow and stopProgress makes the follow loop ease the bones back to rest over 0.5
  /// seconds. The wait matches that span before the bones return to following the animation.
  /// </summary>
  private IEnumerator StopFollowing()
  {
    stopProgress = 0.0f;
    follow = false;
    yield return new WaitForSeconds(0.5f);
    mono_2_04_PoopessBone2.registeredBone.GetComponent<SkeletonUtilityBone>().mode = SkeletonUtilityBone.Mode.Follow;
    mono_2_04_PoopessBone5.registeredBone.GetComponent<SkeletonUtilityBone>().mode = SkeletonUtilityBone.Mode.Follow;
    yield return null;
  }

  /// <summary>
  /// directionNew stays set until the switch_sides animation and StartFollowing are done, and
  /// direction changes only then.
  /// </summary>
  private IEnumerator FlipPoopessAnimationSequenceCoroutine(int d)
  {
    directionNew = d;
    yield return StartCoroutine(StopFollowing());
    animations.StartAnimation("poopes_switch_sides");
    yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
    yield return StartCoroutine(StartFollowing());
    direction = d;
    directionNew = 0;
  }

  private IEnumerator FollowBulbBoySequenceCoroutine()
  {
    // The starting horizontal position is the pivot: Bulb Boy crossing it triggers a side switch.
    float centerX = transform.position.x;
    Vector3 destinationOffset2Rotation = Vector3.zero;
    Vector3 destinationOffset5Rotation = Vector3.zero;
    do
    {
      yield return null;
    }
    while (!showed);
    yield return StartCoroutine(StartFollowing());
    offset2Rotation.z = startIdle2Rotation.z;
    offset5Rotation.z = startIdle5Rotation.z;
    while (true)
    {
      if (idle)
      {
        float bulbBoyX = Globals.bulbBoy.transform.position.x;
        // Bulb Boy 5 units right of the pivot gives 0.5. With direction 1, bone 2 then aims 20
        // degrees below its rest angle, and bone 5 aims 22.5 below (+22.5 − 45).
        followProgress = (bulbBoyX - centerX) / 10f;
        if (!dance && follow)
        {
          destinationOffset2Rotation.z = startIdle2Rotation.z + direction * followProgress * -40f;
          // Each frame closes a share of the remaining gap, at rates 1.5 and 0.6 per second, so
          // bone 2 settles faster than bone 5.
          offset2Rotation.z += (destinationOffset2Rotation.z - offset2Rotation.z) * 1.5f * Time.deltaTime;
          destinationOffset5Rotation.z = startIdle5Rotation.z + direction * followProgress * 45f - 45f;
          offset5Rotation.z += (destinationOffset5Rotation.z - offset5Rotation.z) * 0.6f * Time.deltaTime;
          if (!screaming)
          {
            // No side switch starts while screaming or while another switch is running.
            if (bulbBoyX > centerX && direction == -1 && directionNew == 0)
              StartCoroutine(FlipPoopessAnimationSequenceCoroutine(1));
            if (bulbBoyX < centerX && direction == 1 && directionNew == 0)
              StartCoroutine(FlipPoopessAnimationSequenceCoroutine(-1));
          }
        }
        else
        {
          destinationOffset2Rotation = startIdle2Rotation;
          destinationOffset5Rotation = startIdle5Rotation;
          // stopProgress reaches 1 after 0.5 seconds; until then each frame eases from the current
          // angle toward rest.
          stopProgress = Mathf.Min(1f, stopProgress + Time.deltaTime / 0.5f);
          offset2Rotation.z = iTween.easeOutCubic(offset2Rotation.z, destinationOffset2Rotation.z, stopProgress);
          offset5Rotation.z = iTween.easeOutCubic(offset5Rotation.z, destinationOffset5Rotation.z, stopProgress);
        }
        // Written every frame while idle, whether following or easing back.
        mono_2_04_PoopessBone2.registeredBone.transform.rotation = Quaternion.Euler(offset2Rotation);
        mono_2_04_PoopessBone5.registeredBone.transform.rotation = Quaternion.Euler(offset5Rotation);
      }
      yield return null;
    }
  }

  private IEnumerator IdleNakedSequenceCoroutine()
  {
    while (true)
    {
      // The skin is checked before the 2-to-5-second wait, not after it; the tongue then plays on
      // track 2 with a 30% chance.
      if (showed && idle && (lifes > 0 && animations.skeletonAnimation.AnimationName == null) && skinName == "naked")
      {
        yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 5f));
        if (UnityEngine.Random.Range(0, 100) < 30)
          animations.StartAnimation("poopess_idle_tongue", false, 2);
      }
      yield return null;
    }
  }

  public IEnumerator SkinUpdateSequenceCoroutine()
  {
    while (true)
    {
      // Applies a skin only when it differs from the last one applied; during hurt_flush it also
      // plays hider on track 4.
      if (showed && skinName != skinNameOld)
      {
        animations.SetSkin(skinName);
        if (animations.skeletonAnimation.AnimationName == "poopess_hurt_flush")
          animations.StartAnimation("hider", false, 4);
        skinNameOld = skinName;
      }
      yield return null;
    }
  }

  /// <summary>
  /// Callbacks for the effort challenge started in ScreamSequenceCoroutine; Failure also resets
  /// Bulb Boy's pose.
  /// </summary>
  private void Successful()
  {
    Globals.bulbBoy.lightManager.StartFear(1f, 1.1f, 1f, 4);
  }

  private void Failure()
  {
    Globals.bulbBoy.animations.SetStartPose();
    Globals.bulbBoy.lightManager.StartFear(1f, 1.1f, 1f, 4);
  }

  /// <summary>
  /// Bound to Bulb Boy's death animation event.
  /// </summary>
  private void EventDeath()
  {
    Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartGameOverSequenceCoroutine());
  }

  /// <summary>
  /// With first false, Bulb Boy gets an effort challenge while the scream runs. In the shake branch
  /// the shriek loops until Bulb Boy's effort ends; the other branch plays one shriek and uses
  /// fixed waits. Both branches break the shelf and set showed on the first scream. Both then wait
  /// for the flush shake to finish before lifting blockSave and saving, unless game over has
  /// started.
  /// </summary>
  public IEnumerator ScreamSequenceCoroutine(bool first, string shaketype, float delay = 0.0f)
  {
    Globals.bulbBoy.dreamHints.CancelDreamHint();
    Globals.blockSave = true;
    yield return new WaitForSeconds(delay);
    shelf.PoopessScreamStart();
    hangingLightbulb.StartShaking();
    for (int index = 0; index < 5; ++index)
      Instantiate(dustPrefab);
    if (!first)
      Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartEffortSequenceCoroutine("effort_poopess_scream", 0.1f, -0.05f, -0.18f, 0, 3, delegate
        {
          Successful();
        }, delegate
        {
          Failure();
        }, 8f, 8, true, false));
    item_2_04_Flush flush = scene.items["Flush"].GetComponent<item_2_04_Flush>();
    screaming = true;
    if (shaketype == "shake")
    {
      Globals.bulbBoy.lightManager.StartFear(1.6f, 1.8f, 17f, 80);
      animations.StartAnimation("poopes_shriek_loop", true);
      yield return new WaitForSeconds(0.5f);
      StartCoroutine(flush.ShakeSequenceCoroutine(shaketype));
      scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.075f, 0f);
      do
      {
        yield return null;
      }
      while (Globals.bulbBoy.effort);
      scene.cameraThrilling.StopThrill();
      animations.StartAnimation("poopess_idle");
      for (int index = 0; index < UnityEngine.Random.Range(2, 5); ++index)
        Instantiate(tilesPrefab);
      hangingLightbulb.StopShaking();
      yield return new WaitForSeconds(1.2f);
      yield return StartCoroutine(shelf.BreakSequenceCoroutine());
      if (first)
        showed = true;
    }
    else
    {
      animations.StartAnimation("poopes_shriek");
      yield return new WaitForSeconds(0.5f);
      screaming = true;
      scene.cameraThrilling.StartThrill(CameraThrilling.ThrillType.ChaoticSine, 0.075f, 1.7f);
      StartCoroutine(flush.ShakeSequenceCoroutine(shaketype));
      yield return new WaitForSeconds(1.2f);
      for (int index = 0; index < UnityEngine.Random.Range(1, 4); ++index)
        Instantiate(tilesPrefab);
      hangingLightbulb.StopShaking();
      yield return new WaitForSeconds(1.2f);
      yield return StartCoroutine(shelf.BreakSequenceCoroutine());
      if (first)
        showed = true;
    }
    screaming = false;
    do
    {
      yield return null;
    }
    while (!flush.shakeSequenceFinished);
    shelf.PoopessScreamStop();
    Globals.blockSave = false;
    if (!Globals.bulbBoy.gameOverCoroutineInProgress)
    {
      Globals.SaveGame("AfterScreamSave");
    }
  }

  public void EventSkinLayerDown()
  {
    StartCoroutine(SkinLayerDownSequenceCoroutine());
  }

  /// <summary>
  /// An event arriving while one is pending is dropped. After one frame the skin follows the new
  /// count: 2 gives mask_broken, 1 or 0 gives naked, and any other value gives mask.
  /// </summary>
  private IEnumerator SkinLayerDownSequenceCoroutine()
  {
    if (!layerDownInProgress)
    {
      layerDownInProgress = true;
      yield return null;
      --lifes;
      string skin = "mask";
      switch (lifes)
      {
        case 0:
        case 1:
          skin = "naked";
          break;
        case 2:
          skin = "mask_broken";
          break;
      }
      skinName = skin;
      layerDownInProgress = false;
    }
  }

  /// <summary>
  /// Does nothing unless lifes is 0. Otherwise it walks Bulb Boy to SeversDeathHelper and waits
  /// until he has stopped with no queued walk. It then faces him left and plays his look, laugh and
  /// death-start animations before leaving for 3_00C_SewersIntro.
  /// </summary>
  public IEnumerator DeathSequenceCoroutine()
  {
    if (lifes == 0)
    {
      Globals.blockSave = false;
      yield return StartCoroutine(StopFollowing());
      idle = false;
      animations.StartAnimation("poopess_death");
      yield return new WaitForSeconds(animations.DurationToAnimationEnd());
      Vector3 deathPosiiton = scene.globalHelpers["SeversDeathHelper"].transform.position;
      Globals.bulbBoy.StartMoveSystem(deathPosiiton, true, true, (Action<bool>) null);
      do
      {
        yield return null;
      }
      while (Globals.bulbBoy.moveSystem.moving || Globals.bulbBoy.walkInQueue);
      Globals.bulbBoy.moveSystem.FlipX(-1);
      Globals.bulbBoy.animations.StartAnimation("toilet_look");
      yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

      Globals.bulbBoy.animations.StartAnimation("laugh");
      yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
      Globals.bulbBoy.animations.StartAnimation("effort_death_start_0");
      yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
      GameSceneManager.StartExitToLevel("3_00C_SewersIntro");
    }
    yield return null;
  }

  /// <summary>
  /// Bound to Bulb Boy's x_flip event to face him right again.
  /// </summary>
  private void EventDeathFlipX()
  {
    Globals.bulbBoy.moveSystem.FlipX(1);
  }

  /// <summary>
  /// Plays hurt_fan with idle off, then hands over to DeathSequenceCoroutine, which ends the fight
  /// only if lifes has reached 0 by then.
  /// </summary>
  public IEnumerator FanAttackSequenceCoroutine()
  {
    if (showed)
    {
      if (lifes != 0)
      {
        Globals.bulbBoy.dreamHints.ForgetDream("image_2_04_hint4_hurt_fan");
        idle = false;
        animations.StartAnimation("poopess_hurt_fan");
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        idle = true;
        Globals.StartCoroutineWithCursorManagement(this, DeathSequenceCoroutine());
      }
    }
  }

  public IEnumerator WaterSplushSequenceCoroutine()
  {
    item_2_04_Mirror mirror = scene.items["Mirror"].GetComponent<item_2_04_Mirror>();
    mirror.animations.StartAnimation("water");
    yield return new WaitForSeconds(mirror.animations.DurationToAnimationEnd());
    mirror.animations.StartAnimation("no_water");
    Globals.bulbBoy.animations.StartAnimation("mirror_reverse");
    yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
  }

  /// <summary>
  /// Before the character is shown, only the mirror splash plays. Otherwise saving is blocked,
  /// hurt_faucet and the splash play, and the mirror is disabled. If lives remain, a shaking scream
  /// follows and the game is saved.
  /// </summary>
  public IEnumerator WaterAttackSequenceCoroutine()
  {
    if (!showed)
    {
      yield return new WaitForSeconds(0.75f);
      StartCoroutine(WaterSplushSequenceCoroutine());
    }
    else
    {
      if (lifes != 0)
      {
        Globals.blockSave = true;
        idle = false;
        yield return new WaitForSeconds(0.75f);
        animations.StartAnimation("poopess_hurt_faucet");
        yield return new WaitForSeconds(0.0f);
        StartCoroutine(WaterSplushSequenceCoroutine());
        animations.StartAnimation("poopess_hurt_faucet");
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        Globals.StartCoroutineWithCursorManagement(this, DeathSequenceCoroutine());
        scene.items["Mirror"].GetComponent<item_2_04_Mirror>().Disable();
        idle = true;
        if (lifes > 0)
        {
          yield return StartCoroutine(ScreamSequenceCoroutine(false, "shake"));
          Globals.SaveGameWithBlocker(this, "AfterWaterAttack");
        }
      }
    }
  }

  /// <summary>
  /// During a dance the hit counts. StopDancing(2) ends the dance without resuming following, then
  /// hurt_flush plays and the freshener is disabled. If lives remain, a scream, following and a
  /// save follow. Without a dance the character only screams, and following restarts without
  /// waiting for the scream.
  /// </summary>
  public IEnumerator FlushAttackSequenceCoroutine()
  {
    if (showed)
    {
      if (lifes != 0)
      {
        if (dance)
        {
          Globals.blockSave = true;
          StopDancing(2);
          do
          {
            yield return null;
          }
          while (dance);
          Globals.blockSave = true;
          Globals.bulbBoy.dreamHints.ForgetDream("image_2_04_hint2_use_flush");
          yield return StartCoroutine(StopFollowing());
          idle = false;
          animations.StartAnimation("poopess_hurt_flush");
          yield return new WaitForSeconds(animations.DurationToAnimationEnd());
          idle = true;
          Globals.StartCoroutineWithCursorManagement(this, DeathSequenceCoroutine());
          scene.items["Freshener"].GetComponent<item_2_04_Freshener>().Disable();
          if (lifes > 0)
          {
            yield return StartCoroutine(ScreamSequenceCoroutine(false, "shake"));
            yield return StartCoroutine(StartFollowing());
            Globals.SaveGameWithBlocker(this, "AfterFlushAttack");
          }
        }
        else
        {
          yield return StartCoroutine(StopFollowing());
          StartCoroutine(ScreamSequenceCoroutine(false, "shake"));
          yield return StartCoroutine(StartFollowing());
        }
        yield return null;
      }
    }
  }

  /// <summary>
  /// Same as the flush attack outside a dance: stop following, start a scream without waiting for
  /// it, and resume following.
  /// </summary>
  public IEnumerator ShelfDefenseSequenceCoroutine()
  {
    if (showed)
    {
      yield return StartCoroutine(StopFollowing());
      StartCoroutine(ScreamSequenceCoroutine(false, "shake"));
      yield return StartCoroutine(StartFollowing());
    }
  }

  /// <summary>
  /// Loads the tile and dust prefabs that ScreamSequenceCoroutine instantiates.
  /// </summary>
  public override void AwakeItem()
  {
    screaming = false;
    tilesPrefab = (GameObject) Resources.Load("Prefabs/TilesPrefab");
    dustPrefab = (GameObject) Resources.Load("Prefabs/DustPrefab");
  }

  /// <summary>
  /// Needs FanSwitch, Shelf and HangingLightbulb in scene.items. It binds animation events from
  /// both Bulb Boy and this character and starts the four endless loops.
  /// </summary>
  public override void RegisterItem()
  {
    fanSwitch = scene.items["FanSwitch"].GetComponent<item_2_04_FanSwitch>();
    Globals.bulbBoy.animations.AddEventCallback("death", new AnimationsFramework.DelegateOnEvent(EventDeath));
    Globals.bulbBoy.animations.AddEventCallback("x_flip", new AnimationsFramework.DelegateOnEvent(EventDeathFlipX));
    animations.AddEventCallback("skin_one_layer_down", new AnimationsFramework.DelegateOnEvent(EventSkinLayerDown));
    animations.AddEventCallback("flip_bone", new AnimationsFramework.DelegateOnEvent(FlipPoopessEvent));
    shelf = scene.items["Shelf"].GetComponent<item_2_04_Shelf>();
    hangingLightbulb = scene.items["HangingLightbulb"].GetComponent<item_2_04_HangingLightbulb>();
    StartCoroutine(IdleSequenceCoroutine());
    StartCoroutine(IdleNakedSequenceCoroutine());
    StartCoroutine(SkinUpdateSequenceCoroutine());
    StartCoroutine(FollowBulbBoySequenceCoroutine());
    onLogic += OnLogic;
    onSceneStart += OnSceneStart;
  }

  private IEnumerator RestoreCoroutine()
  {
    FlipPoopessEvent();
    yield return new WaitForSeconds(scene.fadeOutTime + scene.fadeInTime);
    SlowDownAnimation();
    yield return null;
  }

  /// <summary>
  /// After a save is loaded, resets the pose, speeds animation up and faces Bulb Boy again. Normal
  /// speed returns once the fade-out and fade-in times have passed.
  /// </summary>
  private void OnDeserialized()
  {
    animations.SetStartPose();
    SpeedUpAnimation();
    StartCoroutine(RestoreCoroutine());
  }
}
