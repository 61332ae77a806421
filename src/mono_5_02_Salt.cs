using UnityEngine;

// MonoBehaviour for item in 5_02 global system
public class mono_5_02_Salt : MonoBehaviour
{
    public static GameObject registeredGameObject;

    private void Start()
    {
        // Keeps the last started instance in the static field; a later instance overwrites it.
        registeredGameObject = gameObject;
    }

    private void Update()
    {
    }
}
