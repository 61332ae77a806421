using System;
using UnityEngine;

[AddComponentMenu("Storage/Tests/AdditionalData")]
public class AdditionalData : ScriptableObject
{
	/// <summary>
	/// Each new instance takes a value from 0 to 1.
	/// </summary>
	public float value = UnityEngine.Random.value;
}
