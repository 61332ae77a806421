/*
 * Toggles the TV's plug on each click. Each click flips _isIn and plays either the pull-out or the
 * push-back animation. Unplugging notifies the TV set at once through checkPlug, clears a dream
 * hint, moves a broken switch to its no-power loop and saves the game. Plugging back in first
 * waits for its animation and then calls checkPlug and restores the broken loop. OnDeserialized
 * reapplies the unplugged state after a load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_0_01A_Plug : AItem
{
    bool _isIn = true;

    [SerializeThis]
    public bool isIn { 
        get { return _isIn; } 
        set { _isIn = value; } 
    }

	private void OnClick()
	{
		Globals.StartCoroutineWithCursorManagement(this, PullPlugSequenceCoroutine());
	}

	private void OnLogic()
	{
	}

	public override void AwakeItem()
	{
	}
	
	public override void RegisterItem()
	{
		this.onClick += OnClick;
	}

	public IEnumerator PullPlugSequenceCoroutine()
	{
        animations.SetStartPose();

        // Flipped before checkPlug, because checkPlug reads isIn to decide whether the TVs run or
        // stop.
        _isIn = !_isIn;
        scene_0_01A_TV tvScene = (scene_0_01A_TV)scene;

        if (!_isIn)
        {
            tvScene.tvSet.checkPlug();
            animations.StartAnimation("pull_out_plug", false, 0, true);
            Globals.bulbBoy.dreamHints.ForgetDream("image_0_01_hint02_unplug_telly");
            item_0_01A_Switch sw = scene.items["Switch"].GetComponent<item_0_01A_Switch>();
            if (sw.isBroken)
            {
                sw.animations.StartAnimation("broken_loop_without_electricity", true, 0, true);
            }
            Globals.SaveGame("UnplugTVAction");
            // Returns one second before pull_out_plug ends. For example, 3 s left gives a 2 s
            // wait.
            yield return new WaitForSeconds(animations.DurationToAnimationEnd(0) - 1);
        }
        else
        {
            animations.StartAnimation("pull_out_plug2", false, 0, true);
            // Here the plug's animation finishes before the TVs restart through checkPlug.
            yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
            tvScene.tvSet.checkPlug();
            item_0_01A_Switch sw = scene.items["Switch"].GetComponent<item_0_01A_Switch>();
            if (sw.isBroken)
            {
                sw.animations.StartAnimation("broken_loop", true, 0, true);
            }
        }

        yield return null;
    }

    void OnDeserialized()
    {
        // Only the unplugged state needs restoring, because _isIn starts as true.
        if (!_isIn)
        {
            SpeedUpAnimation();
            animations.StartAnimation("pull_out_plug", false, 0, true);
            SlowDownAnimation();
            scene_0_01A_TV tvScene = (scene_0_01A_TV)scene;
            // Stops both movies and turns off the main room's TV light, as an unplug click would.
            tvScene.tvSet.checkPlug();
        }
    }
}
