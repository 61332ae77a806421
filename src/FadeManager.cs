/*
 * Drives one full-screen overlay sprite, parented to the main camera, through static state. FadeIn
 * and FadeOut set a direction (1 reveals, -1 covers), a duration and an optional target and
 * message. Update then moves fadeProgress toward the end and sets the alpha to easeInQuad of 1
 * minus progress. On arrival it stops and, when a target and message were given, sends the message
 * with nextScene. Timings and colour come from the scene passed in, when one is.
 */
using UnityEngine;

[DoNotSerializePublic()]
public class FadeManager : MonoBehaviour
{
    static GameObject fadeInstance;
    public static SpriteRenderer fadeSpriteRenderer;

    static float fadeProgress;
    /// <summary>
    /// 1 while fading in, -1 while fading out, 0 when idle; other classes read it to detect a
    /// fade-out.
    /// </summary>
    public static int direction;
    static float time;
    static string message;
    static GameObject messageTarget;
    static SubGameScene nextScene;

    public static float fadeInTime = 1.0f;
    public static float fadeOutTime = 1.0f;

    public static Color color = new Color(1, 1, 1, 1);
    public static Color dstCcolor = new Color(1, 1, 1, 1);

    public static bool blockFadeManager = false;
    
    // Use this for initialization
    void Awake()
    {
        time = 0.0f;
        fadeProgress = 0.0f;
        direction = 1;

        GameObject fadePrefab = (GameObject)Resources.Load("Prefabs/FadePrefab");
        fadeInstance = (GameObject)GameObject.Instantiate(fadePrefab, fadePrefab.transform.position, fadePrefab.transform.rotation);
        fadeInstance.transform.parent = InitManagers.cameraMain.transform;

        fadeSpriteRenderer = fadeInstance.GetComponent<SpriteRenderer>();

    }

    public static void ResetManager()
    {
        direction = 0;
        if (messageTarget)
        {
            // Ends the fade and delivers the pending message at once, without waiting for Update;
            // the target is not cleared.
            messageTarget.SendMessage(message, nextScene);
        }
    }

    void Start()
    {
        // The overlay starts fully covering the screen until a FadeIn reveals it.
        ColorOn(1);
    }

    public static void SetFadeColor(Color c)
    {
        dstCcolor = c;
    }

    public static void SetFadeInTime(float t)
    {
        fadeInTime = t;
    }

    public static void SetFadeOutTime(float t)
    {
        fadeOutTime = t;
    }

    public static float GetProgress()
    {
        if (direction == 1)
        {
            return fadeProgress;
        }
        else if (direction == -1)
        {
            return 1 - fadeProgress;
        }
        else
        {
            return 0.0f;
        }
    }

    public static void SetProgress(float p)
    {
        fadeProgress = p;
    }

    static void ColorOn(float a)
    {
        // easeInQuad gives a squared, so the alpha lags a linear ramp: an a of 0.5 gives alpha
        // 0.25.
        color.a = iTween.easeInQuad(0.0f, 1.0f, a);

        fadeSpriteRenderer.color = color;
    }

    public static bool FadeInProgress()
    {
        // True only when the overlay is fully opaque, not while it is partly faded.
        if (color.a < 1.0f)
        {
            return false;
        }

        return true;
    }

    public static void FadeIn(GameObject target = null, string msg = "", SubGameScene _currentScene = null)
    {
        if (_currentScene != null)
        {
            // A first visit uses firstTimeFadeInTime unless a saved game is loading.
            if (_currentScene.firstTime && !_currentScene.isLoadingGame)
            {
                fadeInTime = _currentScene.firstTimeFadeInTime;
            }
            else
            {
                fadeInTime = _currentScene.fadeInTime;
            }
           

            fadeOutTime = _currentScene.fadeOutTime;
            dstCcolor = _currentScene.fadeDestinationColor2;
        }

        color = dstCcolor;
        
        fadeProgress = 0.0f;
        time = fadeInTime;
        direction = 1;
        messageTarget = target;
        message = msg;

        // traz o fade pra tela
        Vector3 fadePos = Camera.main.transform.position;
        fadePos.z += 1.0f;

        // Re-placed each time at the camera's x and y, one unit further on z, so it covers
        // wherever the camera is now.
        fadeInstance.transform.position = fadePos;
    }

    public static void FadeOut(GameObject target = null, string msg = "", SubGameScene _nextScene = null, SubGameScene _currentScene = null)
    {
        if (_currentScene != null)
        {
            fadeInTime = _currentScene.fadeInTime;
            fadeOutTime = _currentScene.fadeOutTime;
            dstCcolor = _currentScene.fadeDestinationColor2;
        }

        // A fade-out begun from a partly revealed screen starts from the current alpha and
        // shortens its duration to match. Alpha 0.25 gives progress 0.75 and time 0.75 times
        // fadeOutTime. With fadeOutTime 1, progress falls at 1/0.75 per second and reaches 0 after
        // 0.5625 s.
        fadeProgress = 1.0f - color.a;
        color = dstCcolor;
        time = fadeOutTime*fadeProgress;
        direction = -1;
        messageTarget = target;
        message = msg;
        nextScene = _nextScene;

        // traz o fade pra tela
        Vector3 fadePos = Camera.main.transform.position;
        fadePos.z += 1.0f;

        fadeInstance.transform.position = fadePos;
    }

    public static void SetTotalFadeOutImmediately(Color c)
    {
        color = c;

        ColorOn(1);

        direction = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (direction != 0)
        {
            if (blockFadeManager)
            {
                // While blocked, the overlay is held at full alpha and progress does not advance.
                ColorOn(1);
                return;
            }

            float dt = Time.deltaTime;
            if (Time.timeScale == 0.0f)
            {
                // Uses the menu's own delta time when the game is paused, so fades still run with
                // time scale 0.
                dt = GameSceneManager.menuScene.deltaTime;
            }

            fadeProgress += direction * dt / time;
            fadeProgress = Mathf.Clamp01(fadeProgress);


            ColorOn(1.0f - fadeProgress);


            if ((fadeProgress <= 0.0f && direction == -1) || (fadeProgress >= 1.0f && direction == 1))
            {
                direction = 0;
                GameObject target = messageTarget;
                // Cleared before sending, so a handler can start a new fade with its own target
                // without that target being wiped afterwards.
                messageTarget = null;

                if (target && message != string.Empty)
                {
                    target.SendMessage(message, nextScene);

                }
            }

        }
    }
}
