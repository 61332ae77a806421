// Plain stand-in of the Light2D render effect (GPU 2D light sprite), written from the game's calls: it holds its values.
using UnityEngine;

namespace Light2D
{
	public class LightSprite : MonoBehaviour
	{
		public Color Color = Color.white;
		public Material Material;
	}
}
