/*
 * Drives a prop through Hidden, Throw and Idle states using animation events raised by the player
 * character. The player's "dental_remove" event switches it to Throw, which shows it, plays the
 * throw animation and then enters Idle. Entering Idle turns on a navigation obstacle. Targeting it
 * while Idle makes the player play a look animation, or a refusal if the player walks with the
 * aquarium. The player's "dental_react" event plays a one-shot animation on the item and then
 * disables it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class item_1_03_Dental : AItem
{
  // States.
  public enum State
  {
    Hidden,
    Throw,
    Idle,
  }
  
  // Obstacles.
  private PolyNavObstacle dentalObstacle;
  
  // Methods.
  public void OnTarget() 
  {
    // Targeting is ignored in the Hidden and Throw states.
    if( (State)GetState() == State.Idle ) 
    {
      Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());    
    }
  }
  
  private IEnumerator TargetSequenceCoroutine()
  {
    if( Globals.bulbBoy.moveSystem.currentMovingAnimationName == "walk_quarium" )
    {
      yield return null;
      Globals.bulbBoy.BetterNot(this, "better_not_aquarium");
      yield break;
    }
    
    Globals.bulbBoy.animations.StartAnimation("dental_look");
    
    yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());
    
    Globals.bulbBoy.animations.SetStartPose();
  }
  
  private void DentalReactEvent()
  {
    Globals.StartCoroutineWithCursorManagement(this, DentalReactSequenceCoroutine());
  }
  
  private IEnumerator DentalReactSequenceCoroutine()
  {
    animations.StartAnimation("idle2");
    
    yield return new WaitForSeconds(animations.DurationToAnimationEnd());
    
    Disable();
  }
  
  // States initialization.
  private void Hidden_Enter() 
  {      
    HideAndDisable();
    animations.StopAnimations();
  }
  
  private IEnumerator Throw_Enter() 
  {      
    ShowAndEnable();
    animations.StartAnimation("throw");
    
    yield return new WaitForSeconds(animations.DurationToAnimationEnd());
    
    // Idle, and with it the obstacle, starts only after the throw animation has run its full
    // length.
    ChangeState(State.Idle);        
  }
  
  private void Idle_Enter() 
  {      
    dentalObstacle.enabled = true;
    animations.StartAnimation("idle", true);
  }

  // Events.
  private void DentalRemoveEvent()
  {
    ChangeState(State.Throw);
  }

  // Methods.
  public override void AwakeItem() 
  {
    Initialize<State>();
    // Found by name in the scene and kept off, so navigation ignores the prop until it lands in
    // Idle.
    dentalObstacle = GameObject.Find("dental_obstacle").GetComponent<PolyNavObstacle>();
    dentalObstacle.enabled = false;
  }

  public override void RegisterItem() 
  {
    // Both callbacks hang on the player's animations, so these events fire from the player's
    // clips, not from this item's clips.
    Globals.bulbBoy.animations.AddEventCallback("dental_remove", DentalRemoveEvent);
    Globals.bulbBoy.animations.AddEventCallback("dental_react", DentalReactEvent);
    ChangeState(State.Hidden);
    onTarget += OnTarget;
  }
}
