/*
 * Creates count water-light instances spaced evenly across xRange at this object's height. Every
 * half second it picks one at random and flashes it if its previous flash has ended. The lists
 * list and timeline share indices: timeline[i] counts down the remaining animation time of
 * list[i]. The instances are created once in Awake from count and xRange, while Update reuses both
 * values to pick and place a flash.
 */
using System.Collections.Generic;
using UnityEngine;

public class mono_3_03F_WaterLight : MonoBehaviour
{
    private float time;
    private List<GameObject> list = new List<GameObject>();
    private List<float> timeline  = new List<float>();

    public Vector2 xRange = new Vector2(-5.0f, 5.0f);
    public int count = 6;

    private void Awake()
    {
        Vector3 scale = new Vector3(0.94f, 0.94f, 1.0f);
        GameObject p = Resources.Load<GameObject>("Prefabs/3_03F_Fishing/spine_3_03F_water_light");
        float y = transform.position.y;
        float x = xRange.x;
        for (int i = 0; i < count; ++i)
        {
            GameObject newL = Object.Instantiate(p);
            newL.name                 = "Light" + i;
            newL.transform.parent     = transform;
            newL.transform.position   = new Vector3(x + Random.Range(-0.2f, 0.2f), y, transform.position.z);
            newL.transform.localScale = scale;
            newL.GetComponent<MeshRenderer>().enabled = false;
            list.Add(newL);
            timeline.Add(0.0f);
            // The step is the range width divided by count. With the defaults (-5, 5) and 6, the
            // lights sit near -5, -3.33, -1.67, 0, 1.67 and 3.33, each jittered by up to ±0.2.
            x += (xRange.y - xRange.x) / count;
        }
    }

    private void Start()
    {
    }

    void Update()
    {
        time += Time.deltaTime;

        for (int i = 0; i < timeline.Count; ++i)
        {
            // Every countdown keeps falling each frame, even after it goes below zero. A negative
            // value means the light is free to flash again.
            timeline[i] -= Time.deltaTime;
        }

        if (time > 0.5f)
        {
            // Subtracting 0.5 keeps the leftover time, so attempts stay on a 0.5 s rhythm. If the
            // chosen light is still busy, that tick does nothing.
            time -= 0.5f;

            // With int arguments, Random.Range excludes the upper bound, so index runs from 0 to
            // count−1.
            int index = Random.Range(0, count);
            if (timeline[index] < 0.0f)
            {
                Vector3 pos = transform.position;
                pos.x = xRange.x + index * ((xRange.y - xRange.x) / count) + Random.Range(-0.5f, 0.5f);
                list[index].GetComponent<MeshRenderer>().enabled = true;
                // The random suffix is 1 or 2, so the animation is flash1 or flash2.
                list[index].GetComponent<AnimationsFramework>().StartAnimation("flash" + Random.Range(1, 3));
                // The countdown is set to the length of the new flash, which blocks this light
                // until the flash is over.
                timeline[index] = list[index].GetComponent<AnimationsFramework>().DurationToAnimationEnd();
            }
        }
    }
}
