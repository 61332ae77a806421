using UnityEngine;
using System.Collections;

/// <summary>
/// The structure that will handle all TV operations.
/// </summary>
public class struct_0_01A_TVSet
{
    public item_0_01A_Plug _plug;   // A reference to the plug object.
    public item_0_01A_Movie _movie; // A reference to the movie object.
    public item_0_01A_Button[] _buttons;    // An array of buttons on TV's spindle.

    private item_0_01A_Button currentPressedButton;     // The button that is currently pressed.
    public bool isOn = true;                            // Is TV turned on?

    /// <summary>
    /// The constructor of the TV structure.
    /// </summary>
    /// <param name="movie">The movie object that is on TV's screen.</param>
    /// <param name="buttons">Buttons of TV's spindle.</param>
    /// <param name="plug">The TV's plug.</param>
    /// <param name="isOn">Is TV already turned on after this action.</param>
    public struct_0_01A_TVSet(item_0_01A_Movie movie, item_0_01A_Button[] buttons, item_0_01A_Plug plug, bool isOn)
    {
        this._movie = movie;
        this._buttons = buttons;
        // Button index 1 is the default channel, so at least two buttons are required. Assigning
        // through the property triggers restart before _plug is set; restart tolerates a null
        // plug.
        this.CurrentPressedButton = this._buttons[1];
        this.isOn = isOn;
        this._plug = plug;
    }

    /// <summary>
    /// Gets or sets the currently pressed button.
    /// </summary>
    public item_0_01A_Button CurrentPressedButton
    {
        get
        {
            return this.currentPressedButton;
        }
        set
        {
            this.currentPressedButton = value;
            // Every assignment restarts the film with static, including the one in the
            // constructor.
            this.restart(true);
        }
    }

    /// <summary>
    /// Checks if TV is plugged in.
    /// </summary>
    public bool isPluggedIn
    {
        get
        {
            return this._plug.isIn;
        }
    }

    /// <summary>
    /// Sets the pressed button and enables the state of the spindle's knobs.
    /// </summary>
    /// <param name="newCurrentButton">The new button that should be pressed.</param>
    public void setButtonPressed(item_0_01A_Button newCurrentButton)
    {
        // Pressing the current button again does nothing, so the film does not restart.
        if (this.CurrentPressedButton == newCurrentButton)
        {
            return;
        }

        foreach (item_0_01A_Button btn in this._buttons)
        {
            // All buttons are released first. restart then presses only the new one.
            btn.SetState(false);
        }

        this.CurrentPressedButton = newCurrentButton;
    }

    /// <summary>
    /// Checks the TV's plug and makes TV work or stop.
    /// </summary>
    public void checkPlug()
    {
        scene_0_01_Main mainScene = (scene_0_01_Main)GameSceneManager.GetSceneWithName("Subroom_Main");
        
        GameObject lightObj = mainScene.items["TV_Set"].transform.FindChild("Light").gameObject;
        if (this._plug.isIn)
        {
            // On plug-in, the film restarts on both screens and the main room's TV stage is marked
            // unfinished.
            restart(true);
            mainScene.tvStage.IsFinished = false;
            lightObj.SetActive(true);
        }
        else
        {
            this._movie.StopMovie();
            item_0_01_TV tv = mainScene.items["TV_Set"].GetComponent<item_0_01_TV>();
            // Unplugging counts as finishing the TV stage in the main room.
            mainScene.tvStage.IsFinished = true;
            tv.StopMovie();
            lightObj.SetActive(false);
        }
    }

    /// <summary>
    /// Starts the activity for the current button.
    /// </summary>
    /// <param name="withNoise">TV goes nuts before or not.</param>
    public void restart(bool withNoise = true)
    {
        // The pressed state is shown even when the TV has no power, so the channel can be changed
        // while unplugged.
        this.currentPressedButton.SetState(true);

        if (this._plug != null && !this._plug.isIn)
        {
            return;
        }

        scene_0_01_Main mainScene = (scene_0_01_Main)GameSceneManager.GetSceneWithName("Subroom_Main");

        if ((this._movie != null) && (mainScene.items != null))
        {
            // Both the close-up and the main room's TV play the same channel.
            this._movie.StartMovie(this.CurrentPressedButton.movieAnimationName, withNoise);
            item_0_01_TV tv = mainScene.items["TV_Set"].GetComponent<item_0_01_TV>();
            tv.StartMovie(this.CurrentPressedButton.movieAnimationName, withNoise);
        }

    }

    /// <summary> 
    /// Coroutine example.
    /// </summary>
    public IEnumerator ExampleSequenceCoroutine()
    {
        yield return null;
    }
}
