/*
 * Runs the main room's television, which follows the subroom's channel and hosts the glove game.
 * Targeting plays a reach and loads Subroom_TV. Coming back with shouldPlayAnimation set plays the
 * reverse reach. StartGameSequenceCoroutine checks the plug through the subroom's tvSet. When
 * plugged in it shows noise and then mario and restarts the channel; when unplugged it gives the
 * glove back. StartMovieSequenceCoroutine loops a channel's clips. finishedPrevious orders
 * successive starts, playGame blocks starts during the game and playMovie ends the loop. Animation
 * event callbacks hide, show and remove the glove.
 */
using UnityEngine;
using System.Collections;

public class item_0_01_TV : AItem
{
    /// <summary>
    /// ReturnFromTV sets this before switching scenes, and OnSceneStart consumes it once.
    /// </summary>
    public bool shouldPlayAnimation = false;
    /// <summary>
    /// True while the glove game runs, so StartMovieSequenceCoroutine skips the movie.
    /// </summary>
    private bool playGame = false;
    /// <summary>
    /// Condition of the movie loop. A new start clears it so that the running loop ends after its
    /// current clip.
    /// </summary>
    private bool playMovie = false;

    [SerializeThis]
    private string currentAnimationName = string.Empty;

    private string firstPhaseMovieName = string.Empty;
    private string secondPhaseMovieName = string.Empty;

    /// <summary>
    /// False while a movie sequence owns the screen. Another start waits on it, and StopMovie sets
    /// it true directly.
    /// </summary>
    private bool finishedPrevious = true;
	
	private void OnLogic()
	{
	}

    private void OnSceneStart()
    {
        if (shouldPlayAnimation)
        {
            shouldPlayAnimation = false;
            Globals.StartCoroutineWithCursorManagement(this, LeaveSubsceneCoroutine());
        }

    }

	private void OnTarget()
	{
        Globals.StartCoroutineWithCursorManagement(this, EnterSubsceneCoroutine());
	}

	public override void AwakeItem()
	{
	}
	
	public override void RegisterItem()
	{
		this.onTarget += OnTarget;
        this.onSceneStart += OnSceneStart;
        // The sick_of_it event in the TV's animation takes the glove off bulbBoy.
        animations.AddEventCallback("sick_of_it", RemovePowerGlove);
        // bulbBoy's animation events hide the scene glove while he holds it and show it again on
        // removal.
        Globals.bulbBoy.animations.AddEventCallback("powerglove_add", HideGlove);
        Globals.bulbBoy.animations.AddEventCallback("powerglove_remove", ShowGlove);
        lightManager.StartShock(0.95f, 1.05f, 0f);
		SetMeshColorMultiplier (1.0f);
	}

    public void StartGameOnTV()
    {
        Globals.StartCoroutineWithCursorManagement(this, StartGameSequenceCoroutine());
    }

    public void RemovePowerGlove()
    {
        Globals.StartCoroutineWithCursorManagement(this, RemoveGloveSequenceCoroutine());
    }

