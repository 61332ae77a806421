using UnityEngine;

// MonoBehaviour for item in 5_02 global system
public class mono_5_02_SnotBone : MonoBehaviour
{
	// Public attributes
	public static GameObject registeredBone;

    private void Awake()
    {
        // Set in Awake so the static is filled before any Start reads it.
        registeredBone = gameObject;
    }
}
