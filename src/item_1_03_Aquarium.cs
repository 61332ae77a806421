using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Aquarium of the dayroom. The hero picks it up and walks with it ("walk_quarium"); used on
/// Grandpa it is put down on him and he turns weird.
/// </summary>
public class item_1_03_Aquarium : AItem
{
  // States.
  public enum State
  {
    Idle,
    Carried,
    Used,
  }

  // Events.
  public void OnTarget()
  {
    // Only the aquarium standing in its place can be picked up.
    if( (State)GetState() == State.Idle )
    {
      Globals.StartCoroutineWithCursorManagement(this, TakeSequenceCoroutine());
    }
  }

  // Sequences.
  private IEnumerator TakeSequenceCoroutine()
  {
    Globals.bulbBoy.animations.StartAnimation("aquarium_take");

    yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

    ChangeState(State.Carried);
  }

  /// <summary>
  /// Started by Grandpa when the hero walks to him carrying the aquarium.
  /// </summary>
  public IEnumerator UseAquariumOnGrandpaSequenceCoroutine()
  {
    npc_1_03_Grandpa grandpa = scene.npcs["Grandpa"].GetComponent<npc_1_03_Grandpa>();

    Globals.bulbBoy.animations.StartAnimation("aquarium_use");

    yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd());

    ChangeState(State.Used);
    Globals.bulbBoy.animations.SetStartPose();

    grandpa.ChangeState(npc_1_03_Grandpa.State.Weird);
    // Grandpa's Weird state restores itself after a load, so the game is saved in it here.
    Globals.SaveGame("AquariumOnGrandpa");
  }

  // States initialization.
  private void Idle_Enter()
  {
    ShowAndEnable();
    animations.SetStartPose();
    animations.StartAnimation("idle_fish", true, 0, true);
    animations.StartAnimation("idle_seaweed", true, 1, true);
  }

  private void Carried_Enter()
  {
    // The hero's own animations show the aquarium while he carries it.
    HideAndDisable();
    Globals.bulbBoy.moveSystem.ChangeMovingMode("walk_quarium", "idle_quarium");
    Globals.bulbBoy.StopMove(true);
  }

  private void Used_Enter()
  {
    HideAndDisable();
    Globals.bulbBoy.moveSystem.ResetMovingMode();
  }

  // Methods.
  public override void AwakeItem()
  {
    Initialize<State>();
  }

  public override void RegisterItem()
  {
    ChangeState(State.Idle);
    onTarget += OnTarget;
  }
}
