/*
 * Runs a knight that the bulb-boy's head can ride: it can be oiled with an oil can, armed with a
 * shard, and used to attack a clammy hand. Targeting the knight swaps the light material, moves
 * the head helper onto the knight and sets bulbBoyTwisted, which turns off analog movement. The
 * reverse sequence restores the walking material and clears the flag; it runs when the stick is
 * pulled down (GetDownAnalog) or before a shard or oil can is used. The saved flags shardUsed and
 * oilcanUsed move the state machine on to UnrustedArmored from whichever of Unrusted or Armored is
 * entered second. AttackSequenceCoroutine picks its animation from that state. Animation event
 * callbacks registered in RegisterItem tie the bulb-boy's and the knight's animations to these
 * state changes and to the hand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_02_HeadlessKnight : AItem
{
    /// <summary>
    /// Broken is the starting state set in RegisterItem; UnrustedArmored is reached from Unrusted
    /// or Armored only after both the oil can and the shard have been used.
    /// </summary>
    public enum State
    {
        Broken,
        Unrusted,
        UnrustedArmored,
        Armored,
        Attacked
    }

    /// <summary>
    /// Saved flag, true while the head rides the knight; set at the end of TargetSequenceCoroutine
    /// and cleared by CatchHeadFallingFromKnight and GetDownAnalog.
    /// </summary>
    [SerializeThis]
    public bool bulbBoyTwisted;

    /// <summary>
    /// Set in RegisterItem; made Active while riding and Transparent after the head comes down.
    /// </summary>
    item_1_02_Ground ground;
    /// <summary>
    /// Loaded in AwakeItem and applied while riding.
    /// </summary>
    Material bbLightHeadlessKnightMaterial;
    /// <summary>
    /// Captured in RegisterItem from the current light sprite, so the walking look can be restored
    /// after riding.
    /// </summary>
    Material bbLightWalkMaterial;

    /// <summary>
    /// Read by Unrusted_Enter to skip straight to UnrustedArmored.
    /// </summary>
    [SerializeThis]
    bool shardUsed;
    /// <summary>
    /// Read by Armored_Enter to skip straight to UnrustedArmored.
    /// </summary>
    [SerializeThis]
    bool oilcanUsed;
    /// <summary>
    /// Re-entry guard so only one GetDownAnalog runs at a time.
    /// </summary>
    bool getDownInProgress;

    /// <summary>
    /// Edge detector for OnLogic: a stick held down starts GetDownAnalog once, not every frame.
    /// </summary>
    bool twistedMove;

    void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
    }

    IEnumerator TargetSequenceCoroutine()
    {
        Globals.bulbBoy.animations.StartAnimation("knight_use", false, 0, true);
        float animTime = Globals.bulbBoy.animations.DurationToAnimationEnd(0);
        // The material changes 65% of the way into the use animation; for a 2 s animation the
        // switch comes at 1.3 s, and the wait that follows is 0.7 s.
        float materialSwitchAt = 0.65f;
        yield return new WaitForSeconds(materialSwitchAt * animTime);
        Globals.bulbBoy.lightManager.lightSprite.Material = bbLightHeadlessKnightMaterial;
        yield return new WaitForSeconds((1.0f - materialSwitchAt) * animTime);

        animations.StartAnimation("knight_bulbboy_comes", false, 0, true);
        Globals.bulbBoy.UpdateHeadHelper(helpers["KnightHeadHelper"]);
        // Layer 30 while riding; CatchHeadFallingFromKnight and GetDownAnalog put it back to 0.
        Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 30;
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));

        ground.ChangeState(item_1_02_Ground.State.Active);
        Globals.bulbBoy.dreamHints.SetBodyToGameObject(gameObject,
            animations,
            "bulbboy_dream_start",
            "bulbboy_dream_loop",
            "bulbboy_dream_reverse",
            "bulbboy_idle1",
            true,
            1,
            0.0f);

        // Set last, and analog movement is turned off, so that OnLogic starts watching the stick
        // only once the sequence has finished.
        bulbBoyTwisted = true;
        Globals.bulbBoy.moveSystem.updateAnalogEnabled = false;
    }

    /// <summary>
    /// Handler for the bulb-boy's "head_remove2" animation event; puts the knight into its idle
    /// loop.
    /// </summary>
    void HeadRemoveEvent()
    {
        animations.StartAnimation("bulbboy_idle1", true, 0, true);
    }

    /// <summary>
    /// Returns false only for the key while the head is not on the knight. Every other case returns
    /// true, including item types that match no branch and start nothing.
    /// </summary>
    public bool UseOnMe(AItem item)
    {
        if(item is item_1_02_Key)
        {
            if(bulbBoyTwisted)
            {
                Globals.StartCoroutineWithCursorManagement(this, UseKeySequenceCoroutine());
            }
            else
            {
                return false;
            }
        }
        else if(item is item_1_02_A_Shard)
        {
            Globals.StartCoroutineWithCursorManagement(this, UseShardSequenceCoroutine());
        }
        else if(item is item_1_02_B_OilCan)
        {
            Globals.StartCoroutineWithCursorManagement(this, UseOilCanSequenceCoroutine());
        }
        return true;
    }

    /// <summary>
    /// Waits one frame before polling moving so the move has time to start. It then faces the
    /// bulb-boy by the sign of the helper's x scale: negative gives -1, anything else 1.
    /// </summary>
    IEnumerator BulbBoyGoToHelper(GameObject h)
    {
        Globals.bulbBoy.StartMoveSystem(h.transform.position, true, true);
        yield return null;
        do
        {
            yield return null;
        }
        while (Globals.bulbBoy.moveSystem.moving);

        if (h.transform.localScale.x < 0.0f)
        {
            Globals.bulbBoy.moveSystem.direction = -1;
        }
        else
        {
            Globals.bulbBoy.moveSystem.direction = 1;
        }
    }

    /// <summary>
    /// Waits for track 1 to finish, then plays the fall and the catch. It does not turn analog
    /// movement back on; the shard and oil can sequences do that after it.
    /// </summary>
    public IEnumerator CatchHeadFallingFromKnight()
    {
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
        animations.StartAnimation("knight_bulbboy_falls", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.StartAnimation("hide_head", false, 2, true);
        Globals.bulbBoy.animations.StartAnimation("knight_catch", false, 0, true);
        Globals.bulbBoy.UpdateHeadHelper(null);
        Globals.soundSystem.SetAudioListenerToFollowBulbBoy();

        Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 0;
        float animTime = Globals.bulbBoy.animations.DurationToAnimationEnd(0);
        // The walk material returns 12% into the catch; for a 1.5 s catch that is 0.18 s, then
        // 1.32 s more.
        float materialSwitchAt = 0.12f;
        yield return new WaitForSeconds(materialSwitchAt * animTime);
        Globals.bulbBoy.lightManager.lightSprite.Material = bbLightWalkMaterial;
        yield return new WaitForSeconds((1.0f - materialSwitchAt) * animTime);

        bulbBoyTwisted = false;
        ground.ChangeState(item_1_02_Ground.State.Transparent);
        Globals.bulbBoy.dreamHints.SetBodyToStandardBulbBoy(true);
    }

    /// <summary>
    /// Refusal shown when the key is used while riding; the cursor stays hidden until one frame
    /// after the animation ends.
    /// </summary>
    IEnumerator UseKeySequenceCoroutine()
    {
        CursorManager.showCursor = false;
        CursorManager.showCursor = false;
        animations.StartAnimation("knight_better_not", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
        CursorManager.showCursor = true;
    }

    IEnumerator UseShardSequenceCoroutine()
    {
        CursorManager.showCursor = false;
        CursorManager.showCursor = false;

        // The stand helper depends on CursorManager.pinnedItem, so it is read at the start of the
        // sequence.
        GameObject standHelper = GetStandHelper();
        if(bulbBoyTwisted)
        {
            yield return StartCoroutine(CatchHeadFallingFromKnight());
            Globals.bulbBoy.moveSystem.updateAnalogEnabled = true;
        }
        yield return StartCoroutine(BulbBoyGoToHelper(standHelper));

        npc_1_02_ClammyHand_A ch = scene.npcs["ClammyHand4"].GetComponent<npc_1_02_ClammyHand_A>();
        // The hand is sent to Hiding unless it is already Hidden or Hiding.
        if((npc_1_02_ClammyHand_A.State)ch.GetState() != npc_1_02_ClammyHand_A.State.Hidden && (npc_1_02_ClammyHand_A.State)ch.GetState() != npc_1_02_ClammyHand_A.State.Hiding)
        {
            ch.ChangeState(npc_1_02_ClammyHand_A.State.Hiding);
        }
        Globals.bulbBoy.animations.StartAnimation("shard_use", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
        Globals.bulbBoy.moveSystem.direction = -1;
        yield return new WaitForEndOfFrame();
        // Only records the use; the switch to Armored comes from the "shard_remove_inventory"
        // event through ArmoredEvent.
        shardUsed = true;
        CursorManager.showCursor = true;
        CursorManager.showCursor = true;
    }

    /// <summary>
    /// Handler for the bulb-boy's "shard_remove_inventory" event.
    /// </summary>
    void ArmoredEvent()
    {
        ChangeState(item_1_02_HeadlessKnight.State.Armored);
    }

    IEnumerator UseOilCanSequenceCoroutine()
    {
        CursorManager.showCursor = false;
        CursorManager.showCursor = false;

        GameObject standHelper = GetStandHelper();
        if(bulbBoyTwisted)
        {
            yield return StartCoroutine(CatchHeadFallingFromKnight());
            Globals.bulbBoy.moveSystem.updateAnalogEnabled = true;
        }
        yield return StartCoroutine(BulbBoyGoToHelper(standHelper));

        Globals.bulbBoy.animations.StartAnimation("oilcan_use", false, 0, true);
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
        Globals.bulbBoy.animations.SetStartPose();
        // Set before ChangeState so that a later Armored_Enter sees it.
        oilcanUsed = true;
        ChangeState(State.Unrusted);
        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;
        CursorManager.showCursor = true;
    }

    /// <summary>
    /// Entered after the oil can; goes on to UnrustedArmored if the shard is already on.
    /// </summary>
    void Unrusted_Enter()
    {
        if(shardUsed)
        {
            ChangeState(item_1_02_HeadlessKnight.State.UnrustedArmored);
        }
    }

    /// <summary>
    /// Shows the shard on track 3, then goes on to UnrustedArmored if the knight is already oiled.
    /// </summary>
    void Armored_Enter()
    {
        animations.StartAnimation("knight_shard_on", false, 3, true);
        if(oilcanUsed)
        {
            ChangeState(item_1_02_HeadlessKnight.State.UnrustedArmored);
        }
    }

    IEnumerator UnrustedArmored_Enter()
    {
        yield return null;
    }

    /// <summary>
    /// UnrustedArmored plays the shard attack and Unrusted the plain attack; any other state plays
    /// the rusted animation. The method returns when track 0 ends.
    /// </summary>
    public IEnumerator AttackSequenceCoroutine()
    {
        if((item_1_02_HeadlessKnight.State)GetState() == item_1_02_HeadlessKnight.State.UnrustedArmored)
        {
            animations.StartAnimation("knight_bulbboy_shard", false, 0, true);
        }
        else if((item_1_02_HeadlessKnight.State)GetState() == item_1_02_HeadlessKnight.State.Unrusted)
        {
            animations.StartAnimation("knight_bulbboy_attack", false, 0, true);
        }
        else
        {
            animations.StartAnimation("knight_bulbboy_rusted", false, 0, true);
        }
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
    }

    /// <summary>
    /// Handler for the knight's "hit_hand" event; always hits ClammyHand4.
    /// </summary>
    void HitHandEvent()
    {
        npc_1_02_ClammyHand_A cl = scene.npcs["ClammyHand4"].GetComponent<npc_1_02_ClammyHand_A>();

        cl.Hitted();
    }

    /// <summary>
    /// Handler for "kill_hand". If the hand is not Hidden, it kills the hand, disables the knight
    /// and turns the bulb-boy to face -1; otherwise nothing happens.
    /// </summary>
    void KillHandEvent()
    {
        npc_1_02_ClammyHand_A cl = scene.npcs["ClammyHand4"].GetComponent<npc_1_02_ClammyHand_A>();
        if((npc_1_02_ClammyHand_A.State)cl.GetState() != npc_1_02_ClammyHand_A.State.Hidden)
        {
            cl.KillByShard();
            Disable();
            Globals.bulbBoy.moveSystem.direction = -1;
        }
    }

    /// <summary>
    /// While riding, a click attacks; otherwise the bulb-boy walks to the knight.
    /// </summary>
    void OnClick()
    {
        if(bulbBoyTwisted)
        {
            Globals.StartCoroutineWithCursorManagement(this, AttackSequenceCoroutine());
        }
        else
        {
            Globals.bulbBoy.StartMoveSystem(this, true, true);
        }
    }

    /// <summary>
    /// Picks the stand point by the pinned item's name, "Shard" or "OilCan"; with no pinned item or
    /// any other name it uses "StandHelper".
    /// </summary>
    public override GameObject GetStandHelper()
    {
        if(CursorManager.pinnedItem != null)
        {
            if(CursorManager.pinnedItem.name == "Shard")
            {
                return helpers["StandHelper_Shard"];
            }
            else if(CursorManager.pinnedItem.name == "OilCan")
            {
                return helpers["StandHelper_OilCan"];
            }
        }
        return helpers["StandHelper"];
    }

    public override void AwakeItem()
    {
        Initialize<State>();
        bbLightHeadlessKnightMaterial = Resources.Load<Material>("Light60Points_BB_HeadlessKnight");
    }

    /// <summary>
    /// Same steps as CatchHeadFallingFromKnight. It also shows the cursor, clears the guard and
    /// turns analog movement back on, so OnLogic stops watching the stick.
    /// </summary>
    IEnumerator GetDownAnalog()
    {
        if(getDownInProgress)
        {
            yield break;
        }
        getDownInProgress = true;
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(1));
        animations.StartAnimation("knight_bulbboy_falls", false, 0, true);
        yield return new WaitForSeconds(animations.DurationToAnimationEnd(0));
        animations.StartAnimation("hide_head", false, 2, true);
        Globals.bulbBoy.animations.StartAnimation("knight_catch", false, 0, true);
        Globals.bulbBoy.UpdateHeadHelper(null);
        Globals.soundSystem.SetAudioListenerToFollowBulbBoy();

        Globals.bulbBoy.animations.meshRenderer.gameObject.layer = 0;
        float animTime = Globals.bulbBoy.animations.DurationToAnimationEnd(0);
        float materialSwitchAt = 0.12f;
        yield return new WaitForSeconds(materialSwitchAt * animTime);
        Globals.bulbBoy.lightManager.lightSprite.Material = bbLightWalkMaterial;
        yield return new WaitForSeconds((1.0f - materialSwitchAt) * animTime);

        bulbBoyTwisted = false;
        ground.ChangeState(item_1_02_Ground.State.Transparent);
        
        Globals.bulbBoy.dreamHints.SetBodyToStandardBulbBoy(true);

        yield return new WaitForEndOfFrame();
        CursorManager.showCursor = true;

        getDownInProgress = false;
        Globals.bulbBoy.moveSystem.updateAnalogEnabled = true;
    }

    /// <summary>
    /// Only active while riding with analog off. A stick near vertical and pulled down triggers:
    /// (0.2, -0.9) starts the dismount, while (0.6, -0.9) or (0, -0.5) just resets twistedMove.
    /// </summary>
    public void OnLogic()
    {
        if(bulbBoyTwisted && !Globals.bulbBoy.moveSystem.updateAnalogEnabled)
        {
            if(Mathf.Abs(InputManager.analogStick.x) < 0.5f && InputManager.analogStick.y < -0.8f)
            {
                if(!twistedMove)
                {
                    Globals.StartCoroutineWithCursorManagement(this, GetDownAnalog());
                }
                twistedMove = true;
            }
            else
            {
                twistedMove = false;
            }
        }
    }

    public override void RegisterItem()
    {
        // Captured before any material swap.
        bbLightWalkMaterial = Globals.bulbBoy.lightManager.lightSprite.Material;
        ground = scene.items["Ground"].GetComponent<item_1_02_Ground>();
        Globals.bulbBoy.animations.AddEventCallback("head_remove2", HeadRemoveEvent);
        Globals.bulbBoy.animations.AddEventCallback("shard_remove_inventory", ArmoredEvent);
        animations.AddEventCallback("hit_hand", HitHandEvent);
        animations.AddEventCallback("kill_hand", KillHandEvent);
        ChangeState(State.Broken);
        
        onLogic += OnLogic;
        onTarget += OnTarget;
        onClick += OnClick;
    }
}
