using UnityEngine;

/// <summary>
/// Update is empty, so these stripe fields have no effect here.
/// </summary>
public class FadeStripe : MonoBehaviour
{
    public static bool showStripesOnCutScene = false;
    float progress;
    Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);

    // Update is called once per frame
    void Update()
    {

    }
}
