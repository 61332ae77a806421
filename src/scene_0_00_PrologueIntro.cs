/*
 * Component with empty Start and Update; it has no behaviour of its own.
 */
using UnityEngine;

public class scene_0_00_PrologueIntro : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
