/*
 * Animates the paw in the medkit subroom. Awake puts this object's AnimationsFramework in a static
 * field that medkit items use. Each frame, while that subroom is the active one, the paw child
 * tilts toward the cursor's height and the whole object bobs around its start position. Leaving
 * the subroom resets a counter so the first frames after returning snap straight to the cursor
 * angle.
 */
using UnityEngine;

public class mono_5_02_RotatinPaw : MonoBehaviour
{
	GameObject paw;
	SubGameScene scene;
	
	/// <summary>
	/// Static, so if several instances exist, the last one to run Awake is the one items use.
	/// </summary>
	public static AnimationsFramework animationsFramework;
	
	/// <summary>
	/// Counts the frames that snap to the target; it is reset to 0 whenever the subroom is
	/// inactive.
	/// </summary>
	int first = 0;
	float time = 0;
	
	Vector3 startPosition = Vector3.zero;
	Vector3 offset = Vector3.zero;
	
	Vector3 rotate = Vector3.zero;
	Vector3 rotateTarget = Vector3.zero;
	void Awake()
	{
		animationsFramework = GetComponent<AnimationsFramework>();
	}
	void Start()
	{
		scene = GameSceneManager.GetSceneWithName("Subroom_Medkit");
		paw = GameObject.Find("spine_5_02_A_paw");
		
		startPosition = transform.position;
	}
	void IdleUpdate()
	{
		// The phase advances 3.5 radians per second.
		time += Time.deltaTime * 3.5f;
		
		float amplitude = 0.2f;
		
		// x swings ±0.15 and y swings ±0.3 at 1.2 times the rate, which traces a looping figure.
		offset.x = 0.75f * amplitude * Mathf.Sin(time);
		offset.y = 1.50f * amplitude * Mathf.Sin(time * 1.2f);
		transform.position = startPosition + offset;
	}
	void Update()
	{
		if (GameSceneManager.actualSubScene == scene)
		{
			// Rotation
			rotateTarget.z = (InputManager.mousePosition3D.y - scene.transform.position.y) / -30;
			// Moves toward the target at a rate of 8 per second; at 60 fps that is about 13% of
			// the gap each frame.
			rotate.z += (rotateTarget.z - rotate.z) * Time.deltaTime * 8;
			// The angle is in radians, because Quaternion.EulerAngles takes radians, so ±0.5 is
			// about ±29 degrees.
			rotate.z = Mathf.Clamp(rotate.z, -0.5f, 0.5f);
			if (first < 5)
			{
				// For the first five frames the raw target is used, without the clamp above.
				rotate.z = rotateTarget.z;
				first ++;
			}
			paw.transform.localRotation = Quaternion.EulerAngles(rotate);
			
			// Idle
			IdleUpdate();
		}
		else
		{
			first = 0;
		}
	}
}
