using System.Xml.Serialization;
using UnityEngine;

// The Mothdog-FearObject script - shine for the Mothdog!
public class mono_5_02_MothdogFearObject : MonoBehaviour
{
    private bool trigger;
    private bool lightIsEnabled = true;

    // Enables the Mothdog-FearObject!
    public void Enable()
    {
        this.lightIsEnabled = true;
    }

    // Disables the Mothdog-FearObject!
    public void Disable()
    {
        lightIsEnabled = false;
    }

    // Returns if Mothdog-FearObject is enabled!
    public bool IsEnabled()
    {
        return lightIsEnabled;
    }

    // Checks if Mothdog-FearObject is triggered!
    public bool isTriggered()
    {
        // A disabled light never reports a trigger, even while the collider still overlaps.
        if (!lightIsEnabled)
        {
            return false;
        }
        return trigger;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only a collider named exactly "ColliderFear" switches the trigger; any other overlap is
        // ignored.
        if (col.name == "ColliderFear")
        {
            trigger = true;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.name == "ColliderFear")
        {
            trigger = false;
        }
    }
}
