/*
 * Sets local z to local y plus offsetY, floored at -9 (y -12, offset 1 gives -9), at Start and
 * each LateUpdate when moveable.
 */
using UnityEngine;

public class mono_4_04B_ItemZForSpiderCustom : MonoBehaviour
{
	public bool moveable;

	public float offsetY;

	private void Start()
	{
		SetZfromY(transform);
	}

	private void SetZfromY(Transform t)
	{
		Vector3 pos = t.localPosition;
		pos.z = t.localPosition.y + offsetY;
		if (pos.z < -9.0)
		{
			pos.z = -9f;
		}
		t.localPosition = pos;
	}

	private void LateUpdate()
	{
		if (moveable)
		{
			SetZfromY(transform);
		}
	}
}
