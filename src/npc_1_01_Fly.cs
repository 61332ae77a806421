/*
 * A fly that loops along the "FlyPath" iTween path until it is shocked. While it is alive, each
 * logic tick checks whether the cables are live and the fly is within 0.7 units of the lamp
 * helper; if so it is electrocuted, falls and disables the cables. Clicking a live fly only plays
 * a reach animation. Once dead, it can be collected through the bulb character's animation events
 * and used on the spider to start the feeding sequence. The dead flag is serialized, and loading
 * restores the burned pose.
 */
using UnityEngine;
using System.Collections;

public class npc_1_01_Fly : AItem, IClickable, ICollectable {
	
	private GameObject bulbHelper;
	/// <summary>
	/// Holds the x position from the previous logic tick, used to face the fly along its movement.
	/// </summary>
	private float oldX;
	[SerializeThis] private bool dead = false;
	
	public float flyTime = 20;
	
	private void LogicFlipFly(){
		Vector3 scale = transform.localScale;
		// A drop in x (moving left) gives a positive x scale, and a rise gives a negative one. For
		// example, going from 3.0 to 2.8 gives 0.2 > 0, so the scale is positive. No movement
		// gives 0, so the scale is negative.
		if(oldX - transform.position.x > 0){
			scale.x = Mathf.Abs(scale.x);
		}else{
			scale.x = -1f * Mathf.Abs(scale.x);
		}
		transform.localScale = scale;
		oldX = transform.position.x;
	}
	
	private void OnLogic(){
		LogicFlipFly();
		if(!dead){
			if(scene.items["Cables"].GetComponent<item_1_01_Cables>().underCurrent){
				// Both points are flattened to z = 0, so only the x/y distance counts toward the
				// 0.7 threshold.
				Vector3 flyPoint = Globals.Vector3WithZ(transform.position, 0);
				Vector3 bulbPoint = Globals.Vector3WithZ(bulbHelper.transform.position, 0);
				if(Vector3.Distance(flyPoint, bulbPoint) < 0.7f){
					Globals.StartCoroutineWithCursorManagement(this, DieAndFallSequenceCoroutine());
				}
			}
		}
	}
	
	public void OnClick(){
		if(!dead){
			if(CursorManager.pinnedItem == null){
				Globals.StartCoroutineWithCursorManagement(this, ReachFlySequenceCoroutine());
			}
		}
	}
	
	public override GameObject GetStandHelper(){
		// A live fly gives null, and if an item is pinned on the cursor it plays the refusal and
		// then clears the pinned item. A dead fly gives its stand helper for collecting.
		if(!dead){
			if(CursorManager.pinnedItem != null){
				StartCoroutine(CannotUseItOnFly());
			}
			return null;
		}else{
			return helpers["StandHelper"];	
		}
	}
	
	private IEnumerator CannotUseItOnFly() {
		Globals.bulbBoy.BetterNot(this);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		CursorManager.SetPinnedItem(null);
	}
	
	private IEnumerator ReachFlySequenceCoroutine() {
		if(transform.position.x > Globals.bulbBoy.transform.position.x){
			Globals.bulbBoy.moveSystem.FlipX(1);
		}else{
			Globals.bulbBoy.moveSystem.FlipX(-1);
		}
		Globals.bulbBoy.StopMove(true);
		Globals.bulbBoy.animations.StartAnimation("fly_reach");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();
		yield return null;
	}
	
