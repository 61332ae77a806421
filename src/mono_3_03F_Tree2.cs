using UnityEngine;

public class mono_3_03F_Tree2 : MonoBehaviour {
    /// <summary>
    /// Static handle to the last started Tree2 object, set in Start.
    /// </summary>
    public static GameObject registeredGameObjct;

	// Use this for initialization
	void Start () {
        registeredGameObjct = gameObject;
	}

	// Update is called once per frame
	void Update () {
	}
}
