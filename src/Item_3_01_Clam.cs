/*
 * Hides the character inside a clam when the clam is targeted. RegisterItem hooks OnTarget, which
 * starts one coroutine. That coroutine freezes movement, raises the character while fading its
 * head out, then hides it and waits for a click. The click reverses the rise and fade, restores
 * gravity and movement, and sends the character toward the clicked point. Larvae cannot see the
 * character for the whole hidden span.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class item_3_01_Clam : AItem
{
    /// <summary>
    /// Set when hiding starts and cleared by the first click; the wait loop below keeps running
    /// while it is true.
    /// </summary>
    private bool hidden = false;

    void OnLogic()
    {

    }

    public void OnTarget()
	{
        StartCoroutine(HideSequenceCoroutine());
	}

    private IEnumerator HideSequenceCoroutine()
    {
        AnimationsFramework animationsHead = Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_head").GetComponent<AnimationsFramework>();

        // The clam stays disabled for the whole sequence and is enabled again only once the
        // character has climbed back out.
        Disable();
        CursorManager.showCursor = false;
        item_3_01_Larva.canSeeBulbBoy = false;
        hidden = true;
        // Saved so the original gravity can be put back at the end; gravity is zeroed meanwhile so
        // the scripted position changes are not pulled down.
        float gravityScale = Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale;
        animations.StartAnimation("action");
        animationsHead.StartAnimation("clam_jump");
        Globals.bulbBoy.moveSystem.enabled = false;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        float prog = 0;
        Vector3 startPosition = Globals.bulbBoy.transform.position;
        Vector3 offsetPosition = Vector3.zero;
        float alpha = 1;
        // Each frame the character rises 0.75 times progress and the head alpha is 1 minus
        // progress, so at prog 0.5 it is 0.375 units up at half opacity; the loop ends once prog
        // reaches 1.
        do
        {
            Globals.IncrementProgress(ref prog, 0.15f);
            offsetPosition.y = 0.75f * prog;
            Globals.bulbBoy.transform.position = startPosition + offsetPosition;
            alpha = 1 - prog;
            animationsHead.skeletonAnimation.skeleton.a = alpha;
            yield return null;
        } while (prog < 1);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        yield return new WaitForSeconds(animationsHead.DurationToAnimationEnd());
        Globals.bulbBoy.Hide();
        // Alpha is reset to 1 after hiding so the head is fully visible when the character is
        // shown again.
        animationsHead.skeletonAnimation.skeleton.a = 1;
        animations.StartAnimation("idle_closed", true);
        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;

        // Starts at the current pointer position and is then replaced by the position of the click
        // that ends the hiding.
        Vector3 clickPosition = InputManager.mousePosition3D;
        do
        {
            yield return null;
            if (InputManager.clickDown)
            {
                hidden = false;
                clickPosition = InputManager.mousePosition3D;
            }
        } while (hidden);

        CursorManager.showCursor = false;

        item_3_01_Larva.canSeeBulbBoy = true;

        yield return null;
        Globals.bulbBoy.Show();
        animations.StartAnimation("action");
        animationsHead.StartAnimation("clam_jump_reverse");

        prog = 0;
        // Mirror of the first loop: the offset goes from 0.75 back to 0 and alpha goes from 0 to
        // 1.
        do
        {
            Globals.IncrementProgress(ref prog, 0.15f);
            offsetPosition.y = 0.75f * (1 - prog);
            Globals.bulbBoy.transform.position = startPosition + offsetPosition;
            alpha = prog;
            animationsHead.skeletonAnimation.skeleton.a = alpha;
            yield return null;
        } while (prog < 1);
        Enable();
        Globals.bulbBoy.moveSystem.enabled = true;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = gravityScale;
        // WakeUp makes the body respond to the restored gravity at once.
        Globals.bulbBoy.GetComponent<Rigidbody2D>().WakeUp();
        yield return new WaitForSeconds(animationsHead.DurationToAnimationEnd());
        yield return new WaitForSeconds(animations.DurationToAnimationEnd());
        animations.StartAnimation("idle", true);
        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
        // Walks the character toward the point that was clicked to leave the clam.
        Globals.bulbBoy.StartMoveSystem(clickPosition);
        yield return null;
    }

    public override void AwakeItem()
    {

    }

	public override void RegisterItem()
	{
        onTarget += OnTarget;
	}
}
