/*
 * The first time the hero comes within this object's X scale of it in the XY plane, starts the
 * final chase coroutine for every larva in the static larvae list whose enabledLarva2 flag is set.
 * The coroutines run on this object, not on the larvae.
 */
using UnityEngine;

public class mono_3_01_ChaseScenario : MonoBehaviour 
{
    private bool once;

	private void Start () 
	{
		
	}
	
	private void Update () 
	{
        if (!once)
        {
            if (Globals.Vector3DistanceXY(this.transform.position, Globals.bulbBoy.transform.position) < this.transform.localScale.x)
            {
                once = true;

                foreach (item_3_01_Larva larva in item_3_01_Larva.larvae)
                {
                    if (larva.enabledLarva2)
                    {
                        StartCoroutine(larva.FinalChaseSequenceCoroutine());
                    }
                }
            }
        }
    }
}
