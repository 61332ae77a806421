// Plain stand-in of the 2DVLS volumetric light render effect, written from the game's calls: it holds its values.
using UnityEngine;

public class VLight2D : MonoBehaviour
{
	public bool renderIfNotVisible;
	bool lightEnabled = true;

	public bool LightEnabled
	{
		get { return lightEnabled; }
		set { lightEnabled = value; }
	}
}
