/*
 * Grandpa character with LayDown, Weird and Disappear states. Targeting him while the player
 * carries the aquarium runs the aquarium's own sequence; otherwise the player plays a touch
 * animation whose "touch_grandpa" event makes him twitch. On the scene's first visit he starts
 * unconscious in LayDown. After a load, OnDeserialized sets restoring. The next state entry then
 * clears it and lifts the fade block that scene_1_03_Main set at start.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class npc_1_03_Grandpa : AItem
{
  // States.
  public enum State
  {
    LayDown,
    Weird,
    Disappear,
  }
  
  // Obstacles.
  private PolyNavObstacle grandpaObstacle;
  
  // Variables.
  public bool restoring = false;

  // Events.
  public void OnTarget() 
  {
    if( Globals.bulbBoy.moveSystem.currentMovingAnimationName == "walk_quarium" )
    {
      Globals.StartCoroutineWithCursorManagement(this, scene.items["Aquarium"].GetComponent<item_1_03_Aquarium>().UseAquariumOnGrandpaSequenceCoroutine());    
    }
    else
    {
      Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());    
    } 
  }
  
  public void OnSceneStart()
  {
    if( scene.firstTime )
    {
      animations.StartAnimation("unconscious");
      ChangeState(State.LayDown);
    }
  }

  // Sequences.
  private IEnumerator TargetSequenceCoroutine()
  {
		Globals.bulbBoy.animations.StartAnimation("touch_grandpa");
    
    yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
  }
  
  private void TouchGrandpaEvent()
  {
    animations.StartAnimation("unconscious_poke");
  }

  // States initialization.
  private IEnumerator LayDown_Enter() 
  {
		// When restoring, the animation is sped up so the saved pose is reached quickly. It is
		// slowed back down once the clip ends.
		if (restoring)
		{
			SpeedUpAnimation();
		}
		
    animations.StartAnimation("unconscious");
    
    yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		if (restoring)
		{
			SlowDownAnimation();
			restoring = false;
			// Only a restore clears the flags here; a normal LayDown entry leaves FadeManager as
			// it was.
			FadeManager.blockFadeManager = false;
		}
  }

  private void Disappear_Enter() 
  {
    Disable();
    grandpaObstacle.enabled = false;
    meshes["spine_1_03_grandpa"].GetComponent<MeshRenderer>().enabled = false;
    // Hides and disables Grandpa, turns off his obstacle and mesh, and moves the chandelier to its
    // BrokenABit state.
    scene.items["Chandelier"].GetComponent<item_1_03_Chandelier>().ChangeState(item_1_03_Chandelier.State.BrokenABit);
		restoring = false;
		FadeManager.blockFadeManager = false;
  }
  
  private IEnumerator Weird_Enter() 
  {      
    animations.StartAnimation("wrong_start");
    
    yield return new WaitForSeconds(animations.DurationToAnimationEnd());
    
    animations.StartAnimation("wrong_loop", true);
		restoring = false;
		// The flags are cleared only after "wrong_start" has finished.
		FadeManager.blockFadeManager = false;
  }
  
  // Methods.
  public override GameObject GetStandHelper()
  {
    // Uses the aquarium stand point when the aquarium is pinned or being carried. Otherwise it
    // uses the normal stand point.
    if( (CursorManager.pinnedItem != null && CursorManager.pinnedItem.name == "Aquarium") || Globals.bulbBoy.moveSystem.currentMovingAnimationName == "walk_quarium" )
    {
      return helpers["StandHelperUseAquarium"];
    }
    
    return helpers["StandHelper"];
  }

  public override void AwakeItem() 
  {
    Initialize<State>();
    grandpaObstacle = GameObject.Find("grandpa_obstacle").GetComponent<PolyNavObstacle>();
  }

  public override void RegisterItem()
  {
    Globals.bulbBoy.animations.AddEventCallback("touch_grandpa", TouchGrandpaEvent);
    onTarget += OnTarget;
    onSceneStart += OnSceneStart;
  }
  
  /// <summary>
  /// Makes the next state entry run as a restore from a saved game.
  /// </summary>
  private void OnDeserialized()
  {
    restoring = true;
  }
}
