/*
 * A bag in the fridge sub-scene opens step by step through its State values: Normal, CuttedTwine,
 * ShowedHead and LarvaeTaken. A click picks a sequence coroutine from the current state, but the
 * move from Normal to CuttedTwine happens only in UseKnifeSequenceCoroutine, which is called from
 * outside. While a sequence is opening the bag, openInProgress is true, and this pauses the idle
 * twitch loop. Events in the bag's spine animation empty the back layer and add the larvae to the
 * inventory. After a load, OnDeserialized replays the saved state's last animation, and
 * isDeserializing stops that replay from adding the larvae again.
 */
using UnityEngine;
using System.Collections;

public class item_1_05B_C_Bag : AItem, ICollectable
{

	public enum State
	{
		Normal,
		CuttedTwine,
		ShowedHead,
		LarvaeTaken
	}

	/// <summary>
	/// Serialized with the item. The idle loop skips its twitch while this is true.
	/// </summary>
	[SerializeThis]
	private bool openInProgress = false;

	private AnimationsFramework bagAnimationsFramework;
	private AnimationsFramework bagBackAnimationsFramework;

	/// <summary>
	/// The second collider (index 1) is turned off in AwakeItem and turned on only once the head is
	/// shown, so the child needs at least two SphereColliders.
	/// </summary>
	private SphereCollider[] colliders;

	/// <summary>
	/// Set only in the LarvaeTaken branch of the restore, just before take_larvae is replayed, so
	/// AddLarvaeToInventory ignores that replay's event.
	/// </summary>
	private bool isDeserializing = false;


	public void OnTargetCollect()
	{
		// LarvaeTaken has no case, so clicks do nothing once the larvae are taken.
		switch ((State)GetState()) {
		case State.Normal:
			Globals.StartCoroutineWithCursorManagement(this, TwineSequenceCoroutine());
			break;
		case State.CuttedTwine:
			Globals.StartCoroutineWithCursorManagement(this, ShowHeadSequenceCoroutine());
			break;
		case State.ShowedHead:
			Globals.StartCoroutineWithCursorManagement(this, TakeLarvaeSequenceCoroutine());
			break;
		}
	}


	/// <summary>
	/// Plays the twine animation only. The state stays Normal, so the next click plays this again.
	/// </summary>
	private IEnumerator TwineSequenceCoroutine()
	{
		openInProgress = true;

		// Started without waiting: the fridge camera rises to Y 1.5, holds for 1.5 s, then goes
		// back while the bag animates.
		StartCoroutine(this.scene.GetComponent<scene_1_05B_C_Fridge>().ObserveBagSequenceCoroutine(1.5f, 1.5f));

		bagAnimationsFramework.SetStartPose();
		bagAnimationsFramework.StartAnimation("open_twine", false, 0, true);
		yield return new WaitForSeconds(bagAnimationsFramework.DurationToAnimationEnd());
	
		openInProgress = false;
	}


	/// <summary>
	/// On finishing, it clears the knife hint, removes the knife from the inventory and moves to
	/// CuttedTwine.
	/// </summary>
	public IEnumerator UseKnifeSequenceCoroutine(AItem knife)
	{
		openInProgress = true;

		StartCoroutine(this.scene.GetComponent<scene_1_05B_C_Fridge>().ObserveBagSequenceCoroutine(1.5f, 1.4f));

		bagAnimationsFramework.SetStartPose();
		bagAnimationsFramework.StartAnimation("open_knife", false, 0, true);
		yield return new WaitForSeconds(bagAnimationsFramework.DurationToAnimationEnd());
	
		openInProgress = false;

		Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint05_use_knife");
		
		knife.RemoveFromInventory();
		ChangeState(State.CuttedTwine);
	}


	private IEnumerator ShowHeadSequenceCoroutine()
	{
		openInProgress = true;

		StartCoroutine(this.scene.GetComponent<scene_1_05B_C_Fridge>().ObserveBagSequenceCoroutine(1.5f, 3.4f));

		bagAnimationsFramework.SetStartPose();
		bagAnimationsFramework.StartAnimation("open_head", false, 0, true);
		yield return new WaitForSeconds(bagAnimationsFramework.DurationToAnimationEnd());
		
		// Turns on the second collider, which AwakeItem turned off.
		colliders[1].enabled = true;

		ChangeState(State.ShowedHead);

		yield break;
	}


	/// <summary>
	/// While the state is ShowedHead, plays head_larvae every 3 to 10 s. The loop ends at the first
	/// check after the state changes.
	/// </summary>
	private IEnumerator ShowedHead_Enter()
	{
		while (true) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(3.0f, 10.0f));
			if ((State)(GetState()) != State.ShowedHead)
				break;

			// Plays only when the skeleton reports no current animation, so a running animation is
			// not cut off.
			if (bagAnimationsFramework.skeletonAnimation.AnimationName == null || bagAnimationsFramework.skeletonAnimation.AnimationName == string.Empty)
				bagAnimationsFramework.StartAnimation("head_larvae", false, 0, true);

