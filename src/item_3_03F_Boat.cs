/*
 * Runs a boat item. On registration it hides a splash mesh, loops the boat_idle and gp_snore
 * animations, and starts an endless blink loop. SplashEvent shows the splash mesh only for one
 * play of its animation. CatchEarthoworm switches the skin to worm and loops worm_loop, then after
 * one second puts the Fish npc into its Fished state.
 */
using UnityEngine;
using System.Collections;

public class item_3_03F_Boat : AItem {

	private AnimationsFramework splashAnimatons;
	
	private bool idle = true;
	
	private void OnTarget() {
	}
	
	private void OnLogic() {
	}
	
    public void SplashEvent() {
		StartCoroutine(SplashSequenceCoroutine());
	}
	
	private IEnumerator SplashSequenceCoroutine() {
		

		splashAnimatons.meshRenderer.enabled = true;
		splashAnimatons.StartAnimation("splash", false, AnimationsFramework.TrackIndexLower, true);
		// Waits for whatever remains of the splash on the lower track, then hides the mesh until
		// the next splash.
		yield return new WaitForSeconds(splashAnimatons.DurationToAnimationEnd(AnimationsFramework.TrackIndexLower));
		splashAnimatons.meshRenderer.enabled = false;
	}
	
	
	public void CatchEarthoworm() {
		Globals.StartCoroutineWithCursorManagement(this, CatchEarthwormSequenceCoroutine());
	}
	
	private IEnumerator CatchEarthwormSequenceCoroutine() {
		
		animations.SetSkin("worm");
		
		animations.StartAnimation("worm_loop", true, AnimationsFramework.TrackIndexBulbBoy, true);
		
		yield return new WaitForSeconds(1);

		GameSceneManager.mainScene.npcs["Fish"].GetComponent<npc_3_03F_Fish>().ChangeState(npc_3_03F_Fish.State.Fished);
		
	}
	
	public override void AwakeItem() {
	}
	
	/// <summary>
	/// While idle is true, it blinks and then waits 3 to 10 seconds. The extra null yield keeps the
	/// loop from spinning inside one frame when idle is false.
	/// </summary>
	private IEnumerator BlinkSequenceCoroutine() {
		while (true) {
			
			if (idle == true) {
				animations.StartAnimation("bb_blink", false, AnimationsFramework.TrackIndexSkin, true);
				yield return new WaitForSeconds(Random.Range(3.0f, 10.0f));
			}
		
			yield return null;
		}
	}
	
	public override void RegisterItem() {
		
		// The splash mesh is looked up through meshes and starts hidden, so only SplashEvent makes
		// it visible.
		splashAnimatons = meshes["spine_3_03F_water_spash"].GetComponent<AnimationsFramework>();
		splashAnimatons.meshRenderer.enabled = false;
		
		animations.StartAnimation("boat_idle", true, 0, true);
		animations.StartAnimation("gp_snore", true, AnimationsFramework.TrackIndexSound, true);
		
		
		StartCoroutine(BlinkSequenceCoroutine());
		
		onTarget += OnTarget;
		onLogic += OnLogic;
	}
}
