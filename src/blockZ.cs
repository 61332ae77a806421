/*
 * Pins the local z position to the z field every LateUpdate, clamped to no lower than -9: z = -12
 * gives -9.
 */
using UnityEngine;

public class blockZ : MonoBehaviour
{
    public float z = -3;
    void Start()
    {

    }

    void LateUpdate()
    {
        Vector3 p = transform.localPosition;
        p.z = z;
        if (p.z < -9)
        {
            p.z = -9;
        }
        transform.localPosition = p;
    }
}