			yield return null;
		}
	}


	/// <summary>
	/// The take_larvae clip carries the empty_bag and larvae_add_inventory events, so the back
	/// layer empties and the larvae go into the inventory during this wait.
	/// </summary>
	private IEnumerator TakeLarvaeSequenceCoroutine()
	{
		GameSceneManager.mainScene.items["Fridge"].GetComponent<item_1_05B_Fridge>().Collected(this);

		bagAnimationsFramework.SetStartPose();
		bagAnimationsFramework.StartAnimation("take_larvae", false, 0, true);
		yield return new WaitForSeconds(bagAnimationsFramework.DurationToAnimationEnd());

		Disable();
		ChangeState(State.LarvaeTaken);

		// Waits until GetState reports LarvaeTaken before clearing the hint and saving under
		// "LarvaeTaken".
		do { 
			yield return null;
		} while ((State)GetState() != State.LarvaeTaken);

		// on finish
		Globals.bulbBoy.dreamHints.ForgetDream("image_1_05B_hint06_take_larvae");
		Globals.SaveGame("LarvaeTaken");

		yield break;
	}


	public void EmptyBagEvent()
	{
		bagBackAnimationsFramework.StartAnimation("get_empty", false, 0, true);
	}


	/// <summary>
	/// The timer starts at 0, so the first twitch plays on the first frame when the bag is idle in
	/// the current sub-scene. After that it counts down 3 to 8 s, and only while both conditions
	/// hold.
	/// </summary>
	private IEnumerator IdleSequenceCoroutine()
	{
		float time = 0.0f;
		while (true) {

			if (!openInProgress && GameSceneManager.actualSubScene == this.scene) {
				time -= Time.deltaTime;
				if (time < 0.0f) {
					bagAnimationsFramework.StartAnimation("twitch", false, 0, true);
					bagBackAnimationsFramework.StartAnimation("twitch", false, 0, true);
					yield return new WaitForSeconds(bagAnimationsFramework.DurationToAnimationEnd());
					time = UnityEngine.Random.Range(3.0f, 8.0f);
				}
			}
			
			yield return null;
		}
	}


	/// <summary>
	/// The oven case sends the bag to the cake form in Subroom_D_Oven. Any other target returns
	/// false.
	/// </summary>
	public bool OnUse(AItem targetItem)
	{
		if (targetItem is item_1_05B_D_CakeForm) {
			targetItem.GetComponent<item_1_05B_D_CakeForm>().AddToForm(this);
			return true;
		} else if (targetItem is item_1_05B_Oven) {
			GameSceneManager.GetSceneWithName("Subroom_D_Oven").items["CakeForm"].GetComponent<item_1_05B_D_CakeForm>().AddToForm(this);
			return true;
		}
		return false;
	}


	public override void AwakeItem()
	{
		Initialize<State>();

		bagAnimationsFramework = meshes["spine_1_05B_C_bag"].GetComponent<AnimationsFramework>();
		bagBackAnimationsFramework = meshes["spine_1_05B_C_bag_back"].GetComponent<AnimationsFramework>();

		colliders = transform.FindChild("Collider").GetComponents<SphereCollider>();
		colliders[1].enabled = false;
	}


	private void AddLarvaeToInventory()
	{
		if (!isDeserializing)
			AddToInventory();
	}


	public override void RegisterItem()
	{
		// Links the animation event names to their handlers. Both events fire from the bag's own
		// framework.
		bagAnimationsFramework.AddEventCallback("empty_bag", EmptyBagEvent);
		bagAnimationsFramework.AddEventCallback("larvae_add_inventory", AddLarvaeToInventory);

		onClick += OnTargetCollect;
		inventoryItemData.onUse = OnUse;
		// Starts in Normal. OnDeserialized runs the restore after a load.
		ChangeState(State.Normal);

		StartCoroutine(IdleSequenceCoroutine());
	}


	/// <summary>
	/// Replays the final animation of the saved state at 100x speed so the pose snaps into place,
	/// then sets the time scale back to what it was.
	/// </summary>
	private IEnumerator RestoreSequenceCoroutine()
	{
		float timeScaleBefore = bagAnimationsFramework.GetTimeScale();
		bagAnimationsFramework.SetTimeScale(100.0f);

		// Normal has no branch and replays nothing. Each other state plays the animation that ends
		// in its pose.
		if ((State)GetState() == State.ShowedHead) {
			bagBackAnimationsFramework.StartAnimation("get_empty", false, 0, true);
			bagAnimationsFramework.StartAnimation("head_larvae", false, 0, true);
		} else if ((State)GetState() == State.CuttedTwine) {
			bagAnimationsFramework.StartAnimation("idle_no_twine", false, 0, true);
		} else if ((State)GetState() == State.LarvaeTaken) {
			isDeserializing = true;
			bagAnimationsFramework.SetStartPose();
			bagBackAnimationsFramework.StartAnimation("get_empty", false, 0, true);
			bagAnimationsFramework.StartAnimation("take_larvae", false, 0, true);
		}
		// Only the bag framework was sped up and is timed here.
		yield return new WaitForSeconds(bagAnimationsFramework.DurationToAnimationEnd());
		bagAnimationsFramework.SetTimeScale(timeScaleBefore);
		
		yield break;
	}


	void OnDeserialized()
	{
		StartCoroutine(RestoreSequenceCoroutine());
	}

}
