/*
 * Mirror that leads into Subroom_Mirror. Targeting stops Poopess dancing, plays the hero's
 * mirror_reach animation and, after half a second, loads the subroom. ExitSequenceCoroutine is
 * public so the pipe can run the same exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;





public class item_2_04_Mirror : AItem, IExitable {

	public item_2_04_Mirror() {
	}


	public void OnExit() {
		Globals.StartCoroutineWithCursorManagement(this, ExitSequenceCoroutine());
	}


	public IEnumerator ExitSequenceCoroutine () {
		scene.npcs["Poopess"].GetComponent<npc_2_04_Poopess>().StopDancing(1);
		Globals.bulbBoy.animations.StartAnimation("mirror_reach");
		yield return new WaitForSeconds(0.5f);
		GameSceneManager.StartSceneWithName("Subroom_Mirror");
		yield return null;
	}



	public override void AwakeItem()
	{
	}




	public override void RegisterItem() {
		onTarget += OnExit;
	}

}
