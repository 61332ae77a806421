/*
 * Loads the scene 0_01_DayRoom1 as soon as the object starts; Update does nothing.
 */
using UnityEngine;

public class starter : MonoBehaviour
{
    void Start()
    {
        Application.LoadLevel("0_01_DayRoom1");
    }

    void Update()
    {

    }
}
