/*
 * Makes an object float on two sine waves around its start position. When canBeTouchByBulbBoy is
 * set, the object also sways as the hero passes it. A pass is caught when the hero's X crosses the
 * object's X between two frames while he is within 2 units of the start position. That sets a spin
 * speed whose sign follows the crossing direction, and the speed then decays every frame.
 */
using UnityEngine;

public class mono_3_01_SwimingThing : MonoBehaviour 
{
	public float floatingDistance = 0.1f;
	private float time;
	private Vector3 startPosition;
	private Vector3 floatingOffset;

	public bool canBeTouchByBulbBoy = true;
	private Vector3 bbPosOld;

	private Vector3 rotation;
	private float rotSpeed;

	private float displacement;

	private void Start () 
	{
		startPosition = this.transform.position;

		// Stored in radians, because Quaternion.EulerAngles in Update takes radians.
		rotation.z = this.transform.rotation.eulerAngles.z / Mathf.Rad2Deg;

		if (canBeTouchByBulbBoy) 
		{
			bbPosOld = Globals.bulbBoy.transform.position;
		}

		// Phase shift from the X position, so objects placed apart don't float in step; x = 1.6
		// gives 2 radians.
		displacement = startPosition.x / 0.8f;
	}

	private void Update () 
	{
		time += Time.deltaTime;

		floatingOffset.x = floatingDistance * Mathf.Sin (time + displacement);
		floatingOffset.y = floatingDistance * Mathf.Sin (time * 1.3f + displacement);
		this.transform.position = startPosition + floatingOffset;

		if (canBeTouchByBulbBoy) 
		{
			float distance = Globals.Vector3DistanceXY(startPosition, Globals.bulbBoy.transform.position);

			if(distance < 2.0f)
			{
				// A crossing farther from the start position pushes harder: at 0.5 units i is 0.25
				// and the spin is 0.0075 radians per frame, while near 2 units it approaches 0.03.
				float i = distance / 2.0f;

				if(Globals.bulbBoy.transform.position.x > this.transform.position.x)
				{
					if(bbPosOld.x < this.transform.position.x)
					{
						rotSpeed = 0.03f * i;
					}
				}
				if(Globals.bulbBoy.transform.position.x < this.transform.position.x)
				{
					if(bbPosOld.x > this.transform.position.x)
					{
						rotSpeed = -0.03f * i;
					}
				}
			}

			// Damps the spin each frame by the fraction of a second elapsed; at 60 fps about 98%
			// of the speed is kept per frame.
			rotSpeed *= (1.0f  - Time.deltaTime);
			rotation.z += rotSpeed;
			this.transform.rotation = Quaternion.EulerAngles(rotation);

			bbPosOld = Globals.bulbBoy.transform.position;
		}
	}
}
