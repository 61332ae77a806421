/*
 * Spins the Rigidbody once, on its first physics step, at up to 10 radians per second about a
 * random axis.
 */
using UnityEngine;

public class AddSomeForce : MonoBehaviour
{
    private bool done;
    public Transform aChild;

    void Awake()
    {
        // Index 0 is this object's own Transform, so index 1 is the first Transform below it, and
        // at least one child is needed.
        this.aChild = this.GetComponentsInChildren<Transform>()[1];
    }

    void FixedUpdate ()
    {
        if ( this.done ) {
            return;
        }
        this.done = true;
        this.GetComponent<Rigidbody>().angularVelocity = Random.insideUnitSphere*10f;
    }
}
