/*
 * Component with empty Start and Update; it does nothing at runtime.
 */
using UnityEngine;

public class test6 : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
