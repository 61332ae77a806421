using UnityEngine;

/// <summary>
/// Sits on a weed bone and tells the weed when the swimming hero passes through it: leftCross or
/// rightCross is true for one frame when the hero's x crosses the bone's x, moving left or right,
/// while he is within crossDistance of the bone vertically. crossStrenght is how far the bone is
/// pushed aside. The flags are set and cleared in LateUpdate, so the weed sees them in the next
/// Update whatever the order of the scripts.
/// </summary>
public class MoveThrough : MonoBehaviour
{
	public bool leftCross;
	public bool rightCross;
	public float crossStrenght = 1f;
	public float crossDistance = 1f;

	float lastSide;

	void LateUpdate()
	{
		leftCross = false;
		rightCross = false;

		Vector3 hero = Globals.bulbBoy.transform.position;
		Vector3 pos = transform.position;
		float side = Mathf.Sign(hero.x - pos.x);

		if (lastSide != 0f && side != lastSide && Mathf.Abs(hero.y - pos.y) < crossDistance)
		{
			if (side < 0f)
			{
				leftCross = true;
			}
			else
			{
				rightCross = true;
			}
		}
		lastSide = side;
	}
}
