/*
 * Scales its object uniformly to whatever value the linked slider reports while it is being
 * dragged.
 */
using UnityEngine;

public class MainMenu_Test : MonoBehaviour
{
	public MainMenu_SliderStub slider;
	Vector3 scale = Vector3.zero;

	// Use this for initialization
	void Start()
	{
		slider.onStubDragged += onDraggerd;
    }

	public void onDraggerd(float value)
	{
		scale.x = scale.y = scale.z = value;
        transform.localScale = scale;
    }
}