	private IEnumerator DieAndFallSequenceCoroutine() {
		// The flag is set first so OnComplete no longer restarts the path, and the logic tick
		// cannot start this sequence a second time.
		dead = true;
		iTween.Stop(this.gameObject);
		item_1_01_Cables cables = scene.items["Cables"].GetComponent<item_1_01_Cables>();
		item_1_01_Lamp lamp = scene.items["Lamp"].GetComponent<item_1_01_Lamp>();
		// The fly snaps to the lamp's electro point before the shock plays.
		transform.position = lamp.helpers["ElectroHelper"].transform.position;
		lamp.animations.SetStartPose();
		// The third argument separates the shock and shake animations, so only the shake (2) is
		// stopped after 0.9 seconds.
		lamp.animations.StartAnimation("shock", true, 1);
		lamp.animations.StartAnimation("shake", true, 2);
		animations.StartAnimation("electrocute", true);
		yield return new WaitForSeconds(0.9f);
		lamp.animations.StopAnimations(2);
		lamp.animations.StartAnimation("idle", true);
		animations.SetStartPose();
		animations.StartAnimation("burned_fall", true);
		// Falls 8 units below the shock point with a sine ease-in over 0.8 seconds.
		float height = 8;
		float startY = transform.position.y;
		Vector3 pos = transform.position;
		float progress = 0;
		do{
			// Progress rises to 1 over 0.8 seconds. At progress 0.5, easeInSine gives 8 -
			// 8·cos(π/4) ≈ 2.34 units below the start.
			Globals.IncrementProgress(ref progress, 0.8f);
			pos.y = startY - iTween.easeInSine(0, height, progress);
			transform.position = pos;
			yield return null;
		}while(progress < 1);
		animations.StartAnimation("burned", true);
		yield return new WaitForSeconds(1);
		
		// Once the fly has burned, the cables lose their current and are disabled, so the shock
		// cannot repeat.
		scene.items["Cables"].GetComponent<item_1_01_Cables>().underCurrent = false;
		scene.items["Cables"].GetComponent<item_1_01_Cables>().Disable();
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_01_hint05_zap_fly");
		yield return null;
	}
	
	public void OnTargetCollect(){
		if(dead){
			Globals.StartCoroutineWithCursorManagement(this, CollectSequenceCoroutine());
		}
	}
	
	private IEnumerator CollectSequenceCoroutine() {
		Globals.bulbBoy.animations.StartAnimation("fly_take");
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
		Globals.bulbBoy.animations.SetStartPose();
	}
	
	public override void AwakeItem() {
	}
	
	public bool OnUse(AItem targetItem){
		if(targetItem is npc_1_01_Spider){
			Globals.StartCoroutineWithCursorManagement(this, ((npc_1_01_Spider)targetItem).ThrowBugFlySequenceCoroutine());
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The fly uses itself as its own completion callback and asks for the same path again, so it
	/// loops for as long as it is alive. iTween calls it by name through "oncomplete".
	/// </summary>
	public void OnComplete() {
		if(!dead){
			iTween.MoveTo(this.gameObject, iTween.Hash("path", iTweenPath.GetPath("FlyPath"), "time", flyTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnComplete", "oncompletetarget", this.gameObject));
		}
	}
	
	public override void RegisterItem() {
		bulbHelper = scene.globalHelpers["LampHelper"];
		Globals.bulbBoy.animations.AddEventCallback("hide_fly", new AnimationsFramework.DelegateOnEvent(HideAndDisable));
		Globals.bulbBoy.animations.AddEventCallback("add_inventory_fly", new AnimationsFramework.DelegateOnEvent(AddFlyToInventory));
		// The first lap starts at registration; each lap takes flyTime seconds (20 by default).
		iTween.MoveTo(this.gameObject, iTween.Hash("path", iTweenPath.GetPath("FlyPath"), "time", flyTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnComplete", "oncompletetarget", this.gameObject));
		onTarget += OnTargetCollect;
		onLogic += OnLogic;
		onClick += OnClick;
		onSceneStart += OnSceneStart;
		inventoryItemData.onUse = OnUse;
	}
	
	void OnSceneStart (){
		// The flying animation only starts on the first visit; a restored state is handled in
		// OnDeserialized.
		if(scene.firstTime){
			animations.StartAnimation("fly", true);
		}
	}
	
	public void AddFlyToInventory() {
		AddToInventory();
		// Saving right after the add keeps the collected fly in the save.
		Globals.SaveGame("CollectFly");
	}
	
	void OnDeserialized(){
		if(dead){
			animations.StopAnimations();
			animations.StartAnimation("burned", true);
		}
		// This is called whatever the state, but it only restarts the path tween when the fly is
		// alive.
		OnComplete();
	}
}
