/*
 * Lets the character take a dead fish as its body and switch to swimming. Targeting starts a
 * managed coroutine that marks the fish collected in a serialized flag, hides the head and plays
 * the fish animation. After the animation ends, or the character dies, it calls
 * ChangeMovingSystem. That method sets the move type to Swim, turns on the nav polygon and agent,
 * zeroes gravity, shows the fish mesh, retunes the live larvae and starts a laugh sequence that
 * saves the game. On load, a set flag replays ChangeMovingSystem at the character's current
 * position instead of the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class item_3_01_DeadFish : AItem
{
    [SerializeThis]
    private bool isCollected = false;

    void OnLogic()
    {

    }

    private IEnumerator TargetCollectSequenceCoroutine()
    {
        // Set first; OnDeserialized reads the serialized value to decide whether the swim setup
        // must be rebuilt.
        isCollected = true;
        Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_head").gameObject.SetActive(false);
        animations.StartAnimation("empty_start_head");
        yield return null;
        float time = animations.DurationToAnimationEnd();
        // Counts down the animation length frame by frame, but stops early if the character dies,
        // so the switch still happens after a death.
        do
        {
            time -= Time.deltaTime;
            yield return null;
        } while (time > 0 && !Globals.bulbBoy.dead);
        Globals.bulbBoy.dreamHints.ForgetDream("image_3_01_hint07_use_fish");
        // The fish's own position is passed in, so the character is placed exactly where the fish
        // was.
        ChangeMovingSystem(transform.position);
    }

    /// <summary>
    /// Shared by the collect sequence and the restore path; the argument is where the character is
    /// placed. It does the whole swim setup in one pass: nav polygon and agent on, gravity off,
    /// fish mesh shown, rotation cleared, camera Y offset zeroed, the clam disabled and Anemone5 no
    /// longer prepared.
    /// </summary>
    private void ChangeMovingSystem(Vector3 bbPos)
    {
        HideAndDisable();
        Globals.bulbBoy.moveTypeEnum = ABulbBoy.MoveTypeEnum.Swim;
        Globals.bulbBoy.moveSystem.StartMoveObserver(Globals.bulbBoy.gameObject);
        GameObject.Find("@PolyNav2D").GetComponent<PolygonCollider2D>().enabled = true;
        GameObject.Find("@PolyNav2D").GetComponent<PolyNav2D>().enabled = true;
        Globals.bulbBoy.gameObject.GetComponent<CustomPolyNavAgent>().enabled = true;
        Globals.bulbBoy.GetComponent<Rigidbody2D>().gravityScale = 0;
        Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_fish2").gameObject.SetActive(true);
        Globals.bulbBoy.moveSystem.EnabledFlippingX = true;
        Globals.bulbBoy.transform.localRotation = Quaternion.identity;
        Globals.bulbBoy.transform.position = bbPos;

        Globals.bulbBoy.GetComponent<AirBubblesManager>().SetFishHelper();

        scene.GetComponent<CameraFollowingY>().SetTargetFollowingOffsetY(0);
        scene.items["Clam"].GetComponent<item_3_01_Clam>().Disable();
        scene.npcs["Anemone5"].GetComponent<npc_3_01_Anemone>().prepared = false;

        // Only live larvae get new random agent values: speed 2.5 to 3.5, mass 0.5 to 50 and turn
        // rate 90 to 150, so each moves differently.
        foreach (var larva in item_3_01_Larva.larvae)
        {
            if (!larva.dead)
            {
                var polyNavAgent = larva.GetComponent<PolyNavAgent>();
                polyNavAgent.maxSpeed = UnityEngine.Random.Range(2.5f, 3.5f);
                polyNavAgent.mass = UnityEngine.Random.Range(0.5f, 50f);
                polyNavAgent.rotateSpeed = UnityEngine.Random.Range(90f, 150f);
            }
        }
        scene.cameraFollowingY.followingOffsetY = 0f;
        scene.cameraFollowingY.followingSpeedY = 3f;

        // Hooks the death_larva_eye event of the now active swim animation to the move system's
        // death handler.
        Globals.bulbBoy.moveSystem.GetActiveAnimation().AddEventCallback("death_larva_eye", Globals.bulbBoy.moveSystem.EventDeath);
        Globals.soundSystem.SetAudioListenerToFollowBulbBoy();

        Globals.StartCoroutineWithCursorManagement(this, CollectBodyLaughSequenceCoroutine());
    }

    private IEnumerator CollectBodyLaughSequenceCoroutine()
    {
        Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation("laugh");
        // Eight bubbles rise from the fish helper point, 0.1 to 0.25 seconds apart.
        for (int i = 0; i < 8; ++i)
        {
            AirBubblesManager.CreateBubble(Globals.bulbBoy.GetComponent<AirBubblesManager>().helper.transform.position, 0.5f, 0, -0.01f, 1);
            yield return new WaitForSeconds(UnityEngine.Random.RandomRange(0.1f, 0.25f));
        }

        yield return new WaitForSeconds(0.5f);

        // Both the return to idle and the save are skipped if the character died during the laugh,
        // so this sequence saves nothing from a dead state.
        if (!Globals.bulbBoy.dead)
        {
            Globals.bulbBoy.moveSystem.GetActiveAnimation().SetStartPose();
            Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation("swim");
            Globals.bulbBoy.moveSystem.GetActiveAnimation().SetStartPose();
            Globals.bulbBoy.moveSystem.GetActiveAnimation().StartAnimation("idle", true);

            Globals.SaveGame("CollectDeadFish");
        }
    }

    public void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, TargetCollectSequenceCoroutine());
    }

    public override void AwakeItem()
    {
        
    }

    public override void RegisterItem()
    {
        onTarget += OnTarget;
    }

    /// <summary>
    /// Runs after loading: it hides the head, applies the swim setup where the character already
    /// stands, then lifts the fade block.
    /// </summary>
    private IEnumerator RestoreCoroutine()
    {
        Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_head").gameObject.SetActive(false);
        ChangeMovingSystem(Globals.bulbBoy.transform.position);

        FadeManager.blockFadeManager = false;

        yield return null;
    }

    void OnDeserialized()
    {
        // Both branches clear blockFadeManager; when the fish is collected, the clearing waits for
        // the restore coroutine.
        if (isCollected)
            StartCoroutine(RestoreCoroutine());
        else
            FadeManager.blockFadeManager = false;
    }
}
