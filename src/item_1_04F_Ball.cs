/*
 * Drives the ball item: picking it up, using it on the grandfather or a hollow, and the throw
 * sequences started by player animation events. RegisterItem wires animation event names to
 * handlers. EventOnThrow chooses one of three throw coroutines from throwCount, the nest state,
 * the bird's branch state and whether the well is enabled, and each of them advances
 * UpdateBallParabole once per frame. While attachToBird is set, OnLogic pins the ball to a helper
 * object and UpdateBallParabole returns false at once, which ends throws that loop on its result.
 * Collection sets Globals.blockSave, and AddBallToInventory clears it when the add_inventory_ball
 * event fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class item_1_04F_Ball : AItem, ICollectable
{
	[SerializeThis]
	bool attachToBird;
    /// <summary>
    /// Found by name in AwakeItem, and followed by OnLogic while attachToBird is set.
    /// </summary>
    GameObject attachToBirdHelper;
	PolyNavObstacle ballObstacle;

	/// <summary>
	/// A value of 1 marks the first throw. A heavy-branch throw sets it back to 1 and skips the
	/// increment, so the next throw is treated as a first throw again.
	/// </summary>
	[SerializeThis]
	public int throwCount = 1;
	
	public void OnTargetCollect() 
	{
		Globals.blockSave = true;
		Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
		
	}
	
	
    public void OnLogic()
    {
        if (attachToBird)
        {
            transform.position = attachToBirdHelper.transform.position;
        }
    }


	IEnumerator CollectSequenceCoroutine(){
		
		Globals.bulbBoy.animations.StartAnimation("ball_take", false);
		
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
        
        Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint01_take_ball");
		
        // Turns the ball's navigation obstacle off once it has been picked up.
        ballObstacle.enabled = false;

        AddToInventory();
	}
	
	
	
	
	#region Actions

    public void SetAttachToBird(bool s) 
    {
        attachToBird = s;
    }

    /// <summary>
    /// Drops the ball from the nest onto the fallen-ball spot with its shadow shown, resets the
    /// upper hollow's pose and restores the ball's scale.
    /// </summary>
    public void OnFallFromTheNest()
    {
        item_1_04F_UpperHollow uh = scene.items["UpperHollow"].GetComponent<item_1_04F_UpperHollow>();
    
        transform.position = scene.globalHelpers["FallenBallHelper"].transform.position;
        uh.animations.SetStartPose() ;

        ShowAndEnable();
        meshes["cien"].GetComponent<SpriteRenderer>().enabled = true;
        transform.localScale = new Vector3(0.9607505f, 0.9607505f, 0.9607505f);
    }
    /// <summary>
    /// Unlike the nest case, a fall from the branch puts the ball straight back into the inventory
    /// and leaves it hidden.
    /// </summary>
    public void OnFallFromTheBranch()
    {
        item_1_04F_UpperHollow uh = scene.items["UpperHollow"].GetComponent<item_1_04F_UpperHollow>();
        
        transform.position = scene.globalHelpers["FallenBallHelper"].transform.position;
        uh.animations.SetStartPose() ;

        HideAndDisable();
        InventoryManager.AddNewInventoryItem(inventoryItemData);
    }

    /// <summary>
    /// Returns true when the target is handled, and false for any target other than the grandfather
    /// or a hollow.
    /// </summary>
    public bool OnUse(AItem targetItem) 
	{
		if (targetItem is npc_1_04F_Grandpa)
		{	
			npc_1_04F_Grandpa grandpa = (npc_1_04F_Grandpa)targetItem;
			grandpa.StartThrowMothdog();
			return true;
		}
		if (targetItem is item_1_04F_Hollow)
		{
			Globals.StartCoroutineWithCursorManagement(this, UseOnHollowSequenceCoroutine());
			return true;		
		}
		return false;
	}
	
	/// <summary>
	/// The ball leaves the inventory before the ball_use animation starts, and the pose is reset
	/// once that animation ends.
	/// </summary>
	IEnumerator UseOnHollowSequenceCoroutine(){
		
		InventoryManager.RemoveInventoryItem(inventoryItemData);
		Globals.bulbBoy.animations.StartAnimation("ball_use", false);
		
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();
		yield return null;
	}
	
    /// <summary>
    /// Advances progress through Globals.IncrementProgress with the given time, then places the
    /// ball on an arc from startPos and spins it 1250 degrees per unit of progress. It returns
    /// false when the ball is attached to the bird or progress has reached 1, which ends the
    /// do-while loops that test its result.
    /// </summary>
    bool UpdateBallParabole(ref float progress, ref Vector3 pos, ref Vector3 off, Vector3 startPos, float w, float h, float time, bool timeslowdown = false) 
    {
        if (attachToBird) return false;
		
		Globals.IncrementProgress(ref progress, time, -1);
		
		off.x = w * progress * 1.09f ;
		// The 1.09 factor carries the arc past its start height. The peak is near progress 0.46,
		// and at progress 1 the sine is about -0.28, so the ball ends 0.28*h below the start.
		off.y = h * Mathf.Sin (progress * Mathf.PI * 1.09f) ;
		
		pos = startPos + off;
		transform.position = pos;

		Vector3 angles =  Vector3.zero;
		angles.z = progress * -1250.0f;
		transform.localEulerAngles = angles;
		
		if (progress >= 1.0f) return false;
		
		return true;
	}
	
	public void EventOnThrow()
	{
        meshes["cien"].GetComponent<SpriteRenderer>().enabled = false;

        // A first throw while the nest holds no egg takes sequence 1, in which the bird flies to
        // the ball. Later throws choose by state, as listed in the branches below.
        if (throwCount == 1 && scene.items["Nest"].GetComponent<item_1_04F_Nest>().nestState != item_1_04F_Nest.NestState.Egg)
        {
        	Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint02_throw_ball");
            Globals.StartCoroutineWithCursorManagement(this, ThrowSequenceCoroutine1());
        }
        else
        {

            npc_1_04F_Flappy flappy = (npc_1_04F_Flappy)scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>();
            item_1_04F_Nest nest = (item_1_04F_Nest)scene.items["Nest"].GetComponent<item_1_04F_Nest>();
			item_1_04F_Well well = (item_1_04F_Well)scene.items["Well"].GetComponent<item_1_04F_Well>();

            // Sequence 3 runs only if the nest holds the egg, the branch is medium and the well is
            // not enabled. A heavy branch gets sequence 1, and every other case sends the ball
            // into the well with sequence 2.
            if (nest.nestState == item_1_04F_Nest.NestState.Egg && flappy.branchState == npc_1_04F_Flappy.BranchState.BranchMedium && !well.IsItemEnabled()) 
            {    
            	Globals.StartCoroutineWithCursorManagement(this, ThrowSequenceCoroutine3());
            	Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint12_throw_ball");
            }
            else if (flappy.branchState == npc_1_04F_Flappy.BranchState.BranchHeavy)
            {
                Globals.StartCoroutineWithCursorManagement(this, ThrowSequenceCoroutine1());
                throwCount = 1;
                return;
            }
            else
            {
                Globals.StartCoroutineWithCursorManagement(this, ThrowSequenceCoroutine2());
                Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint07_throw_ball");
            }
        }

		throwCount++;
	}
	
    #region throw sequences
	/// <summary>
	/// Locks the ball, sends the bird after it, moves the camera up 2.5 over one second, and flies
	/// a short high arc (w 5, h 12) until UpdateBallParabole stops it. The camera then returns.
	/// </summary>
	IEnumerator ThrowSequenceCoroutine1(){

		itemZ component = GetComponent<itemZ>();
        component.moveable = false;
        
        scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>().StartFlyToBall();

		InventoryManager.RemoveInventoryItem(inventoryItemData);

		StartCoroutine (scene.cameraMovement.MoveToSequenceCoroutine (new Vector3(0.0f, 2.5f, 0.0f), iTween.EaseType.easeInOutSine, 1.0f));

        ShowAndEnable();

		float progress = 0;

		Vector3 startPos = scene.globalHelpers["ThrowBallHelper"].transform.position;
        // The ball is placed at the helper with its own z, while the arc itself is computed at z
        // -6.
        transform.position = startPos;
        startPos.z = -6f;
		Vector3 pos = transform.position ;
        pos.z = -6f;
		Vector3 off = Vector3.zero;
		
		// The yield comes before each update, so the arc's first step happens one frame later.
		do{
            yield return null;
        } while (UpdateBallParabole(ref progress, ref pos, ref off, startPos, 5.0f , 12.0f, 1.8f, true));

        
		Globals.bulbBoy.animations.SetStartPose();

        StartCoroutine (scene.cameraMovement.MoveToSequenceCoroutine (new Vector3(0.0f, -2.5f, 0.0f), iTween.EaseType.easeInOutSine, 2.0f, false, true));
        
		yield return null;
	}
	
	/// <summary>
	/// Flies a long arc into the well, stops it early, hides the ball and plays the splash sound.
	/// It then flags the well subroom to start with the ball, waits for the bird's current
	/// animation to end and saves the game under BallInWell.
	/// </summary>
	IEnumerator ThrowSequenceCoroutine2(){

        itemZ component = GetComponent<itemZ>();
        component.moveable = false;
		
		InventoryManager.RemoveInventoryItem(inventoryItemData);
		ShowAndEnable();
		
		float progress = 0;
		
		Vector3 startPos = scene.globalHelpers["ThrowBallHelper"].transform.position ;
        startPos.z = -6f;
		Vector3 pos = transform.position ;
        pos.z = -6f;
		Vector3 off = Vector3.zero;

        Globals.StartCoroutineWithCursorManagement (this, scene.GetComponent<scene_1_04F_Main>().CameraMoveToBallSequenceCoroutine());

		do{
			UpdateBallParabole(ref progress, ref pos, ref off, startPos, 18.50f , 12.0f, 2.1f);
			
			yield return null;
		} while (progress < 0.94f );
		
		HideAndDisable();


        Globals.soundSystem.PlayManual("Ball_into_water");

		scene_1_04F_Well scene_well = (scene_1_04F_Well)GameSceneManager.GetSceneWithName("Subroom_Well");
        scene_well.startWithBall = true;

		npc_1_04F_Flappy flappy = scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>();
        yield return new WaitForSeconds(flappy.animations.DurationToAnimationEnd());

        Globals.bulbBoy.animations.SetStartPose();

        Globals.SaveGame("BallInWell");
		yield return null;
	}
	
	/// <summary>
	/// A lower, long arc (w 17.5, h 7). The ball is not hidden afterwards, so it stays where the
	/// arc ends.
	/// </summary>
	IEnumerator ThrowSequenceCoroutine3(){


		itemZ component = GetComponent<itemZ>();
        component.moveable = false;
		
		InventoryManager.RemoveInventoryItem(inventoryItemData);
		ShowAndEnable();
		
		float progress = 0;
		
		Vector3 startPos = scene.globalHelpers["ThrowBallHelper"].transform.position ;
		startPos.z = transform.position.z ;
        startPos.z = -6f;
		Vector3 pos = transform.position ;
        pos.z = -6f;
		Vector3 off = Vector3.zero;
		
		do{
			
			yield return null;
		} while (UpdateBallParabole(ref progress, ref pos, ref off, startPos, 17.50f , 7.0f, 1.8f));
		
        yield return null;
	}

    public void EventOnShowBallInUpperHollow()
    {
		Globals.StartCoroutineWithCursorManagement (this, RollToNestSequenceCoroutine());
    }
	
    /// <summary>
    /// Picks the upper hollow's ball animation from the bird's branch state and waits for it to
    /// finish. Only the heavy branch puts the ball in the nest.
    /// </summary>
    IEnumerator RollToNestSequenceCoroutine()
    {
        string anim = string.Empty;
        switch( (scene.npcs["Flappy"].GetComponent<npc_1_04F_Flappy>()).branchState )
        {
            case npc_1_04F_Flappy.BranchState.BranchLight:
                {
                    anim = "use_ball_light";
                    break;
                }
            case npc_1_04F_Flappy.BranchState.BranchMedium:
                {
                    anim = "use_ball_medium";
                    break;
                }
            case npc_1_04F_Flappy.BranchState.BranchHeavy:
                {
                    anim = "use_ball_heavy";
                    break;
                }
        }

        item_1_04F_Hollow.upperHollow.GetComponent<AnimationsFramework>().StartAnimation(anim, false);
        yield return new WaitForSeconds(item_1_04F_Hollow.upperHollow.GetComponent<AnimationsFramework>().DurationToAnimationEnd());
        if (anim == "use_ball_heavy") 
        {
            scene.items["Nest"].GetComponent<item_1_04F_Nest>().OnBallInNest();
        }
        yield return null;
    }
    #endregion
    #endregion

	#region AItem

    /// <summary>
    /// When the scene starts with the ball, it goes straight into the inventory and its basket hint
    /// is dropped.
    /// </summary>
    public void StartScene(bool withBall) 
    {
        if (withBall)
        {
            AddToInventory();

            Globals.bulbBoy.dreamHints.ForgetDream("image_1_04F_hint11_basket_ball");
        }
    }

    /// <summary>
    /// Both objects are looked up by name, so the scene must contain FlappyBallHelper and
    /// ball_obstacle.
    /// </summary>
    public override void AwakeItem()
    {
        attachToBirdHelper = GameObject.Find("FlappyBallHelper");
        ballObstacle = GameObject.Find("ball_obstacle").GetComponent<PolyNavObstacle>();
    }


    void AddBallToInventory()
    {
        AddToInventory();
        Globals.blockSave = false;
    }


	public override void RegisterItem () {
		
	    // Two event names, hide_ball and hide_ball_shadow, both lead to HideAndDisable.
	    Globals.bulbBoy.animations.AddEventCallback("hide_ball", HideAndDisable);
		Globals.bulbBoy.animations.AddEventCallback("add_inventory_ball", AddBallToInventory); 
        Globals.bulbBoy.animations.AddEventCallback("start_upper_hollow_ball", EventOnShowBallInUpperHollow);
        Globals.bulbBoy.animations.AddEventCallback("throw_ball", EventOnThrow);
        Globals.bulbBoy.animations.AddEventCallback("hide_ball_shadow", HideAndDisable);  // to wywalam kiedy rusza za piłeczką

		onLogic += OnLogic;
		onTarget += OnTargetCollect;
		inventoryItemData.onUse = OnUse;
		
	}
	
	#endregion
}
