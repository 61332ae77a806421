/*
 * Stretches a vomit stream from the player down to a hit point and changes the player's collider
 * friction and bounciness while it runs. Awake gives the named roll object's collider a new
 * PhysicsMaterial2D copied from its current one, and StartVomiting and StopVomiting then edit the
 * sharedMaterial reached through Globals.bulbBoy.
 */
using UnityEngine;

public class mono_5_05B_A_Vomits : MonoBehaviour
{
    AnimationsFramework animations;
    PhysicsMaterial2D bbPhysicsMaterial;
    float defaultFriction;
    bool postponeShowing = false;

    void Awake()
    {
        animations = this.GetComponent<AnimationsFramework>();

        GameObject bulbBoy = GameObject.Find("BulbBoyRollInside_A_5_05B");
        bbPhysicsMaterial = new PhysicsMaterial2D();
        bbPhysicsMaterial.friction = bulbBoy.GetComponent<CircleCollider2D>().sharedMaterial.friction;
        bbPhysicsMaterial.bounciness = bulbBoy.GetComponent<CircleCollider2D>().sharedMaterial.bounciness;

        bulbBoy.GetComponent<CircleCollider2D>().sharedMaterial = bbPhysicsMaterial;
    }

    void Start()
    {
        animations.meshRenderer.enabled = false;
    }

    public void StartVomiting()
    {
        // Showing waits for the first UpdateVomiting call with a usable hit point.
        postponeShowing = true;
        Globals.bulbBoy.GetComponent<CircleCollider2D>().sharedMaterial.friction = 0;
        Globals.bulbBoy.GetComponent<CircleCollider2D>().sharedMaterial.bounciness = 0.15f;
    }

    public void StopVomiting()
    {
        animations.meshRenderer.enabled = false;
        animations.StopAnimations();
        Globals.bulbBoy.GetComponent<CircleCollider2D>().sharedMaterial.friction = 3;
        Globals.bulbBoy.GetComponent<CircleCollider2D>().sharedMaterial.bounciness = 0;
    }

    public void UpdateVomiting(Vector3 hitPoint)
    {
        // A y of exactly 0 counts as no hit: nothing is shown or moved.
        if (hitPoint.y == 0)
            return;

        if(postponeShowing)
        {
            animations.meshRenderer.enabled = true;
            animations.StartAnimation("loop", true, 0, true);
            postponeShowing = false;
        }

        transform.position = Globals.Vector3WithZ(hitPoint, Globals.bulbBoy.transform.position.z + 0.1f);

        float firstScale = 2.9f;
        float diffY = Mathf.Abs(Globals.bulbBoy.transform.position.y - hitPoint.y);
        // Y scale is the vertical gap over 2.9, e.g. a 5.8 unit gap gives 2.
        float scaleY = diffY / firstScale;
        transform.localScale = Globals.Vector3WithY(transform.localScale, scaleY);

    }
}
