using UnityEngine;

// MonoBehaviour for the mask over the floor hole the hero climbs out of in 1_05B
public class mono_1_05B_FloorMask : MonoBehaviour
{
    public static GameObject registeredGameObject;

    private void Start()
    {
        // Keeps the last started instance in the static field, so the main scene can show and
        // hide the mask around the intro.
        registeredGameObject = gameObject;
    }
}
