/*
 * Shakes pipe objects. Each one registers under its GameObject name in a static dictionary that
 * items use to find it. StartThrill begins an oscillation of position and z rotation, and
 * StopThrill returns the object to rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class mono_2_04A_PipeThrilling : MonoBehaviour
{
	public static Dictionary<string, mono_2_04A_PipeThrilling> pipeDictionary = new Dictionary<string, mono_2_04A_PipeThrilling>();
	private Vector3 startPosition;
	private float progress = -1f;
	private Vector3 offset = Vector3.zero;
	private Vector3 rotation = Vector3.zero;
	private float amplitude = 0.07f;
		
	void Awake()
	{
		// Every instance clears the shared dictionary in Awake and adds itself in Start.
		pipeDictionary.Clear();
	}
	
	// Use this for initialization
	private void Start()
	{
		// Dictionary.Add throws if two pipes share a name.
		pipeDictionary.Add(gameObject.name, this);
		startPosition = transform.position;
	}

	public void StartThrill()
	{
		// Only starts from rest, so calling this every tick does not restart the phase.
		if (progress < 0) { progress = 0f; }
	}

	public void StopThrill()
	{
		progress = -1f;
		offset = Vector3.zero;
		rotation.z = 0f;
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (progress >= 0)
		{
			// The phase advances 60 rad per second; the offset stays within 0.07 units and the
			// tilt within 1.5 degrees.
			progress += Time.deltaTime * 60f;
			offset.x = amplitude * Mathf.Cos(progress);
			offset.y = amplitude * Mathf.Sin(progress * 0.8f);
			
			rotation.z = 1.5f * Mathf.Sin(progress * 0.66f);
		}
		
		// Applied even at rest, which pins the object to its start position.
		transform.position = startPosition + offset;
		transform.rotation = Quaternion.Euler(rotation);
		
		for (int i = 0; i < transform.childCount; i++)
		{
			// Children get the same world rotation as the parent.
			transform.GetChild(i).rotation = Quaternion.Euler(rotation);
		}
	}
}
