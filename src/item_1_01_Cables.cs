/*
 * Live cables that spark at random and can shock the player. While no shock is running, OnLogic
 * counts a timer down. At zero it re-draws the timer between 3 and 12 seconds and flashes a short
 * spark if the item is enabled. Targeting the cables plays the electrocution animation, starts the
 * lamp's shock animation and lights, and holds the player with movement turned off. A click ends
 * the loop. Then the lights and effect are switched off, a cooldown animation plays, and movement
 * is restored.
 */
using UnityEngine;
using System.Collections;

public class item_1_01_Cables: AItem,
                ILogic,
                ITouchable
{
    /// <summary>
    /// This flag is shared by the shock loop and OnLogic. While it is true, random sparks pause,
    /// and a click clears it to end the shock.
    /// </summary>
    public bool underCurrent = false;
    /// <summary>
    /// Seconds until the next spark. It starts at 10 and is later re-drawn between 3 and 12.
    /// </summary>
    float time = 10;
    MeshRenderer electricRenderer;


    public item_1_01_Cables()
    {

    }


    public void OnTargetTouch()
    {
        Globals.StartCoroutineWithCursorManagement(this, this.ElectricShowSequenceCoroutine());
    }
        

    public void OnLogic()
    {
        
        if(!underCurrent)
        {
            time -= Time.deltaTime;
            if(time < 0)
            {
                time = Random.RandomRange(3f, 12f);
                if(IsItemEnabled())
                    StartCoroutine(ShowElectricSequenceCoroutine());
            }
        }
    }

    private IEnumerator ElectricShowSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("electrocute_touch");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.animations.StartAnimation("electrocute_loop", true);

        item_1_01_Lamp lamp = scene.items["Lamp"].GetComponent<item_1_01_Lamp>();
        lamp.animations.StartAnimation("shock", true, 1);
        electricRenderer.enabled = true;

        yield return new WaitForEndOfFrame();

        CursorManager.showCursor = true;
        Globals.bulbBoy.moveSystem.enabled = false;
        underCurrent = true;
        Globals.bulbBoy.lightManager.StartShock(0.8f, 1.2f);

        lamp.lightManager.Show();
        lamp.lightManager.StartShock();

        // Each frame checks for a fresh click. The shock has no timeout, so it lasts until a click
        // arrives.
        do
        {
            if(InputManager.clickDown)
            {
                underCurrent = false;
            }
            yield return null;
        }
        while(underCurrent);


        Globals.bulbBoy.lightManager.StopShock();
        lamp.lightManager.Hide();
        electricRenderer.enabled = false;
        CursorManager.showCursor = false;

        lamp.animations.StartAnimation("shock_turnoff", false, 1);
        Globals.bulbBoy.animations.StartAnimation("electrocute_cooldown");
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.moveSystem.enabled = true;
        yield return null;
    }


    private IEnumerator ShowElectricSequenceCoroutine()
    {
        Globals.soundSystem.PlayManual("electric_spark", gameObject);
        lightManager.Show();
        electricRenderer.enabled = true;

        // Each spark lasts a random 0.2 to 0.6 seconds.
        yield return new WaitForSeconds(Random.RandomRange(0.2f, 0.6f));

        electricRenderer.enabled = false;
        lightManager.Hide();
        Globals.soundSystem.StopManual("electric_spark");
    }


    public override void AwakeItem()
    {
        electricRenderer = meshes["spine_1_01_electric_cable"].GetComponent<MeshRenderer>();
    }

    public override void RegisterItem()
    {
        electricRenderer.enabled = false;
        // The shock effect is started once and then hidden. Later sparks only show and hide the
        // light.
        lightManager.StartShock(0.8f, 1.2f, 0);
        lightManager.Hide();

        this.onTarget += new DelegateOnTarget(OnTargetTouch);
        this.onLogic += new DelegateOnLogic(OnLogic);
    }
}
