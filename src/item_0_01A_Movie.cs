/*
 * Runs the movie shown on the TV screen inside the TV subroom. StartMovie cancels any sequence
 * still running on this object, stores the requested animation name and starts
 * StartMovieSequenceCoroutine under cursor management. That sequence plays a half-second noise
 * loop and then loops the stored animation. StopMovie stops the noise sound and plays turn_off.
 * The first flag keeps the noise sound silent on the first start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_0_01A_Movie : AItem
{
	[SerializeThis]
	private string currentAnimationName = string.Empty;
	/// <summary>
	/// Cleared after the first start, so every later start with FadeManager.direction at 0 plays
	/// tv_noise.
	/// </summary>
	private bool first = true;
	
	private void OnLogic()
	{
	}
	
	private void OnTarget()
	{
	}

	public override void AwakeItem()
	{
	}
	
	public override void RegisterItem()
	{
		this.onTarget += OnTarget;
		this.onLogic += OnLogic;
	}

    public IEnumerator StartMovieSequenceCoroutine()
	{
		// With an empty name only the final one-frame yield runs, so the screen keeps its current
		// animation.
		if (currentAnimationName != string.Empty) {
            StopMovieSounds ();
            animations.SetStartPose();
            animations.StartAnimation("noise_loop", true, 0, true);
            // The noise sound plays only when this is not the first start and
            // FadeManager.direction is 0.
            if (!first && FadeManager.direction == 0)
            {
                Globals.soundSystem.PlayManual ("tv_noise");
            }
            first = false;
			yield return new WaitForSeconds(0.5f);
			animations.SetStartPose();
			Globals.soundSystem.StopManual ("tv_noise");
            animations.StartAnimation(currentAnimationName, true, 0, true);
		}

        yield return null; 
    }

    void StopMovieSounds()
    {
        Globals.soundSystem.StopManual("tvb1_alien");
        Globals.soundSystem.StopManual("tvb2_he-man");
        Globals.soundSystem.StopManual("tvb3_ringu");
    }

    public IEnumerator StopMovieSequenceCoroutine()
    {
        StopMovieSounds();
        animations.SetStartPose();
        animations.StartAnimation("turn_off", false, 0, true);
        // Waits out the rest of turn_off on track 0 before resetting the pose.
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.SetStartPose();

        yield return null;
    }

    public void StartMovie(string animationName, bool withNoise = true)
    {
        if ((animations != null) && (animations.skeletonAnimation != null))
        {
			// Cancels an earlier sequence so that, once its half-second wait ends, it cannot
			// overwrite the newly chosen animation.
			StopAllCoroutines ();
            currentAnimationName = animationName;
            Globals.StartCoroutineWithCursorManagement(this, StartMovieSequenceCoroutine());
        }
    }

    public void StopMovie()
    {
        if ((animations != null) && (animations.skeletonAnimation != null))
        {
			StopAllCoroutines ();
            // Stopped here because the cancelled start sequence may have been halted between
            // PlayManual and StopManual of the noise.
            Globals.soundSystem.StopManual ("tv_noise");
            Globals.StartCoroutineWithCursorManagement(this, StopMovieSequenceCoroutine());
        }
    }
}
