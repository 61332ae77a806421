/*
 * Fades and tilts a 2D light sprite by how close the bulb boy's head is to the parent object. It
 * starts fully transparent.
 */
using UnityEngine;

public class snottyLight : MonoBehaviour
{
	Light2D.LightSprite lightSprite;
	Color color;

	void Awake()
	{
		lightSprite = GetComponent<Light2D.LightSprite>();
		color = lightSprite.Color;
	}

	void Start()
	{
		color.a = 0;
		lightSprite.Color = color;
	}

	void Update()
	{
		float distance = Globals.Vector3DistanceXY(Globals.bulbBoy.GetHeadHelper().transform.position, this.transform.parent.position);

		float light3distance = 3;

		// Equals 1 - distance/3, for example 0.5 at distance 1.5, giving alpha 0.35 and a 10
		// degree tilt of the parent. At 3 or more it is 0 or below and the sprite is turned off.
		float distParameter = (distance - light3distance) / -light3distance;

		if (distParameter > 0)
		{
			if( !lightSprite.enabled)
			{
				lightSprite.enabled = true;
			}

			color.a = 0;

			if (distance < light3distance)
			{
				color.a = 0.7f * distParameter;
			}

			lightSprite.Color = color;

			Vector3 euler = Vector3.zero;

			euler.z = distParameter * 20;

			this.transform.parent.localRotation = Quaternion.Euler(euler);
		}
		else
		{
			if( lightSprite.enabled)
			{
				lightSprite.enabled = false;
			}
		}

	}
} //class end
