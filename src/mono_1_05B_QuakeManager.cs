using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shakes the kitchen on the chicken's "quake" animation event: every animated child of the
/// manager plays its "quake" animation.
/// </summary>
public class mono_1_05B_QuakeManager : MonoBehaviour
{
	private static mono_1_05B_QuakeManager registeredManager;
	private static List<AnimationsFramework> quakeList = new List<AnimationsFramework>();

	private void Start()
	{
		registeredManager = this;
		InitQuakeList();
	}

	/// <summary>
	/// Rebuilds the list from the manager's children; the main scene calls it again after a save
	/// has been loaded.
	/// </summary>
	public static void InitQuakeList()
	{
		quakeList.Clear();
		quakeList.AddRange(registeredManager.GetComponentsInChildren<AnimationsFramework>());
	}

	public static void StartQuake()
	{
		foreach (AnimationsFramework quakeAnimations in quakeList)
		{
			quakeAnimations.StartAnimation("quake", false, 0, true);
		}
	}
}
