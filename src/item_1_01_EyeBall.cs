/*
 * An eyeball that starts hidden and appears when the spider's animation raises "eyeball_hide". It
 * disappears on the player's "hide_eyeball" event. Targeting it plays the take animation and
 * grants an achievement once that animation ends.
 */
using UnityEngine;
using System.Collections;

public class item_1_01_EyeBall: AItem
{
    public item_1_01_EyeBall()
    {

    }

    public void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, TakeEyeBallSequenceCoroutine());
    }

    private IEnumerator TakeEyeBallSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("eyeball_take");

        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

        Globals.SetAchievement("ACHIEVEMENT_9_JESSY_C");

    }


    public override void AwakeItem()
    {

    }

    public override void RegisterItem()
    {
        scene.npcs["Spider"].GetComponent<npc_1_01_Spider>().animations.AddEventCallback("eyeball_hide", ShowAndEnable);
        Globals.bulbBoy.animations.AddEventCallback("hide_eyeball", HideAndDisable);
        // The eyeball is hidden and disabled at registration, so it cannot be targeted until the
        // spider's event shows it.
        HideAndDisable();

        onTarget += new DelegateOnTarget(OnTarget);
    }
}
