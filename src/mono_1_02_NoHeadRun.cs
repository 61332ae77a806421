/*
 * Makes headless bulbBoy wander between two scene barriers. StartNoHeadRunning switches his walk
 * and idle animations and starts a move to a random x between the barriers, and each move that
 * arrives starts the next one.
 */
using System;
using UnityEngine;

public class mono_1_02_NoHeadRun : MonoBehaviour
{
    public bool withoutHead = false;

    GameObject barrierLeft;
    GameObject barrierRight;
	int direction = 0;
	float time = 0f;

    void NoHeadRun()
    {
        Vector3 target = Globals.bulbBoy.transform.position;
        // Only x is randomised; y and z stay those of bulbBoy, so he runs along his current line.
        target.x = UnityEngine.Random.Range(barrierLeft.transform.position.x, barrierRight.transform.position.x);

        Action<bool> OnFinishMove = (bool arrived) =>
        {
            // A move that ends without arriving breaks the chain, and no further move is started.
            if (arrived)
            {
                NoHeadRun();
            }
        };

        Globals.bulbBoy.StartMoveSystem(target, true, false, OnFinishMove);
    }

    public void StartNoHeadRunning()
    {
        withoutHead = true;
        // The barriers are fetched again here, so running works even if this is called before
        // Start.
        barrierLeft = GameSceneManager.mainScene.globalHelpers["BodyRunningBarrierLeft"];
        barrierRight = GameSceneManager.mainScene.globalHelpers["BodyRunningBarrierRight"];
        Globals.bulbBoy.moveSystem.ChangeMovingMode("no_head_walk", "no_head_idle");
    	NoHeadRun();
    }

    void Start()
    {
        barrierLeft = GameSceneManager.mainScene.globalHelpers["BodyRunningBarrierLeft"];
        barrierRight = GameSceneManager.mainScene.globalHelpers["BodyRunningBarrierRight"];
    }
}
