/*
 * Each frame checks whether the character is below the hole and within 0.3 units of it
 * horizontally, and while it is, stops the frog unless the frog is flying away. On the frame the
 * character leaves that zone, its z is set to 0.2 if it is still below the hole, and to -3
 * otherwise.
 */
using UnityEngine;

public class mono_3_03F_GroundHole : MonoBehaviour {

    npc_3_03F_Frog frog;

    bool inRangeOld = false;
    // Update is called once per frame
    void Update() {
        bool inRange = false;

        if (!inRange) {
            if (Globals.bulbBoy.transform.position.y < transform.position.y) {
                if (Globals.bulbBoy.transform.position.x > transform.position.x - 0.3f) {
                    if (Globals.bulbBoy.transform.position.x < transform.position.x + 0.3f) {
                        inRange = true;

                        if (!frog.flyAway) {
                            frog.ChangeState(npc_3_03F_Frog.State.Stop);
                        }
                    }
                }
            }
        }

        // Reacts only on the transition out of range, by comparison with last frame's result.
        if (!inRange && inRangeOld) {
            if (Globals.bulbBoy.transform.position.y < transform.position.y) {
                Globals.bulbBoy.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, 0.2f);
            }
            else {
                Globals.bulbBoy.transform.position = Globals.Vector3WithZ(Globals.bulbBoy.transform.position, -3.0f);
            }
        }

        inRangeOld = inRange;
    }

    void Start() {
        frog = GameSceneManager.mainScene.npcs["Frog"].GetComponent<npc_3_03F_Frog>();
    }
}
