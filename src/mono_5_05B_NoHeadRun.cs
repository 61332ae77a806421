/*
 * Makes the BulbBoy on this object run left and right without its head, inside a coroutine that
 * never ends. StartNoHeadRunning sets withoutHead and starts the coroutine, and OnDeserialized
 * restarts it when that flag is set.
 */
using System.Collections;
using UnityEngine;

public class mono_5_05B_NoHeadRun : MonoBehaviour {
    public bool withoutHead;

    BulbBoy bulbBoy;
    GameObject barrierLeft;
    GameObject barrierRight;
    int direction;
    float time;

    /// <summary>
    /// Picks a run time between 1 and 2 seconds. The integer overload of Random.Range excludes its
    /// upper bound, so i is 0 or 1, which gives a direction of -1 or +1.
    /// </summary>
    void NoHeadRun() {
        time = Random.Range(1f, 2f);
        var i = Random.Range(0, 2);
        if (i == 0) {
            i = -1;
        }
        direction = i;
    }

    IEnumerator NoHeadSequenceCoroutine() {
        var bulbBoyItemZ = bulbBoy.GetComponent<itemZ>();
        bulbBoyItemZ.enabled = false;
        bulbBoy.transform.position = GameSceneManager.mainScene.globalHelpers["NoHeadRunHelper"].transform.position;

        var defaultLocalPosition = bulbBoy.transform.localPosition;
        defaultLocalPosition.z = -4.5f;
        Vector3 offset = Vector3.zero;
        var speed = 3f;

        // Waits, one frame at a time, while the global BulbBoy still has the walking object's
        // name.
        do {
            yield return null;
        } while (Globals.bulbBoy.name == "BulbBoyWalking_5_05B");

        //await scene start
        barrierLeft = GameSceneManager.mainScene.globalHelpers["BodyRunningBarrierLeft"];
        barrierRight = GameSceneManager.mainScene.globalHelpers["BodyRunningBarrierRight"];
        // The barriers and BulbBoy are fetched again after the wait.
        bulbBoy = GetComponent<BulbBoy>();
        bulbBoy.agent.enabled = false;

        //no head run animation
        bulbBoy.animations.StartAnimation("no_head_run", true, 0, true);

        // Allows only one bounce per run segment. Without it, a body that stays past a barrier
        // would flip direction every frame.
        var directionChangedOnce = false;
        NoHeadRun();

        while (true) {
            time -= Time.deltaTime;

            if (!directionChangedOnce) {
                if (bulbBoy.transform.position.x > barrierRight.transform.position.x || bulbBoy.transform.position.x < barrierLeft.transform.position.x) {
                    direction *= -1;
                    directionChangedOnce = true;
                }
            }
            
            if (time < 0f) {
                NoHeadRun();
                directionChangedOnce = false;
            }

            // At speed 3, a frame lasting 0.02 s moves the body 0.06 units in the current
            // direction.
            offset.x += direction * speed * Time.deltaTime;
            // The offset is applied to the local position saved earlier, whose z was set to -4.5,
            // and the result is passed through Globals.Vector3WithY with -16.7.
            bulbBoy.transform.localPosition = Globals.Vector3WithY(defaultLocalPosition + offset, -16.7f);
            bulbBoy.moveSystem.direction = direction;
            yield return null;
        }

    }
    public void StartNoHeadRunning() {
        // Setting this flag before starting lets OnDeserialized restart the run after loading.
        withoutHead = true;
        StartCoroutine(NoHeadSequenceCoroutine());
    }

    void Start() {
        barrierLeft = GameSceneManager.mainScene.globalHelpers["BodyRunningBarrierLeft"];
        barrierRight = GameSceneManager.mainScene.globalHelpers["BodyRunningBarrierRight"];
        bulbBoy = GetComponent<BulbBoy>();
    }

    void OnDeserialized() {
        if (withoutHead) {
            StartCoroutine(NoHeadSequenceCoroutine());
        }
    }
}
