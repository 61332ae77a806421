/*
 * Handles the basket item: collecting it, and using it on the well or on the rope. Collection sets
 * Globals.blockSave and turns the basket's navigation obstacle off. The add_inventory_basket
 * animation event then adds the basket to the inventory, hides it and clears the block. Using it
 * on the well plays a reach animation, flags the well subroom to start with the basket and
 * switches to that scene. Using it on the rope hands it straight to the rope's StartScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_04F_Basket : AItem, ICollectable
{

    GameObject basketSprite;
    GameObject basketShadowSprite;


	public void OnTargetCollect() 
	{
		Globals.blockSave = true;
		Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
	}
	
	public bool OnUse(AItem targetItem) 
	{
		if (targetItem is item_1_04F_Well)
		{
			Globals.StartCoroutineWithCursorManagement(this, UseOnWellSequenceCoroutine());
            Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint10_use_basket");
			return true;		
		}
        if (targetItem is item_1_04FA_Rope)
        {
            Globals.StartCoroutineWithCursorManagement(this, UseOnRopeSequenceCoroutine((item_1_04FA_Rope)targetItem));
            Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint10_use_basket");
            return true;
        }
		return false;
	}
	
	#region Actions
	IEnumerator CollectSequenceCoroutine(){
		
		Globals.bulbBoy.animations.StartAnimation("basket_take", false);
        GameObject.Find("basket_obstacle").GetComponent<PolyNavObstacle>().enabled = false;
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

        Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint08_take_basket");
		
		yield return null;
	}
	
	IEnumerator UseOnWellSequenceCoroutine(){
		
		Globals.bulbBoy.animations.StartAnimation("reach", false);
        // Stops waiting 0.3 s before the reach animation ends, so the scene switch starts while
        // the reach is still playing. If less than 0.3 s remain, the wait ends at once.
        yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd() - 0.3f);

		InventoryManager.RemoveInventoryItem(inventoryItemData);

		// The flag has to be set on the subroom before StartScene switches to it.
		scene_1_04F_Well scene_well = (scene_1_04F_Well)GameSceneManager.GetSceneWithName("Subroom_Well");
        scene_well.startWithBasket = true;

        GameSceneManager.StartScene(scene_well, "reach_reverse");

        yield return null;
	}

    /// <summary>
    /// Skips any player animation and removes the basket before the rope takes over.
    /// </summary>
    IEnumerator UseOnRopeSequenceCoroutine(item_1_04FA_Rope ropeItem)
    {
        InventoryManager.RemoveInventoryItem(inventoryItemData);
        ropeItem.StartScene(true);
        yield return null;
    }
    #endregion

    #region aniamtion events
    /// <summary>
    /// Runs on the add_inventory_basket event and ends the save block set by OnTargetCollect.
    /// </summary>
    public void EventOnAddInventory()
    {
        InventoryManager.AddNewInventoryItem(inventoryItemData);
        HideAndDisable();

        Globals.blockSave = false;
    }

    public void EventOnHide()
    {
        basketSprite.SetActive(false);
    }

    public void EventOnHideShadow()
    {
        basketShadowSprite.SetActive(false);
    }
    #endregion
    #region AItem
    public override void AwakeItem()
    {
    }

    public override void RegisterItem () {

        Globals.bulbBoy.animations.AddEventCallback("hide_basket", EventOnHide);
        Globals.bulbBoy.animations.AddEventCallback("hide_basket_shadow", EventOnHideShadow);
		Globals.bulbBoy.animations.AddEventCallback("add_inventory_basket", EventOnAddInventory); 
        
        // The sprites come from the meshes entries koszyk and shadow, which must exist before the
        // hide events can work.
        basketSprite = meshes["koszyk"];
        basketShadowSprite = meshes["shadow"];

        onTarget += OnTargetCollect;
		inventoryItemData.onUse = OnUse;
		
	}
	
	#endregion
}
