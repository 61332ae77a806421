/*
 * Shakes the camera by writing cameraOffsetThrilling on the sub-scene's CameraMovement every frame
 * from a coroutine, while an earthquake sound plays. StartThrill stops any running shake first, so
 * a single coroutine owns the offset. StopThrill and the end of a timed shake both zero the offset
 * and stop the sound.
 */
using UnityEngine;
using System.Collections;

public class CameraThrilling : MonoBehaviour
{
    public enum ThrillType
    {
        ChaoticSine,
    }

    float amplitude = 0.0f;

    SubGameScene scene;
    
    bool thrill = false;

    Coroutine coroutine;


    void Awake()
    {
        scene = GetComponent<SubGameScene>();
    }


    public void StopThrill() 
    {
        // StopCoroutine skips the coroutine's own cleanup, so the offset and the sound are reset
        // here as well.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        scene.cameraMovement.cameraOffsetThrilling = Vector2.zero; 
        

        Globals.soundSystem.StopManual("Eartquake", null);
       
    }
    
    public void StartThrill(ThrillType t, float amplitude, float time)
    {
        StopThrill();
        // The ThrillType argument is not consulted; every shake takes the chaotic sine path.
        coroutine = StartCoroutine(ChaoticSineSequenceCoroutine(amplitude, time));
    }
    
    IEnumerator ChaoticSineSequenceCoroutine(float amplitude, float time)
    {
        float randShift = UnityEngine.Random.Range(0.0f, 2.0f * Mathf.PI);


        // Progress rises by 1/time per second, so scaling the angle spans by time gives fixed
        // rates of 40 rad/s on x and 60 rad/s on y. For example, time 2 sweeps 80 and 120 radians.
        // The different x and y rates plus the random phase trace a wandering path bounded by
        // amplitude.
        float randAngleDist1 = 40.0f*time;
        float randAngleDist2 = 60.0f*time;
      

        Globals.soundSystem.PlayManual("Eartquake", null);

        float progress = 0.0f;

        if (time > 0)
        {
            do
            {
                progress += Time.deltaTime / time;

                scene.cameraMovement.cameraOffsetThrilling.x = amplitude * Mathf.Cos(randShift + progress * randAngleDist1);
                scene.cameraMovement.cameraOffsetThrilling.y = amplitude * Mathf.Sin(randShift + progress * randAngleDist2);

                yield return null;


            } while (progress < 1.0f);
        }
        else // se o time for 0 o cameraTrhilling eh executado até o stop ser chamado
        {
            while (true)
            {
                // Progress wraps to 0 after about 0.1 s, and the sound is restarted whenever it
                // has stopped playing.
                progress += Time.deltaTime / 0.1f;

                scene.cameraMovement.cameraOffsetThrilling.x = amplitude * Mathf.Cos(randShift + progress * randAngleDist1);
                scene.cameraMovement.cameraOffsetThrilling.y = amplitude * Mathf.Sin(randShift + progress * randAngleDist2);

                if (progress >= 1.0f)
                {
                    progress = 0.0f;
                }

                if (!Globals.soundSystem.IsPlayingManual("Eartquake"))
                {
                    Globals.soundSystem.PlayManual("Eartquake", null);

                }

                yield return null;
            }
        }

    

        Globals.soundSystem.StopManual("Eartquake", null);

        scene.cameraMovement.cameraOffsetThrilling = Vector2.zero;

        yield return null;
    }
    


    public void UpdateCameraThrilling()
    {

    }
}
