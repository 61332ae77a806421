/*
 * Copies the visibility of the water-pouring mesh in Subroom_Mirror: each logic tick sets this
 * item's own water-pouring renderer to that renderer's enabled flag. Both renderers are cached in
 * RegisterItem, which has to run before OnLogic.
 */
using UnityEngine;

public class item_2_04_WaterPouring : AItem {

	Renderer renderer;
	Renderer rendererMirrorWaterPouring;

	public item_2_04_WaterPouring() 
	{
		
	}

	void OnLogic()
	{
		renderer.enabled = rendererMirrorWaterPouring.enabled;
	}


	public override void AwakeItem()
	{
		
    }

	public override void RegisterItem() 
	{
		// animations
		renderer = meshes["spine_2_04_A_water_pouring"].GetComponent<Renderer>();

		rendererMirrorWaterPouring = GameSceneManager.GetSceneWithName("Subroom_Mirror").items["Pipe"].GetComponent<item_2_04A_Pipe>().meshes["spine_2_04_A_water_pouring"].GetComponent<Renderer>();

		// Events
		onLogic += OnLogic;
	}
}
