/*
 * A door that disables itself when targeted and triggers the spider's reaction. On the first
 * targeting only, the player's door-reach animation plays and the door hint is forgotten before
 * the spider reacts. GoThroughDoorSequenceCoroutine removes the door obstacle from the navigation
 * mesh, walks the player 25 units left, scales the player's light, and then waits 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class item_1_01_Door: AItem
{
    GameObject doorObstacle;

    /// <summary>
    /// This counts every targeting. Only a count of 1 plays the reach animation.
    /// </summary>
    [SerializeThis]
    int reachCount = 0;


    public item_1_01_Door()
    {

    }


    private void OnLogic()
    {
    }

    private void OnTarget()
    {
        Globals.StartCoroutineWithCursorManagement(this, ReachDoorSequenceCoroutine());
    }

    private IEnumerator ReachDoorSequenceCoroutine()
    {
        reachCount++;
        Disable();
        if(reachCount == 1)
        {
            Globals.bulbBoy.animations.StartAnimation("door_reach");
            yield return new WaitForSeconds(0.8f);
            Globals.bulbBoy.dreamHints.ForgetDream("image_1_01_hint01_go_door");
        }
        
        scene.npcs["Spider"].GetComponent<npc_1_01_Spider>().SpiderReaction();
        yield return null;
    }


	public IEnumerator GoThroughDoorSequenceCoroutine()
	{
		Vector3 target = Globals.bulbBoy.transform.position;
        target.x = target.x - 25;

		// The door obstacle is removed before the move starts, so the path past the door is no
		// longer blocked.
		GameObject.Find ("@PolyNav2D").GetComponent<PolyNav2D> ().RemoveObstacle (doorObstacle.GetComponent<PolyNavObstacle> ());
        yield return null;

		Globals.bulbBoy.moveSystem.StartMove(target, null);
        Globals.bulbBoy.lightManager.StartScale(14f, 8f);


        yield return new WaitForSeconds(3f);
    }

    public override void AwakeItem()
    {
        doorObstacle = GameObject.Find("door_obstacle");
    }

    public override void RegisterItem()
    {
        this.onTarget += new DelegateOnTarget(OnTarget);
    }
}
