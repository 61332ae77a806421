/*
 * Handles the egg item: collecting it from its stand or later from the grass, using it on a
 * hollow, and what the upper hollow does with it depending on the bird's branch weight.
 * takenFromStand becomes true on the first pickup and chooses both the pickup animation and the
 * helper returned by GetStandHelper. Using the egg on the hollow plays egg_use, and the player's
 * start_upper_hollow_egg event then runs EggSequenceCoroutine. Collection sets Globals.blockSave,
 * which AddEggToInventory clears when add_inventory_egg fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_04F_Egg : AItem, ICollectable
{

    GameObject eggMesh;
    /// <summary>
    /// Only this class changes it, and only from false to true, on the first pickup.
    /// </summary>
    [SerializeThis]
    bool takenFromStand;
    
    #region ICollect
	public void OnTargetCollect() 
	{
		Globals.blockSave = true;
		Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
	}
	#endregion
	
	public bool OnUse(AItem targetItem) 
	{
		if (targetItem is item_1_04F_Hollow)
		{
			Globals.StartCoroutineWithCursorManagement(this, UseOnHollowSequenceCoroutine());
            Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint06_use_egg");
			return true;		
		}
		return false;
	}

	#region Actions
	IEnumerator CollectSequenceCoroutine(){
		
		// The pose is reset first, so the pickup animation starts from the neutral pose.
		Globals.bulbBoy.animations.SetStartPose();
        if (!takenFromStand) 
		{
            Globals.bulbBoy.animations.StartAnimation("egg_take", false);
            Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint04_take_egg");
            takenFromStand = true;
        }
        else 
        {
            Globals.bulbBoy.animations.StartAnimation("egg_take_on_grass", false);
        }
		
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		
        Globals.bulbBoy.animations.SetStartPose();
        
		yield return null;
	}

    /// <summary>
    /// A fall from the nest leaves the egg visible on the fallen-item spot at scale 1, while a fall
    /// from the branch puts it straight into the inventory.
    /// </summary>
    public void OnFallFromTheNest()
    {
        item_1_04F_UpperHollow uh = scene.items["UpperHollow"].GetComponent<item_1_04F_UpperHollow>();

        transform.position = scene.globalHelpers["FallenBallHelper"].transform.position;
        uh.animations.SetStartPose();

        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        ShowAndEnable();
    }

    public void OnFallFromTheBranch()
    {
        item_1_04F_UpperHollow uh = scene.items["UpperHollow"].GetComponent<item_1_04F_UpperHollow>();

        transform.position = scene.globalHelpers["FallenBallHelper"].transform.position;
        uh.animations.SetStartPose();

        HideAndDisable();
        InventoryManager.AddNewInventoryItem(inventoryItemData);
    }

    IEnumerator UseOnHollowSequenceCoroutine()
    {

        InventoryManager.RemoveInventoryItem(inventoryItemData);
		Globals.bulbBoy.animations.StartAnimation("egg_use", false);
		
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();
		yield return null;
	}
	
	public void EventOnShowEggInUpperHollow()
	{
		Globals.StartCoroutineWithCursorManagement (this, EggSequenceCoroutine());
	}
	
	IEnumerator EggSequenceCoroutine()
	{
		string anim = string.Empty;
		// Each branch weight maps to its own upper hollow animation, and only the heavy one lands
		// the egg in the nest.
		switch( (scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>()).branchState )
		{
		case npc_1_04F_Flappy.BranchState.BranchLight:
			{
				anim = "use_egg_light";
				break;		
			}
		case npc_1_04F_Flappy.BranchState.BranchMedium:
			{
				anim = "use_egg_medium";
				break;		
			}
		case npc_1_04F_Flappy.BranchState.BranchHeavy:
			{
				anim = "use_egg_heavy";
				break;		
			}}
		AnimationsFramework af = item_1_04F_Hollow.upperHollow.GetComponent<AnimationsFramework>();
		af.StartAnimation(anim, false);
		yield return new WaitForSeconds(af.DurationToAnimationEnd());
		
		// For the heavy branch the nest always gets the egg. Only when the bird's egg flag is
		// false does the bird start looping on_nest, the stick leave the main scene's inventory
		// and the game save as EggInNest. The 3 s wait happens in either case.
		if (anim == "use_egg_heavy") 
		{
			scene.items["Nest"].GetComponent<item_1_04F_Nest>().OnEggInNest();
			
			npc_1_04F_Flappy flappy = (npc_1_04F_Flappy)scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>();
			if (flappy.egg == false)
			{
				scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>().animations.StartAnimation("on_nest", true);
				GameSceneManager.mainScene.items["Stick"].GetComponent<item_1_04F_Stick>().RemoveFromInventory();
				Globals.SaveGameWithBlocker(this, "EggInNest");
			}
			yield return new WaitForSeconds(3.0f);
		}
				
		yield return null;
	}
	
	public void EventOnThrowEgg()
    {
    }

	
	#endregion

    /// <summary>
    /// After the first pickup the player walks to the grass helper instead of the stand.
    /// </summary>
    public override GameObject GetStandHelper() 
	{
        if (takenFromStand)
        {
            return helpers["StandHelper_Grass"];
        }
        else
        {
            return helpers["StandHelper"];
        }
    }
    #region AItem
    public override void AwakeItem()
    {
        eggMesh = GameObject.Find("EggSprite");
    }


    /// <summary>
    /// Runs on the add_inventory_egg event and ends the save block set by OnTargetCollect.
    /// </summary>
    void AddEggToInventory()
    {
        Globals.blockSave = false;
        AddToInventory();
    }

	public override void RegisterItem () 
	{
		Globals.bulbBoy.animations.AddEventCallback("add_inventory_egg", AddEggToInventory); 
        
        Globals.bulbBoy.animations.AddEventCallback("start_upper_hollow_egg", EventOnShowEggInUpperHollow);
        Globals.bulbBoy.animations.AddEventCallback("hide_egg", HideAndDisable);
        // This callback is registered on the upper hollow's animations, not on the player's.
        item_1_04F_Hollow.upperHollow.GetComponent<AnimationsFramework>().AddEventCallback("throw_egg", EventOnThrowEgg);
		
        onTarget += OnTargetCollect;
		inventoryItemData.onUse = OnUse;
		
	}
	
	#endregion
}
