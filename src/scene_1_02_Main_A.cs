using UnityEngine;

/// <summary>
/// Main room of the corridor (Subroom_Main). Holds the hero's loose head used for the jumps between
/// the chandeliers, and the hero's light materials swapped while a clammy hand throws him.
/// </summary>
[DoNotSerializePublic]
public class scene_1_02_Main_A : SubGameScene
{
	//Animation framework of the hero's head jumping between the chandeliers
	public AnimationsFramework bulbBoyHead;

	//Hero's light materials: his own one, the one while thrown and the one while held or hit
	public Material materialDefault;
	public Material materialThrowing;
	public Material materialSimply;

	public override void AwakeScene()
	{
		base.AwakeScene();
		materialThrowing = Resources.Load<Material>("Light60Points_BB_Throwing");
		materialSimply = Resources.Load<Material>("Light60Points_BB_Simply");
	}

	/// <summary>
	/// The head is looked up by child path and the hero's own light material is kept, so the
	/// clammy hands can give it back after a throw.
	/// </summary>
	private void Start()
	{
		Time.timeScale = 1.0f;
		bulbBoyHead = transform.FindChild("Background").FindChild("spine_1_02_bulbboy_head").GetComponent<AnimationsFramework>();
		materialDefault = Globals.bulbBoy.lightManager.lightSprite.Material;
		GameSceneManager.StartSceneWithName("Subroom_Main", string.Empty);
	}

	public override void Logic()
	{
	}

	public override void BeginToFadeIn()
	{
		// Only the first entry tries to load a save.
		if(firstTime && Globals.LoadGame())
		{
			isLoadingGame = true;
		}
		base.BeginToFadeIn();
	}
}
