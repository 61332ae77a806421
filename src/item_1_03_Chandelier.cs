using UnityEngine;

/// <summary>
/// Chandelier of the dayroom. It hangs still until Grandpa disappears, which leaves it broken a
/// bit.
/// </summary>
public class item_1_03_Chandelier : AItem
{
	// States.
	public enum State
	{
		Idle,
		BrokenABit,
	}

	// States initialization.
	private void Idle_Enter()
	{
		animations.StartAnimation("idle", true, 0, true);
	}

	private void BrokenABit_Enter()
	{
		animations.StartAnimation("broken_a_bit", true, 0, true);
	}

	public override void AwakeItem()
	{
		Initialize<State>();
	}

	public override void RegisterItem()
	{
		ChangeState(State.Idle);
	}
}
