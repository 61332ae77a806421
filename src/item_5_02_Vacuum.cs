/*
 * Handles the vacuum in the main room. Each frame it combines three states: whether the pipe hole
 * is taped, whether the subroom switch is on, and whether the transistor sits in its port. From
 * these it picks looping animations for the hole and the pipe, restarting each only when its name
 * changes. pipeSuction latches once the pipe is fixed and the engine runs. Targeting opens the
 * subroom.
 */
using UnityEngine;
using System.Collections;

public class item_5_02_Vacuum : AItem
{
	[SerializeThis]
	public bool pipeSuction;
	public AnimationsFramework pipeAnimations;
	public AnimationsFramework holeAnimations;
	private item_5_02_VacuumPipeHole vacuumPipeHole;
	private item_5_02_VacuumSwitch vacuumSwitch;
	private item_5_02_TransistorPort transistorPort;
	private string animHole = string.Empty;
	private string animPipe = string.Empty;

	private void OnTarget() {
		Globals.StartCoroutineWithCursorManagement(this, TargetSequenceCoroutine());
	}
	
	private IEnumerator TargetSequenceCoroutine() {
		GameSceneManager.StartSceneWithName("Subroom_Vacuum");
		yield return null;
	}

	private void OnLogic() {
		bool pipeFixed = false;
		bool engineRun = false;
		bool effectivSuction = false;
		if (vacuumPipeHole.holeFixed) {
			pipeFixed = true;
		}
		// The engine runs only with the switch on and the transistor in; suction also needs the
		// taped pipe.
		if (vacuumSwitch.turnOn && transistorPort.transistorIn) {
			engineRun = true;
			if (pipeFixed) {
				effectivSuction = true;
			}
		}
		if (effectivSuction) {
			animPipe = "suction";
		}
		else {
			animPipe = "idle";
		}
		// The name is built from two parts, for example taped and running gives "tape_on", and
		// untaped with the switch off gives "hole_off".
		animHole = "hole";
		if (pipeFixed) {
			animHole = "tape";
		}
		if (engineRun) {
			animHole += "_on";
		}
		else {
			animHole += "_off";
		}
		// Comparing with the current name keeps the loops from restarting every frame.
		if (animHole != holeAnimations.skeletonAnimation.AnimationName) {
			holeAnimations.SetStartPose();
			holeAnimations.StartAnimation(animHole, true, 0, true);
		}
		if (animPipe != pipeAnimations.skeletonAnimation.AnimationName) {
			pipeAnimations.StartAnimation(animPipe, true, 0, true);
		}
		// This is never reset in OnLogic, only in AwakeItem, so suction stays true once reached.
		if (pipeFixed && engineRun) {
			pipeSuction = true;
		}
	}

	public override void AwakeItem() {
		pipeSuction = false;
	}

	public override void RegisterItem() {
		vacuumPipeHole = scene.items["VacuumPipeHole"].GetComponent<item_5_02_VacuumPipeHole>();
		scene_5_02_Vacuum subScene = GameSceneManager.GetSceneWithName("Subroom_Vacuum").GetComponent<scene_5_02_Vacuum>();
		vacuumSwitch = subScene.items["VacuumSwitch"].GetComponent<item_5_02_VacuumSwitch>();
		transistorPort = subScene.items["TransistorPort"].GetComponent<item_5_02_TransistorPort>();
		// The hole's animations come from the main scene's pipe hole item.
		holeAnimations = GameSceneManager.mainScene.items["VacuumPipeHole"].GetComponent<item_5_02_VacuumPipeHole>().animations;
		pipeAnimations = meshes["spine_5_02_vacuum_tube"].GetComponent<AnimationsFramework>();
		pipeAnimations.StartAnimation("idle", false, 0, true);
		onTarget += OnTarget;
		onLogic += OnLogic;
	}
}
