/*
 * Plays the "vomit_hit" animation on the pot each time Hitted is called, then loops "main_idle". A
 * mask child's renderer is hidden at registration and shown by SwitchPotEvent.
 */
using UnityEngine;
using System.Collections;

public class item_4_04B_HangingPot : AItem
{
	private AnimationsFramework maskAnimations;

	#region Scene

	public override void AwakeItem()
	{
		// Found by its child path under Mesh. It must run before RegisterItem, which hides this
		// renderer.
		maskAnimations = transform.FindChild("Mesh").FindChild("spine_4_04B_hanging_pot_mask").GetComponent<AnimationsFramework>();
	}

	private void OnSceneStart()
	{

	}

	#endregion
	#region Actions

	public void Hitted()
	{
		StartCoroutine(HittedSequencecoroutine());
	}

	#endregion
	#region Sequences

	private IEnumerator HittedSequencecoroutine()
	{
		animations.StartAnimation("vomit_hit", false);
		// Waits out the rest of the hit animation before the idle loop resumes.
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		animations.StartAnimation("main_idle", true);
	}
	
	#endregion
	#region Timelines

	public void SwitchPotEvent()
	{
		maskAnimations.meshRenderer.enabled = true;
	}

	#endregion

	public override void RegisterItem()
	{
		onSceneStart += OnSceneStart;

		maskAnimations.meshRenderer.enabled = false;
		animations.StartAnimation("main_idle", true);
	}
}
