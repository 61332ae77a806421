/*
 * While Globals.bulbBoy rolls as this object with its active animation visible, compares vertical
 * velocity between physics steps to play a hit sound on its head helper and to stop its current
 * move sound.
 */
using UnityEngine;

public class mono_HeadHitGroundObserver : MonoBehaviour
{
    public string manualSoundName = string.Empty;

    void Start()
    {

    }

    public void PlayHitManual(float volume)
    {
        Globals.soundSystem.PlayManual(manualSoundName, Globals.bulbBoy.GetHeadHelper(), volume, false);
    }

    Vector2 velocityOld = Vector2.zero;
    void FixedUpdate()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        if (rb && Globals.bulbBoy.moveTypeEnum == ABulbBoy.MoveTypeEnum.Roll &&
            Globals.bulbBoy.gameObject == gameObject &&
            Globals.bulbBoy.moveSystem.GetActiveAnimation().meshRenderer.enabled == true &&
            manualSoundName != string.Empty)
        {
            Vector2 velocityNew = rb.velocity;

            float moveForce = Mathf.Abs(velocityOld.y - velocityNew.y);

            if (moveForce > 1)
            {
                // Volume grows with the change beyond 1: vertical speed going from -4 to 0 gives a
                // change of 4 and volume 1.5.
                float sacle = (moveForce - 1) / 2;
                PlayHitManual(sacle);
            }

            if (Mathf.Abs(velocityNew.y) > 1.2f)
            {
                Globals.soundSystem.StopManual(Globals.bulbBoy.moveSystem.actMoveManualSound, null);
            }

            // velocityOld updates only while all the conditions hold, so after a pause the first
            // step compares against the last stored value.
            velocityOld = velocityNew;
        }
    }
}
