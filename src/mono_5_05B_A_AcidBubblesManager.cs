/*
 * Pools acid bubbles and spawns them in bursts over pond and lake anchor points while the acid
 * lake is full. Awake creates every bubble up front. Start then locates the lake item in the
 * Subroom_A_Inside scene and collects its numbered helpers. Update runs two independent countdown
 * timers, one for the pond and one for the lake. Each time a timer expires it restarts and
 * launches a few idle bubbles at random helpers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class mono_5_05B_A_AcidBubblesManager : MonoBehaviour
{
    GameObject bubblePrefab;
    GameObject miniBubblePrefab;

    float pondTime;
    float lakeTime;

    item_5_05B_A_AcidLake acidLake;

    List<GameObject> pondHelpers = new List<GameObject>();
    List<GameObject> lakeHelpers = new List<GameObject>();
    List<mono_5_05B_A_AcidBubble> bubbles = new List<mono_5_05B_A_AcidBubble>();
    List<mono_5_05B_A_AcidMiniBubble> miniBubbles = new List<mono_5_05B_A_AcidMiniBubble>();

    void Awake()
    {
        bubblePrefab = Resources.Load<GameObject>("Prefabs/5_05B_PossessedGrandpa/AcidBubble");
        miniBubblePrefab = Resources.Load<GameObject>("Prefabs/5_05B_PossessedGrandpa/AcidMiniBubble");

        // Creates a fixed pool of 25 bubbles and 25 mini bubbles. No more are created later, so at
        // most 25 bubbles are visible at once.
        for(int i=0; i < 25; i++)
        {
            var newBubble = GameObject.Instantiate(bubblePrefab) as GameObject;
            newBubble.transform.parent = this.transform;
            bubbles.Add(newBubble.GetComponent<mono_5_05B_A_AcidBubble>());
        }

        for(int i=0; i < 25; i++)
        {
            var newMiniBubble = GameObject.Instantiate(miniBubblePrefab) as GameObject;
            newMiniBubble.transform.parent = this.transform;
            miniBubbles.Add(newMiniBubble.GetComponent<mono_5_05B_A_AcidMiniBubble>());
        }
    }

    void Start()
    {
        Transform h = null;

        acidLake = GameSceneManager.GetSceneWithName("Subroom_A_Inside").GetComponent<scene_5_05B_A_Inside>().items["AcidLake"].GetComponent<item_5_05B_A_AcidLake>();

        var go = acidLake.helpers["PondBubbleHelpers"];
        // Numbered helpers are collected from 1 upward and the search stops at the first missing
        // number. With PondBubbleHelper1, 2 and 4, only 1 and 2 are used. At least one helper of
        // each kind is needed, because Update indexes a random entry of each list.
        int c = 1;
        while(true)
        {
			h = go.transform.FindChild("PondBubbleHelper"+c.ToString());
            if(h == null)break;
            pondHelpers.Add(h.gameObject);
            c++;
        }

        go = acidLake.helpers["LakeBubbleHelpers"];
        c = 1;
        while(true)
        {
			h = go.transform.FindChild("LakeBubbleHelper"+c.ToString());
            if(h == null)break;
            lakeHelpers.Add(h.gameObject);
            c++;
        }


        pondTime = RandomTime();
        lakeTime = RandomTime();
    }

    float RandomTime()
    {
        return UnityEngine.Random.Range(0.6f, 1.5f);
    }

    /// <summary>
    /// Returns the first idle bubble in pool order, or null when all 25 are busy. The caller then
    /// skips that spawn rather than waiting for a free bubble.
    /// </summary>
    mono_5_05B_A_AcidBubble GetAcidBubble()
    {
        for(int i=0; i < bubbles.Count; i++)
        {
            if(!bubbles[i].IsInUse())
            {
                return bubbles[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Mini bubbles share the same first-idle search but are handed out to other callers. Update
    /// never spawns them.
    /// </summary>
    public mono_5_05B_A_AcidMiniBubble GetAcidMiniBubble()
    {
        for(int i=0; i < miniBubbles.Count; i++)
        {
            if(!miniBubbles[i].IsInUse())
            {
                return miniBubbles[i];
            }
        }
        return null;
    }

    void Update()
    {
        // Bubbles spawn only in the FullOfAcid state, and bubbles already running finish on their
        // own.
        if((item_5_05B_A_AcidLake.State)acidLake.GetState()==item_5_05B_A_AcidLake.State.FullOfAcid)
        {
            pondTime -= Time.deltaTime;
            if(pondTime < 0f)
            {
                // Resetting to a fresh random value discards any overshoot. Bursts are therefore
                // 0.6 to 1.5 seconds apart, counted from the frame the timer expires.
                pondTime = RandomTime();
                // The loop bound is redrawn on every pass, so iterations 0 and 1 always run and
                // iteration 2 runs only when the draw is 3. That gives 2 or 3 bubbles per burst.
                for(int i=0; i<UnityEngine.Random.Range(2, 4); i++)
                {
                    var b = GetAcidBubble();
                    if(b!=null)
                    {
                        // Offsets scatter bubbles up to 0.5 to either side of the helper and up to
                        // 0.2 above it. The bubble replaces the z value with its own layer.
                        b.StartBubble(pondHelpers[UnityEngine.Random.Range(0,pondHelpers.Count)], new Vector3(UnityEngine.Random.Range(-0.5f,0.5f), UnityEngine.Random.Range(0f, 0.2f), 0f));
                    }
                }
            }
            lakeTime -= Time.deltaTime;
            if(lakeTime < 0f)
            {
                lakeTime = RandomTime();
                for(int i=0; i<UnityEngine.Random.Range(2, 4); i++)
                {
                    var b = GetAcidBubble();
                    if(b!=null)
                    {
                        b.StartBubble(lakeHelpers[UnityEngine.Random.Range(0,lakeHelpers.Count)], new Vector3(UnityEngine.Random.Range(-0.5f,0.5f), UnityEngine.Random.Range(0f, 0.2f), 0f));
                    }
                }
            }
        }
	}
}
