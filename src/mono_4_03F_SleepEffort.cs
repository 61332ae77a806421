/*
 * Interrupts Globals.bulbBoy's walks at random with a snore effort sequence. OnStartMove, hooked
 * to onStartMove in Start, records where each move starts and where it aims. Update then rolls a
 * 25% chance about once a second, but only while the character is more than 2 units from the start
 * and over 1 unit from the target. A hit stops the move and runs the effort, and Successful
 * restores the start pose.
 */
using UnityEngine;
using System;

public class mono_4_03F_SleepEffort : MonoBehaviour {

    float distance;

    Vector3 startPosition;

    Vector3 targetPosition;

    AItem targetItem;

    private float time;

    public bool OnStartMove() {
        startPosition = Globals.bulbBoy.transform.position;
        targetPosition = Globals.bulbBoy.moveSystem.targetPosition;
        targetItem = Globals.bulbBoy.moveSystem.targetItem;
        time = 0f;

        return true;
    }

	void Start () {
        Globals.bulbBoy.onStartMove += OnStartMove;
	}

    void Successful() {
        Globals.bulbBoy.animations.SetStartPose();
    }
	
	void Update () {
        // && binds tighter than ||, so holding G meets this test by itself. G also skips the
        // one-second wait and the random roll.
        if (Globals.bulbBoy.moveSystem.moving &&
            Globals.Vector3DistanceXY(startPosition, Globals.bulbBoy.transform.position) > 2.0f &&
            (Globals.Vector3DistanceXY(targetPosition, Globals.bulbBoy.transform.position) > 1.0f) ||
            Input.GetKey(KeyCode.G))
        {
            time += Time.deltaTime;
            if (time > 1.0f || Input.GetKey(KeyCode.G)) {
                time = 0f;
                if (UnityEngine.Random.Range(0, 100) < 25 || Input.GetKey(KeyCode.G)) {
                    Globals.bulbBoy.StopMove(true);
                    Globals.StartCoroutineWithCursorManagement(this, Globals.bulbBoy.StartEffortSequenceCoroutine(
                        "snore",
                        1.99f,
                        -0.15f,
                        0f,
                        1, 1, null, Successful));
                }
            }
        }
	}
}
