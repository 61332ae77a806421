/*
 * Runs the ear subscene. AwakeScene caches the ear and bulb boy animation frameworks from
 * "Background". Start wires the bulb boy animation's "sausage_remove" event to the Sausage item
 * and starts both idle loops. Each fade-in restarts the ear idle.
 */
using UnityEngine;

public class scene_5_05B_E_Ear : SubGameScene
{
	public AnimationsFramework		earAnimations;
	public AnimationsFramework		bulbBoyAnimations;
	private float					posY					= 0;
	public float					rangeY					= 3.0f;

	public override void AwakeScene()
	{
		this.earAnimations = this.transform.FindChild ("Background").FindChild ("spine_5_05B_E_ear").GetComponent<AnimationsFramework>();
		this.bulbBoyAnimations = this.transform.FindChild ("Background").FindChild ("spine_5_05B_E_bulbboy").GetComponent<AnimationsFramework> ();
	}

	void Start () 
	{
		this.earAnimations.StartAnimation ("idle", true);
		this.bulbBoyAnimations.AddEventCallback ("sausage_remove", this.items ["Sausage"].GetComponent<item_5_05B_E_Sausage> ().SausageRemoveEvent);
		this.bulbBoyAnimations.StartAnimation ("idle", true);
	}

	public override void BeginToFadeIn()
	{
		this.earAnimations.StartAnimation ("idle", true);
		base.BeginToFadeIn();
	}		

	private float		GetTargetPositionY()
	{
		return 0.0f;
	}

	public override void Logic()
	{
		// Eases posY toward the target by a fraction of 4.2 × deltaTime per frame. At 60 fps that
		// fraction is 0.07, so 1.0 becomes 0.93. Because the target is always 0, the camera offset
		// settles at 0.
		this.posY += (this.GetTargetPositionY() - this.posY) * 4.2f * Time.deltaTime;
		this.cameraMovement.cameraOffsetFollowing.y = this.posY;
	}
 }