    public IEnumerator LeaveSubsceneCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        // Waits 0.2 s after the scene starts, then reverses the reach that entered the subroom.
        Globals.bulbBoy.animations.StartAnimation("drawer_reach_reverse", false, 0, true);
        if (Globals.bulbBoy.fakeLightManager)
        {
            Globals.bulbBoy.fakeLightManager.StartFadeOut(2f, iTween.EaseType.linear, 0);
        }
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
    }

    public IEnumerator EnterSubsceneCoroutine()
	{
            // Start playing with Power Glove.
            Globals.bulbBoy.animations.StartAnimation("drawer_reach", false, 0, true);
            if (Globals.bulbBoy.fakeLightManager)
            {
                Globals.bulbBoy.fakeLightManager.StartFadeIn(0.25f, iTween.EaseType.linear, 0);
            }
            yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

            // The dream hint is cleared only after the reach finishes and the subroom load has
            // started.
            GameSceneManager.StartSceneWithName("Subroom_TV", string.Empty);
            Globals.bulbBoy.dreamHints.ForgetDream("image_0_01_hint01_look_telly");
	}

    /// <summary>
    /// Sequence to move power glove from scene to Bulb's hand and start the game.
    /// </summary>
    public IEnumerator StartGameSequenceCoroutine()
    {
        scene_0_01A_TV tvScene = ((scene_0_01A_TV)GameSceneManager.GetSceneWithName("Subroom_TV"));
        // Read before the take animation, so unplugging during the wait does not change the branch
        // taken.
        bool pluggedIn = tvScene.tvSet.isPluggedIn;
        Globals.bulbBoy.animations.StartAnimation("powerglove_take", false, 0, true);
        // Waits 1.5 s beyond the end of powerglove_take.
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0) + 1.5f);

        if (pluggedIn)
        {
            playGame = true;
            playMovie = false;

            // Silences every channel sound so that only the noise plays before the game.
            Globals.soundSystem.StopManual("tvb1_alien");
            Globals.soundSystem.StopManual("tvb2_he-man");
            Globals.soundSystem.StopManual("tvb3_ringu");

            animations.SetStartPose();
            animations.StartAnimation("glow_mix", true, 2, true);
            animations.StartAnimation("noise", true, 0, true);

            // Starts tv_noise only if it is not already playing, so it does not play twice.
            if(!Globals.soundSystem.IsPlayingManual("tv_noise"))
            {
                Globals.soundSystem.PlayManual ("tv_noise", ((scene_0_01_Main)scene).GetComponent<scene_0_01_Main>().soundsTVHelper);
            }            
            yield return new WaitForSeconds(0.5f);
            Globals.soundSystem.StopManual("tv_noise");
            animations.SetStartPose();
            animations.StartAnimation("glow_mix", true, 2, true);

            Globals.bulbBoy.animations.StartAnimation("powerglove_loop", true, 0, true);
            animations.StartAnimation("mario", false, 1, true);
            // mario plays on track 1 alongside glow on track 2. The wait is the rest of track 1
            // plus 1.5 s.
            yield return new WaitForSeconds(animations.DurationToAnimationEnd(1) + 1.5f);

            playGame = false;
            playMovie = true;

            // Clears playGame first, because restart reaches StartMovie, which skips while a game
            // runs.
            tvScene.tvSet.restart(true);
        }
        else
        {
            Globals.bulbBoy.animations.StartAnimation("powerglove_reverse", false, 0, true);
            yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0) + 0.5f);

            Globals.bulbBoy.animations.StartAnimation("better_not", false, 0, true);
            yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
            Globals.bulbBoy.animations.SetStartPose();


			item_0_01_Glove glove = scene.items["Glove"].GetComponent<item_0_01_Glove>();
			// The glove disabled itself when targeted. Enabling it again lets the player retry
			// after plugging in.
			glove.Enable();
        }

        yield return null;
    }

    public IEnumerator RemoveGloveSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("powerglove_reverse", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
    }

    public void ShowGlove()
    {
        scene_0_01_Main mainScene = (scene_0_01_Main)scene;
        item_0_01_Glove glove = mainScene.items["Glove"].GetComponent<item_0_01_Glove>();
        glove.Show();
    }

    public void HideGlove()
    {
        scene_0_01_Main mainScene = (scene_0_01_Main)scene;
        item_0_01_Glove glove = mainScene.items["Glove"].GetComponent<item_0_01_Glove>();
        glove.Hide();
    }

    /// <summary>
    /// Starts the movie with particular name.
    /// </summary>
    /// <param name="withNoise">Play noise or not.</param>
    public IEnumerator StartMovieSequenceCoroutine(bool withNoise = true)
    {
        // With no name, or during the game, only finishedPrevious = true and one yield run.
        if (currentAnimationName != string.Empty && !playGame)
        {
            this.playMovie = false;
            do
            {
                // Yields at least one frame. A running loop sees playMovie false after its clip,
                // exits and sets finishedPrevious true, which releases this wait.
                yield return null;
            } while (!finishedPrevious);
            // A start still waiting when the game began ends here.
            if (playGame)
            {
                // Skips the reset at the end, which the previous sequence already set to true.
                yield break;
            }
            // Claims the screen so that a later start waits on this sequence.
            finishedPrevious = false;
            animations.SetStartPose();
            animations.StartAnimation("glow_mix", true, 2, true);
            if (withNoise)
            {
                animations.StartAnimation("noise", true, 1, true);
                yield return new WaitForSeconds(0.5f);
                // The noise on track 1 stops after half a second, leaving glow on track 2.
                animations.StopAnimations(1);
            }
            else
            {
                Globals.soundSystem.StopManual("tv_noise");
            }
            // Each channel name maps to its sound and two clip phases. Any other name keeps the
            // phases from the previous call.
            if (currentAnimationName == "tvb1_alien")
            {
                Globals.soundSystem.PlayManual("tvb1_alien", ((scene_0_01_Main)scene).GetComponent<scene_0_01_Main>().soundsTVHelper);
                firstPhaseMovieName = "alien_1";
                secondPhaseMovieName = "alien_2";
            }
            else if (currentAnimationName == "tvb2_he-man")
            {
                Globals.soundSystem.PlayManual("tvb2_he-man",((scene_0_01_Main)scene).GetComponent<scene_0_01_Main>().soundsTVHelper);
                firstPhaseMovieName = "he_man_1";
                secondPhaseMovieName = "he_man_2";
            }
            else if (currentAnimationName == "tvb3_ringu")
            {
                Globals.soundSystem.PlayManual("tvb3_ringu", ((scene_0_01_Main)scene).GetComponent<scene_0_01_Main>().soundsTVHelper);
                firstPhaseMovieName = "ring_1";
                secondPhaseMovieName = "ring_2";
            }
            this.playMovie = true;
            while (playMovie)
            {
                string currentPhase = firstPhaseMovieName;
                int iteration = 0;

                // Example: iterations 1 to 5 play phase one; after iteration 5 the phase switches;
                // iterations 6 to 10 play phase two; after 10 the inner loop breaks and the outer
                // loop restarts at phase one.
                while (this.playMovie)
                {
                    finishedPrevious = false;
                    animations.ResetAnimations();
                    animations.StartAnimation(currentPhase, false, 0, true);
                    iteration++;
                    float waitTime = 0;
                    if (currentPhase == "ring_1")
                    {
                        // Each ring_1 clip gets an extra half second before the next clip starts.
                        waitTime += 0.5f;
                    }
                    yield return new WaitForSeconds(animations.DurationToAnimationEnd(0) + waitTime);
                    if (iteration == 5)
                    {
                        currentPhase = secondPhaseMovieName;
                    }
                    if (iteration >= 10)
                    {
                        break;
                    }
                }
            }
        }
        // Also reached when the start was skipped, so a later start does not wait forever.
        finishedPrevious = true;
        yield return null;
    }

    /// <summary>
    /// Stops the active movie.
    /// </summary>
    public IEnumerator StopMovieSequenceCoroutine()
    {
        animations.SetStartPose();
        animations.StartAnimation("off", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
    }

    /// <summary>
    /// Starts the movie with particular name using sequence for that.
    /// </summary>
    /// <param name="animationName">The name of animation on spindle's knob which was pressed.</param>
    /// <param name="withNoise">Play noise or not.</param>
    public void StartMovie(string animationName, bool withNoise = true)
    {
        if ((animations != null) && (animations.skeletonAnimation != null))
        {
            currentAnimationName = animationName;
            // Uses plain StartCoroutine and does not cancel older sequences. The finishedPrevious
            // handshake orders them instead.
            StartCoroutine(StartMovieSequenceCoroutine(withNoise));
        }
    }

    /// <summary>
    /// Stops the active movie using sequence for that.
    /// </summary>
    public void StopMovie()
    {
        if ((animations != null) && (animations.skeletonAnimation != null))
        {
            StopAllCoroutines();
            // StopAllCoroutines kills a running loop before it can reset this flag, so it is set
            // here.
            finishedPrevious = true;
            StartCoroutine(StopMovieSequenceCoroutine());
        }
    }
}
