/*
 * After every Update each frame, resets the object's local and world rotation to identity and
 * passes its absolute x scale to Globals.Vector3WithX to set the scale.
 */
using UnityEngine;

public class StopRotatingObject : MonoBehaviour
{
    void Start()
    {

    }

    void LateUpdate()
    {
        transform.localRotation = Quaternion.identity;
        transform.rotation = Quaternion.identity;
        transform.localScale = Globals.Vector3WithX(transform.localScale, Mathf.Abs(transform.localScale.x));
    }
}
