using UnityEngine;
/// <summary>
/// Marks the slider track; only its BoxCollider is read by the stub.
/// </summary>
public class MainMenu_SliderArea : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

}
