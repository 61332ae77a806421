/*
 * Runs the main subroom. It finds three player bodies (walking, mothdog and the one used inside),
 * points Globals.bulbBoy at the one in control, and turns on the navigation obstacles that fit
 * that body. On first entry, BeginToFadeIn checks whether a game is loading, whether the tongue
 * scene's evilDefeated is set, or whether the last save was inside the tongue subscene.
 * BeginSequenceCoroutine then picks the intro, the return-from-decoy branch or the
 * return-from-inside branch, using firstTime and the two return flags. AwakeScene also makes sure
 * a second looping music source exists, which PlayMusic2SequenceCoroutine fades in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[SceneName("Subroom_Main", 0, SceneScope.SubRoom)]
public class scene_5_05B_Main : SubGameScene
{
    #region Attributes
    /// <summary>
    /// insideSubsceneA is one of three conditions, with needToSetBulbBoyInside and a non-zero
    /// insideBulbBoyPosition, that let SetBulbBoyInside restore a stored position.
    /// </summary>
    [SerializeThis]
    public bool insideSubsceneA = false;
    [SerializeThis]
    public bool insideSubsceneC = false;
    public bool needToSetBulbBoyInside = false;
    /// <summary>
    /// Vector3.zero stands for "no stored position", so a stored position exactly at the origin is
    /// never restored.
    /// </summary>
    [SerializeThis]
    public Vector3 insideBulbBoyPosition = Vector3.zero;

    public BulbBoy bulbBoyMain;
    public BulbBoy mothdogMain;

    private BulbBoy bulbBoyInside;

    /// <summary>
    /// Obstacles follow the body in control: both walking obstacles for the walking body, only the
    /// fly obstacle for the mothdog, and none after SetBulbBoyFireballDeath.
    /// </summary>
    private PolyNavObstacle topWalkingObstacle;
    private PolyNavObstacle bottomWalkingObstacle;
    private PolyNavObstacle bottomFlyObstacle;
    public mono_5_05B_C_MeatParticleManager meatParticlesManager;
    public mono_5_05B_BloodParticleManager bloodParticlesManager;
    private CC_HueSaturationValue hsv;

    /// <summary>
    /// ReturnFromInside and ReturnFromDecoy set these flags before restarting the scene, and
    /// BeginSequenceCoroutine reads them to pick how to re-enter.
    /// </summary>
    public bool retrunFromInside = false;
    public bool returnFromDecoy = false;

    #endregion

    public override void AwakeScene()
    {
        bulbBoyMain = GameObject.Find("BulbBoyWalking_5_05B").GetComponent<BulbBoy>();
        mothdogMain = GameObject.Find("BulbBoyMothdog_5_05B").GetComponent<BulbBoy>();
        bulbBoyInside = GameObject.Find("BulbBoyRollInside_A_5_05B").GetComponent<BulbBoy>();
        // The mothdog starts with its nav agent and its BulbBoy component turned off;
        // SetMothdogMain turns both on when control passes to it.
        mothdogMain.GetComponent<CustomPolyNavAgent>().enabled = false;
        mothdogMain.enabled = false;
        topWalkingObstacle = GameObject.Find("TopWalkingObstacle").GetComponent<PolyNavObstacle>();
        bottomWalkingObstacle = GameObject.Find("BottomWalkingObstacle").GetComponent<PolyNavObstacle>();
        bottomFlyObstacle = GameObject.Find("BottomFlyObstacle").GetComponent<PolyNavObstacle>();
        meatParticlesManager = transform.FindChild("MeatParticlesManager").GetComponent<mono_5_05B_C_MeatParticleManager>();
        bloodParticlesManager = transform.FindChild("BloodParticlesManager").GetComponent<mono_5_05B_BloodParticleManager>();
        hsv = Globals.GetCameraHSV();
        // Fades stay blocked from awake on. BeginToFadeIn unblocks them on a normal entry, and
        // StartLastBossFight unblocks them after a one-frame wait.
        FadeManager.blockFadeManager = true;

        // An AudioSource on the music object that already holds the named clip is reused, so
        // awaking again doesn't add a second source. Otherwise a new source is added and the clip
        // is loaded from Resources. Both paths set looping and route the source to the first mixer
        // group matching "Music".
        if (SoundSystem.music2 == null)
        {
            AudioSource[] audioSourcesOnMusicObject = Globals.musicObject.GetComponents<AudioSource>();
            AudioSource existingMusic2Source = null;
            for (int index = 0; index < audioSourcesOnMusicObject.Length; index++)
			{
                if (audioSourcesOnMusicObject[index] != null && audioSourcesOnMusicObject[index].clip != null && audioSourcesOnMusicObject[index].clip.name == "Fart you Grandma!")
				{
                    existingMusic2Source = audioSourcesOnMusicObject[index];
                    break;
				}
			}

            if (existingMusic2Source == null && SoundSystem.music2 == null)
            {
                SoundSystem.music2 = Globals.musicObject.AddComponent<AudioSource>();
                SoundSystem.music2.playOnAwake = false;
                SoundSystem.music2.loop = true;
                // ignoreListenerPause keeps this track audible while AudioListener.pause is true,
                // as BeginToFadeIn sets it when loading inside subscene A.
                SoundSystem.music2.ignoreListenerPause = true;
                SoundSystem.music2.clip = Resources.Load<AudioClip>("Sounds/Common/Fart you Grandma!");
                SoundSystem.music2.outputAudioMixerGroup = Globals.soundSystem.audioMixer.FindMatchingGroups("Music")[0];
            }
            else if (existingMusic2Source != null && SoundSystem.music2 == null)
            {
                SoundSystem.music2 = existingMusic2Source;
                SoundSystem.music2.playOnAwake = false;
                SoundSystem.music2.loop = true;
                SoundSystem.music2.ignoreListenerPause = true;
                SoundSystem.music2.outputAudioMixerGroup = Globals.soundSystem.audioMixer.FindMatchingGroups("Music")[0];
            }
        }
    }

    public IEnumerator PlayMusic2SequenceCoroutine()
    {
        Globals.soundSystem.ChangeMusicVolume("Subroom_Main", 0.2f, 0.0f);

        float progress = 0.0f;
        // On a frame where the source isn't playing, the loop only calls Play. Progress advances
        // only on later frames while it plays, and the loop ends at progress 1. Volume is set to
        // 0.9 × progress only while it is below 0.9, so it climbs toward 0.9 and is never lowered
        // here.
        do
        {
            if (SoundSystem.music2)
            {
                if (SoundSystem.music2.isPlaying == false)
                {
                    SoundSystem.music2.Play();
                }
                else
                {
                    Globals.IncrementProgress(ref progress, 0.5f, -1.0f);
                    if (SoundSystem.music2.volume < 0.9f)
                    {
                        SoundSystem.music2.volume = 0.9f * progress;
                    }
                }
            }

            yield return null;
        } while (progress < 1.0f);
    }

    public void ReturnFromInside()
    {
        // BeginSequenceCoroutine reads this flag after the restart to take the return-from-inside
        // branch.
        retrunFromInside = true;
        GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
        CursorManager.showCursor = true;
    }

    public void ReturnFromDecoy()
    {
        returnFromDecoy = true;
        GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
        CursorManager.showCursor = true;
    }

    public void SetBulbBoyFireballDeath()
    {
        topWalkingObstacle.enabled = false;
        bottomWalkingObstacle.enabled = false;
        bottomFlyObstacle.enabled = false;
    }

    /// <summary>
    /// The walking body takes control: both walking obstacles are on and the fly obstacle is off.
    /// </summary>
    public void SetBulbBoyMain()
    {
        topWalkingObstacle.enabled = true;
        bottomWalkingObstacle.enabled = true;
        bottomFlyObstacle.enabled = false;

        // Both the walking body and the mothdog end up active, but only the walking body is tagged
        // and made Globals.bulbBoy; the mothdog's light manager object is turned off.
        bulbBoyMain.gameObject.SetActive(true);
        mothdogMain.gameObject.SetActive(true);
        mothdogMain.lightManager.gameObject.SetActive(false);
        
        bulbBoyInside.gameObject.SetActive(false);
        bulbBoyInside.tag = "Untagged";
        mothdogMain.tag = "Untagged";
        Vector3 bulbBoyPosition = bulbBoyMain.transform.position;
        bulbBoyPosition.z = -3f;
        bulbBoyMain.transform.position = bulbBoyPosition;
        // Globals.bulbBoy must be reassigned before the tag, hint manager, head helper and audio
        // listener calls, since each acts on whichever body it holds.
        Globals.bulbBoy = bulbBoyMain;
        Globals.bulbBoy.tag = "BulbBoy";
        Globals.bulbBoy.GetComponent<DreamHintManager>().enabled = true;
        Globals.bulbBoy.UpdateHeadHelper();

        Globals.soundSystem.SetAudioListenerToFollowBulbBoy();
    }

    public void SetMothdogMain()
    {
        topWalkingObstacle.enabled = false;
        bottomWalkingObstacle.enabled = false;
        bottomFlyObstacle.enabled = true;

        mothdogMain.gameObject.SetActive(true);

        bulbBoyInside.gameObject.SetActive(false);
        bulbBoyMain.tag = "Untagged";
        bulbBoyInside.tag = "Untagged";

        // The light objects are copied from the body that is still Globals.bulbBoy, so this must
        // run before the reassignment below.
        mothdogMain.lightManager.SetVLight(Globals.bulbBoy.lightManager.vLight, Globals.bulbBoy.lightManager.vShadow);

        Globals.bulbBoy = mothdogMain;
        Globals.bulbBoy.tag = "BulbBoy";
        Globals.bulbBoy.GetComponent<DreamHintManager>().enabled = true;
        Globals.bulbBoy.GetComponent<CustomPolyNavAgent>().enabled = true;
        Globals.bulbBoy.enabled = true;
        // From here on Grandpa2 interacts with the mothdog rather than the walking body.
        npcs["Grandpa2"].GetComponent<npc_5_05B_Grandpa2>().bulbBoyToInteract = mothdogMain;
        Globals.bulbBoy.UpdateHeadHelper();

        Globals.soundSystem.SetAudioListenerToFollowBulbBoy();

        Globals.bulbBoy.dreamHints.SetBodyToGameObject(Globals.bulbBoy.gameObject, Globals.bulbBoy.animations, "dream_start", "dream_loop",
            "dream_reverse", "fly_loop_bb", true);
    }

    public void SetBulbBoyInside(bool fromEar)
    {
        Globals.musicObject.transform.parent = null;

        bulbBoyMain.gameObject.SetActive(false);
        mothdogMain.gameObject.SetActive(false);

        bulbBoyInside.gameObject.SetActive(true);
        bulbBoyMain.tag = "Untagged";
        mothdogMain.tag = "Untagged";
        Globals.bulbBoy = bulbBoyInside;
        Globals.bulbBoy.tag = "BulbBoy";
        Globals.bulbBoy.GetComponent<DreamHintManager>().enabled = true;
        Globals.bulbBoy.UpdateHeadHelper();
        Globals.soundSystem.SetAudioListenerToFollowBulbBoy();
        // Outside an ear entry, the inside body starts at the inside scene's
        // BulbBoyHeadStartHelper. A stored position then overrides either start point when all
        // three conditions hold, and the flag is cleared so this applies only once.
        if (fromEar == false)
        {
            Globals.bulbBoy.transform.position = GameSceneManager.GetSceneWithName("Subroom_A_Inside").GetComponent<scene_5_05B_A_Inside>().globalHelpers["BulbBoyHeadStartHelper"].transform.position;
        }
        if (needToSetBulbBoyInside && insideSubsceneA && insideBulbBoyPosition != Vector3.zero)
        {
            Globals.bulbBoy.transform.position = insideBulbBoyPosition;
            needToSetBulbBoyInside = false;
        }
        Globals.bulbBoy.dreamHints.SetBodyToStandardBulbBoy(true, String.Empty);
    }

    private IEnumerator MothdogStartSequenceCoroutine()
    {
        mothdogMain.GetComponent<AnimationsFramework>().StartAnimation("fly_loop", true);

        float flyTime = 3.0f;

        // The mothdog follows the StartMothdogPath path at constant speed over flyTime, and the
        // coroutine waits the same time before braking.
        iTween.MoveTo(mothdogMain.gameObject, iTween.Hash("path", iTweenPath.GetPath("StartMothdogPath"), "time", flyTime, "easetype", iTween.EaseType.linear));

        yield return new WaitForSeconds(flyTime);

        // Braking eases from the current position to the helper over 0.4 s using sine ease-out.
        // For example, at time 0.2 the ratio is 0.5 and the mothdog is about sin(π/4) ≈ 0.71 of
        // the way there.
        float time = 0.0f;
        const float breakingTime = 0.4f;
        Vector3 start = mothdogMain.gameObject.transform.position;
        Vector3 target = globalHelpers["BreakingMothdogHelper"].transform.position;

        do
        {
            time += Time.deltaTime;
            mothdogMain.gameObject.transform.position = start + (target - start) * iTween.easeOutSine(0.0f, 1.0f, time / breakingTime);
            // Braking stops as soon as any other subscene becomes the active one.
            if (GameSceneManager.actualSubScene != GameSceneManager.mainScene)
            {
                yield break;
            }

            yield return null;
        } while (time < breakingTime);
    }

    private IEnumerator StartSequenceCoroutine()
    {
        // The intro starts with a sad skin, the light out and the cursor hidden. After 1.5 s the
        // light fades in, the player walks to the placement helper and the mothdog flight starts;
        // the wave plays once the walk ends.
        Globals.bulbBoy.animations.SetSkin("sad");
        Globals.bulbBoy.lightManager.StartFadeOut(0.0f, iTween.EaseType.linear, 0.0f);
        CursorManager.showCursor = false;
        mothdogMain.transform.position = globalHelpers["StartMothdogPathHelper"].transform.position;

        yield return new WaitForSeconds(1.5f);

        Globals.bulbBoy.lightManager.StartFadeIn(1.2f, iTween.EaseType.linear, 0.5f);
        var bbTarget = globalHelpers["PlaceBulbBoyAfterStartScene"];
        Globals.bulbBoy.moveSystem.StartMove(bbTarget.transform.position);
        StartCoroutine(MothdogStartSequenceCoroutine());

        do
        {
            yield return null;
        } while (Globals.bulbBoy.moveSystem.moving);

        // The 2D light is off for the whole wave animation and comes back on after it.
        Globals.bulbBoy.lightManager.enabled2DVLS = false;
        Globals.bulbBoy.animations.SetSkin("happy");
        Globals.bulbBoy.animations.StartAnimation("wave_grandpa", false);

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.lightManager.enabled2DVLS = true;

        // One frame end later the cursor is shown, the door mask is hidden and the polka object's
        // z is set to -1.
        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
        transform.FindChild("Background").Find("door_mask").GetComponent<SpriteRenderer>().enabled = false;
        var polka = transform.FindChild("Background").Find("polka").gameObject;
        polka.transform.position = Globals.Vector3WithZ(polka.transform.position, -1.0f);
    }

    void Start()
    {
        GameSceneManager.StartSceneWithName("Subroom_Main", String.Empty);
        // Each time the mothdog starts moving, Grandpa2's OnStartMove is called.
        mothdogMain.onStartMove += npcs["Grandpa2"].GetComponent<npc_5_05B_Grandpa2>().OnStartMove;
    }

    private IEnumerator StartLastBossFight()
    {
        // One frame passes before the loading state is cleared, fades are unblocked and the tongue
        // subscene starts.
        yield return null;
        isLoadingGame = false;
        FadeManager.blockFadeManager = false;
        GameSceneManager.StartSceneWithName("Subroom_C_Tongue", String.Empty);
    }

    public override void BeginToFadeIn()
    {
        // Checked only on first entry. A successful load marks the scene as loading and keeps
        // fades blocked. Otherwise, a set evilDefeated hides both bodies and starts the Grandpa2
        // Exploding state, and a last save named InsideTongueSubscene starts the tongue subscene;
        // both of these call base and return early.
        if (firstTime)
        {
            if (Globals.LoadGame() == true)
            {
                isLoadingGame = true;
                FadeManager.blockFadeManager = true;
            }
            else
            {
                bool evilDefeated = false;
                scene_5_05B_C_Tongue2 cTongue = GameSceneManager.GetSceneWithName("Subroom_C_Tongue").GetComponent<scene_5_05B_C_Tongue2>();
                if (cTongue && cTongue.evilDefeated)
                {
                    evilDefeated = true;
                }

                if (evilDefeated)
                {
                    mothdogMain.gameObject.SetActive(false);
                    bulbBoyMain.gameObject.SetActive(false);
                    Globals.SetCameraGreen();

                    npcs["Grandpa2"].GetComponent<npc_5_05B_Grandpa2>().ChangeState(npc_5_05B_Grandpa2.State.Exploding);

                    base.BeginToFadeIn();
                    return;
                }
                else if (Globals.lastSaveName == "InsideTongueSubscene" && !evilDefeated)
                {
                    StartCoroutine(StartLastBossFight());

                    base.BeginToFadeIn();
                    return;
                }
            }
        }
        // Loading inside subscene A pauses the listener; the second music source is set to ignore
        // that pause.
        if (isLoadingGame && insideSubsceneA)
        {
            AudioListener.pause = true;
        }
        // On a normal entry, fades are unblocked, the begin sequence starts and the player's move
        // direction is set to 1.
        if (isLoadingGame == false)
        {
            FadeManager.blockFadeManager = false;
            StartCoroutine(BeginSequenceCoroutine());
            Globals.bulbBoy.moveSystem.direction = 1;
        }

        base.BeginToFadeIn();

        // Main music starts only on a first entry that isn't loading a save.
        if (firstTime && isLoadingGame == false)
        {
            Globals.soundSystem.ChangeMusicVolume("Subroom_Main", 0.0f, 0.55f);
            Globals.soundSystem.PlayMusic();
        }
    }

    private IEnumerator BeginSequenceCoroutine()
    {
        Globals.SetCameraGreen(hsv);
        // firstTime is checked before both return flags, and the decoy flag before the inside
        // flag.
        if (firstTime)
        {
            SetBulbBoyMain();
            StartCoroutine(StartSequenceCoroutine());
        }
        else if (returnFromDecoy == true)
        {
            returnFromDecoy = false;
            npcs["Grandpa2"].GetComponent<npc_5_05B_Grandpa2>().ChangeState(npc_5_05B_Grandpa2.State.TakeHeadByMothdogAfterDecoy);
        }
        else if (retrunFromInside == true)
        {
            items["GrandpaKnob"].GetComponent<item_5_05B_GrandpaKnob>().Disable();

            bool evilDefeated = false;
            scene_5_05B_C_Tongue2 cTongue = GameSceneManager.GetSceneWithName("Subroom_C_Tongue").GetComponent<scene_5_05B_C_Tongue2>();
            if (cTongue.evilDefeated)
            {
                evilDefeated = true;
            }

            // In the defeated case retrunFromInside stays set and control isn't switched; the
            // other case clears the flag and gives control to the mothdog.
            if (evilDefeated)
            {
                npcs["Grandpa2"].GetComponent<npc_5_05B_Grandpa2>().ChangeState(npc_5_05B_Grandpa2.State.Exploding);
            }
            else
            {
                retrunFromInside = false;
                SetMothdogMain();
                npcs["Grandpa2"].GetComponent<npc_5_05B_Grandpa2>().ChangeState(npc_5_05B_Grandpa2.State.TakeHeadByMothdogAfterInside);
            }
        }
        
        yield return null;
    }

    protected override void FadeOutCompleted(SubGameScene nextScene)
    {
        base.FadeOutCompleted(nextScene);
    }

    public override void OnRestarted()
    {
    }

	#region Standard methods
    public override void Logic()
    {
        // Pressing T stops the main music and starts the tongue subscene directly.
        if (Input.GetKeyDown(KeyCode.T))
        {
            SoundSystem.music.Stop();
            GameSceneManager.StartSceneWithName("Subroom_C_Tongue", String.Empty);
        }
    }
	#endregion Standard methods
}
