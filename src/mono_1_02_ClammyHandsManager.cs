/*
 * Coordinates four clammy hands each frame. It marks the hand whose position is closest to
 * bulbBoy's head in XY, disables the left door the first time the fourth hand leaves Hidden, and
 * ends the encounter once any hand is killed by a shard. Ending deactivates every hand, sends the
 * surviving hands into Hiding and re-enables the left door. Both flags only ever go from false to
 * true, so each door change happens at most once.
 */
using UnityEngine;

public class mono_1_02_ClammyHandsManager : MonoBehaviour
{
    /// <summary>
    /// Hands are found by child name in Awake, so the children ClammyHand1 to ClammyHand4 must
    /// exist under this object.
    /// </summary>
    npc_1_02_ClammyHand_A[] hands = new npc_1_02_ClammyHand_A[4];
    bool finishing = false;
    bool startedHand4ToHideDoor = false;

    void Awake()
    {
        hands[0] = transform.FindChild("ClammyHand1").GetComponent<npc_1_02_ClammyHand_A>();
        hands[1] = transform.FindChild("ClammyHand2").GetComponent<npc_1_02_ClammyHand_A>();
        hands[2] = transform.FindChild("ClammyHand3").GetComponent<npc_1_02_ClammyHand_A>();
        hands[3] = transform.FindChild("ClammyHand4").GetComponent<npc_1_02_ClammyHand_A>();
    }

    // Update is called once per frame
    void Update()
    {
        // find hand nearest to bulbBoy
        float neartestDistance = 10000f;
        // -1 means no hand qualified yet; it only stays -1 if every hand is excluded or lies 10000
        // or more units away.
        int neartestHand = -1;
        for (int i = 0; i < hands.Length; i++)
        {
            bool handTargetsBulbBoy = true;
            // The third hand is skipped while bulbBoy's x is left of its FakeAttackBarrierX
            // helper, so another hand becomes the nearest one there.
            if (i == 2)
            {
                if (Globals.bulbBoy.transform.position.x < hands[i].helpers["FakeAttackBarrierX"].transform.position.x)
                {
                    handTargetsBulbBoy = false;
                }
            }
            float distance = Globals.Vector3DistanceXY(Globals.bulbBoy.GetHeadHelper().transform.position, hands[i].transform.position);
            if (handTargetsBulbBoy && distance < neartestDistance)
            {
                neartestDistance = distance;
                neartestHand = i;
            }
        }

        // When no hand qualifies, every nearestHand flag keeps its value from the previous frame.
        if (neartestHand != -1)
        {
            for (int i = 0; i < hands.Length; i++)
            {
                if (i == neartestHand)
                {
                    Debug.DrawLine(hands[i].transform.position, Globals.bulbBoy.GetHeadHelper().transform.position);
                    hands[i].nearestHand = true;
                }
                else
                {
                    hands[i].nearestHand = false;
                }
            }
        }

        // Fires on the first frame the fourth hand is in any state other than Hidden.
        if (!startedHand4ToHideDoor && (npc_1_02_ClammyHand_A.State)hands[3].GetState() != npc_1_02_ClammyHand_A.State.Hidden)
        {
            startedHand4ToHideDoor = true;
            GameSceneManager.mainScene.items["LeftDoor"].GetComponent<item_1_02_LeftDoor_A>().Disable();
        }

        if (!finishing)
        {
            for (int i = 0; i < hands.Length && !finishing; i++)
            {
                if (hands[i].killedByShard)
                {
                    finishing = true;
                    break;
                }
            }

            if (finishing)
            {
                // Hands killed by a shard keep their current state; only the others are sent to
                // Hiding.
                for (int i = 0; i < hands.Length; i++)
                {
                    hands[i].active = false;
                    if (!hands[i].killedByShard)
                    {
                        hands[i].ChangeState(npc_1_02_ClammyHand_A.State.Hiding);
                    }
                }

                GameSceneManager.mainScene.items["LeftDoor"].GetComponent<item_1_02_LeftDoor_A>().Enable();
            }
            
        }
    }
}
