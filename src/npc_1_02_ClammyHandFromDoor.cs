/*
 * Sets up a hand item with four states, but only Hidden has behaviour here: registering enters
 * Hidden, which hides the item.
 */
using UnityEngine;

public class npc_1_02_ClammyHandFromDoor : AItem
{
    public enum State
    {
        Hidden,
        Showing,
        LookingForBB,
        Hiding
    };

    void Hidden_Enter()
    {
        Hide();
    }


    public override void AwakeItem()
    {
        Initialize<State>();
    }

    public override void RegisterItem()
    {
        ChangeState(State.Hidden);
    }

}
