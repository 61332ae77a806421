using UnityEngine;

/// <summary>
/// Scene that uses when a player looking into locker from subscene
/// </summary>
public class scene_1_02_B_Locker : SubGameScene
{
	//Animation framework of the bulb boy
	public AnimationsFramework bulbBoyAnimations;
	
	/// <summary>
	/// Looks up the animation framework by child path; it stays null until Start runs, so items
	/// must not use it before that.
	/// </summary>
	private void Start()
	{
		//Get link to bulb boy's Animation framework
		bulbBoyAnimations = transform.FindChild("Background").FindChild("spine_1_02_B_bulbboy").GetComponent<AnimationsFramework>();
	}
	
	
	/// <summary>
	/// Realisation of abstract method
	/// </summary>
	public override void Logic()
	{
	    
	}
	
	/// <summary>
	/// Call this method after the subscene is started
	/// </summary>
	public override void BeginToFadeIn()
	{
		//Do all logic of base method
		base.BeginToFadeIn();
	}
}
