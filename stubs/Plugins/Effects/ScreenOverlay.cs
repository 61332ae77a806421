// Plain stand-in of the Standard Assets ScreenOverlay render effect, written from the game's calls: it holds its values.
using UnityEngine;

public class ScreenOverlay : MonoBehaviour
{
	public float intensity = 1f;
}
