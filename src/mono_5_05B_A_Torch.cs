/*
 * Controls a torch's clip and the LightManager on its Light child: StartTorch and StopTorch fade
 * it on or off, a looping coroutine randomly dims and restores it, and a static flag shared by
 * every torch makes lit torches scale their light up. OnDeserialized rebuilds the on or off look
 * from the saved torchEnabled flag.
 */
using UnityEngine;
using System.Collections;

[DoNotSerializePublic]
public class mono_5_05B_A_Torch : MonoBehaviour
{
    //don't turn down the light near the end of the game (within the inside bulbBoy)
    static bool prepareToExitFromInside = false;
    /// <summary>
    /// Latch so Update starts the scale-up once per raise of the static flag.
    /// </summary>
    bool preparedtToExit = false;

    AnimationsFramework animations;
    public LightManager lightManager;

    /// <summary>
    /// PrepareToExitFromInside stores its argument times 1.1 here, e.g. the default 1.5 gives 1.65.
    /// </summary>
    static float torchLightScaleUpTo = 1.5f;

    [SerializeThis]
    public bool torchEnabled;
    /// <summary>
    /// Static, so each torch's Awake overwrites it; flicker swings between half of it and it.
    /// </summary>
    static float torchLightOrginalScale;

    public bool holeItem;

    public bool interrupt = true;

    void Awake()
    {
        animations = this.GetComponent<AnimationsFramework>();
        lightManager = this.transform.FindChild("Light").GetComponent<LightManager>();
        torchLightOrginalScale = Mathf.Abs(lightManager.transform.localScale.x);
    }

    void Start()
    {
        animations.LookForSkeletonAnimation();

        if (!holeItem)
            StartCoroutine(TurnOffAfter(0));

        lightManager.StartShock(2,2.5f);

        //this torch will be flashing
        StartCoroutine(FlashingSeuenceCoroutine());
    }

    public static void ResetPrepareToExitFromInside()
    {
        prepareToExitFromInside = false;
    }

    public static void PrepareToExitFromInside(float lightScaleTo = 1.5f)
    {
        torchLightScaleUpTo = lightScaleTo * 1.1f;
        prepareToExitFromInside = true;
    }

    public void StartTorch(float time)
    {
        torchEnabled = true;

        animations.meshRenderer.enabled = true;
        animations.StartAnimation("on", true, 0, true);
        Transform light = gameObject.transform.FindChild("Light");
        if (light != null)
            light.gameObject.SetActive(true);

        lightManager.StartScale(1f);
        lightManager.StartFadeIn(time);
    }

    /// <summary>
    /// Same visuals as StartTorch but leaves torchEnabled alone, since deserialization already
    /// restored it.
    /// </summary>
    public void RestoreStartTorch(float time)
    {
        animations.meshRenderer.enabled = true;
        animations.StartAnimation("on", true, 0, true);
        Transform light = gameObject.transform.FindChild("Light");
        if (light != null)
            light.gameObject.SetActive(true);

        lightManager.StartScale(1f);
        lightManager.StartFadeIn(time);
    }

    public void StopTorch(float time)
    {
        torchEnabled = false;

        StartCoroutine(TurnOffAfter(time));
    }

    /// <summary>
    /// Fades the light and shows the off clip at once, then after time seconds hides the mesh and
    /// deactivates the Light child.
    /// </summary>
    IEnumerator TurnOffAfter(float time)
    {
        lightManager.StartFadeOut(time);
        animations.StartAnimation("off", true, 0, true);

        yield return new WaitForSeconds(time);

        animations.meshRenderer.enabled = false;
        Transform light = gameObject.transform.FindChild("Light");
        if (light != null)
            light.gameObject.SetActive(false);
    }

    IEnumerator FlashingSeuenceCoroutine()
    {
        while(true)
        {
            yield return new WaitForSeconds(Random.Range(5f, 20f));

            // Dims to half scale over 0.2 s; skipped when the component is disabled, interrupt is
            // false or the exit scale-up is pending.
            if (enabled && interrupt && !prepareToExitFromInside)
            {
                lightManager.StartScale(torchLightOrginalScale*0.5f, 0.2f);
                animations.StartAnimation("off", true, 0, true);
            }

            // The dim lasts 0.3 to 1.6 s before the equally gated restore.
            yield return new WaitForSeconds(Random.Range(0.3f,1.6f));

            if (enabled && interrupt && !prepareToExitFromInside)
            {
                lightManager.StartScale(torchLightOrginalScale, 0.2f);
                animations.StartAnimation("on", true, 0, true);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Shows the torch fully at once, then after 2 s grows the light to torchLightScaleUpTo over 3
    /// s.
    /// </summary>
    IEnumerator StartScaleUpSequenceCoroutine()
    {
        animations.meshRenderer.enabled = true;
        lightManager.StartFadeIn(0);
        animations.StartAnimation("on", true, 0, true);

        yield return new WaitForSeconds(2);

        lightManager.StartScale(torchLightScaleUpTo, 3);
    }

    void Update()
    {
        if(torchEnabled)
        {
            //turn the light up
            if (prepareToExitFromInside && !preparedtToExit)
            {
                preparedtToExit = true;
                StartCoroutine(StartScaleUpSequenceCoroutine());
            }

            if (!prepareToExitFromInside && preparedtToExit)
            {
                // Re-arms the latch after ResetPrepareToExitFromInside so the next raise scales
                // this torch again.
                preparedtToExit = false;
            }
        }
    }

    void OnDeserialized()
    {
        if (torchEnabled)
            RestoreStartTorch(0);
        else
            StopTorch(0);
    }
}
