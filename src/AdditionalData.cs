/*
 * A ScriptableObject holding one random float in [0, 1), drawn when the object is created.
 */
using System;
using UnityEngine;

[AddComponentMenu("Storage/Tests/AdditionalData")]
public class AdditionalData : ScriptableObject
{
	public float value = (float)rng.NextDouble();

	private static readonly System.Random rng = new System.Random();
}
