/*
 * Shows speech, thought and dream bubbles above characters. Awake loads the bubble prefab and the
 * current level's bubble sprites into one dictionary per kind, keyed by sprite name. StartBubble
 * launches a coroutine that spawns a bubble copy, places it from a helper transform, plays its
 * show animation, fades in the hint sprite, idles, fades out, plays the hide animation and
 * destroys the copy. The ids dictionary maps each running bubble id to its parent; StopBubble sets
 * the value to null, which the coroutine checks to end its loops, and the entry is removed only
 * after the copy is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[DoNotSerializePublic]
public class BubbleManager : MonoBehaviour
{
    private GameObject bubblePrefab;
    public enum BubbleType { Dream, Speach, Thought}

    //Dictionary<bubbleId, BubbleObject>
    private Dictionary<string, GameObject> ids = new Dictionary<string, GameObject>();
    public Dictionary<string, Sprite> speachs = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> dreams = new Dictionary<string, Sprite>();
    /// <summary>
    /// Dream sprites from the _DreamsA folder, used instead of dreams while the active sub-scene is
    /// Subroom_A_Inside.
    /// </summary>
    public Dictionary<string, Sprite> dreams2 = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> thoughts = new Dictionary<string, Sprite>();

    void Awake()
    {
        bubblePrefab = Resources.Load<GameObject>("Prefabs/Common/Bubble");

        // Sprites are loaded per level name; Dictionary.Add throws if two sprites in one folder
        // share a name.
        Sprite[] list = Resources.LoadAll<Sprite>("Bubbles/" + Application.loadedLevelName+"/_Speech");

        foreach (Sprite s in list)
            speachs.Add(s.name, s);


        list = Resources.LoadAll<Sprite>("Bubbles/" + Application.loadedLevelName + "/_Dreams");

        foreach (Sprite s in list)
            dreams.Add(s.name, s);

        list = Resources.LoadAll<Sprite>("Bubbles/" + Application.loadedLevelName + "/_DreamsA");

        foreach (Sprite s in list)
            dreams2.Add(s.name, s);



        list = Resources.LoadAll<Sprite>("Bubbles/" + Application.loadedLevelName + "/_Thought");

        foreach (Sprite s in list)
            thoughts.Add(s.name, s);
    }

    /// <summary>
    /// Looks up the sprite whose name equals the bubble id; a missing id throws
    /// KeyNotFoundException from the dictionary indexer.
    /// </summary>
    Sprite GetSprite (BubbleType type, string id)
    {
        switch(type)
        {
            case BubbleType.Dream:
                if (GameSceneManager.actualSubScene.name == "Subroom_A_Inside")
                    return dreams2[id];
                else
                    return dreams[id];
            case BubbleType.Speach:
                return speachs[id];
            case BubbleType.Thought:
                return thoughts[id];
        }

        return null;
    }

    /// <summary>
    /// Uses BulbBoy's head helper for BulbBoy and the Helpers/CenterBubbleHelper child for any
    /// other parent.
    /// </summary>
    void CalculatePositionAndOrientation (GameObject parent, Transform bubbleTransform, GameObject hint)
    {

        Transform helperTransform = null;
        if (Globals.bulbBoy!=null && parent == Globals.bulbBoy.gameObject)
        {
            helperTransform = Globals.bulbBoy.GetHeadHelper().transform;
        }
        else
        {
            helperTransform = parent.transform.FindChild("Helpers").FindChild("CenterBubbleHelper");
        }
        if (helperTransform == null)
        {
            Debug.Log("StartBubble: There is no helper for the bubble! (from: "+parent.name+")");
        }

        Vector3 scale = bubbleTransform.localScale;

        scale.x = 1;
        scale.y = 1;

        // Half the visible width in world units, so leftPosition and rightPosition are the
        // helper's distances from the left and right screen edges. With orthographicSize 5 at
        // 1920x1080, cameraWidth is about 8.89.
        float cameraWidth = Camera.main.orthographicSize * ((float)Screen.width / Screen.height);
        float leftPosition = helperTransform.position.x - (Camera.main.transform.position.x - cameraWidth);
        float rightPosition = Camera.main.transform.position.x + cameraWidth - helperTransform.position.x;

        Vector3 position = helperTransform.position;

        if (Globals.bulbBoy != null && parent == Globals.bulbBoy.gameObject)
        {
            Vector3 HintScale = Globals.bulbBoy.gameObject.transform.localScale;

            // When the parent's x scale is not 1, its x and y scale are folded into the hint
            // scale.
            if (Globals.bulbBoy.transform.parent.localScale.x!=1f)
            {
                HintScale.x *= Globals.bulbBoy.transform.parent.localScale.x;
                HintScale.y *= Globals.bulbBoy.transform.parent.localScale.y;
            }

            float bubblePositionOffset = 1;


            // The bubble opens toward the side with more room: nearer the right edge it is
            // mirrored and shifted left, otherwise shifted right. The shift is the absolute x
            // scale, it also rises by the absolute y scale, and it is scaled by the absolute x
            // scale.
            if (rightPosition < leftPosition)
            {
                scale.x = -1;
                position.x -= Mathf.Abs(HintScale.x)*bubblePositionOffset;
            }
            else
            {
                position.x += Mathf.Abs(HintScale.x)*bubblePositionOffset;
            }

            position.y += Mathf.Abs(HintScale.y)*bubblePositionOffset;

            scale *= Mathf.Abs(HintScale.x);
        }
        else
        {
            // Other parents take the helper's own local scale, so a mirrored helper mirrors the
            // bubble.
            scale.x *= helperTransform.localScale.x;
            scale.y *= helperTransform.localScale.y;

        }

        if (scale.y < 0)
        {
            Vector3 vec= hint.transform.localScale;
            vec.y *= -1;
            hint.transform.localScale = vec;
        }

        // Bubble and hint end with the same scale, and z is zeroed before the bubble is moved.
        bubbleTransform.localScale = scale;
        hint.transform.localScale = scale;
        position.z = 0;

        bubbleTransform.position = position;
    }

    public void CommonActionHintFadeIn(GameObject hint, Sprite sprite, float time)
    {
        hint.GetComponent<SpriteRenderer>().sprite = sprite;
        FadeObject fh = hint.GetComponent<FadeObject>();
        fh.FadeInTime = time;
        fh.FadeIn(null);
    }

    public void CommonActionHintFadeOut(GameObject hint, float time)
    {
        FadeObject fh = hint.GetComponent<FadeObject>();
        fh.FadeOutTime = time;
        fh.FadeOut(null);
    }

    /// <summary>
    /// Default path: a looked-up sprite with the standard fade-in and fade-out of the hint's
    /// FadeObject.
    /// </summary>
    void BubbleSequenceCoroutine(string id, GameObject parent, BubbleType type, float time, Sprite sprite, Action<GameObject, GameObject> actionIdle = null)
    {
        this.StartCoroutine(BubbleSequenceCoroutine(id, parent, type, time, sprite, CommonActionHintFadeIn, CommonActionHintFadeOut, actionIdle));
    }

    /// <summary>
    /// Custom path: caller-supplied fade actions and no sprite, so the fade-in action receives
    /// null.
    /// </summary>
    void BubbleSequenceCoroutine(string id, GameObject parent, BubbleType type, float time, Action<GameObject, Sprite, float> actionHintFadeIn, Action<GameObject, float> actionHintFadeOut, Action<GameObject, GameObject> actionIdle = null)
    {
        this.StartCoroutine(BubbleSequenceCoroutine(id, parent, type, time, null, actionHintFadeIn, actionHintFadeOut, actionIdle));
    }

    IEnumerator BubbleSequenceCoroutine(string id, GameObject parent, BubbleType type, float time, Sprite sprite,
        Action<GameObject, Sprite, float> actionHintFadeIn, Action<GameObject, float> actionHintFadeOut, Action<GameObject, GameObject> actionIdle = null)
    {
        // A bubble already running under this id is asked to stop; after the hint's fade-out time,
        // the next loop waits each frame until that bubble removes its id.
        if (StopBubble(id))
        {
            yield return new WaitForSeconds(HintFadeOutTime());
        }

        //wait for last id to stop
        if (ids.ContainsKey(id))
        {
            while (ids.ContainsKey(id)) yield return null;
        }

        // Registered before the next yield, so IsBubbleInProgress reports true through the show,
        // idle and hide.
        ids.Add(id, parent);

        //create bubble copy
        GameObject go = Instantiate(bubblePrefab);
        // With followBoneScale set, the hint follows the bone's scale during the show and hide
        // animations.
        GameObject hint = go.transform.FindChild("Mesh").FindChild("hint").gameObject;
        hint.GetComponent<BoneFollower>().followBoneScale = true;

        // Mirrors the hint horizontally when its x-scale sign differs from the parent's.
        if(Mathf.Sign(hint.transform.localScale.x)!=Mathf.Sign(parent.transform.localScale.x))
        {
            hint.transform.localScale = Globals.FlipVectorX(hint.transform.localScale);
        }


        AnimationsFramework af = go.GetComponent<AnimationsFramework>();

        CalculatePositionAndOrientation(parent, go.transform, hint);
        go.transform.position = Globals.Vector3WithZ(go.transform.position, -8.81f);

        af.LookForSkeletonAnimation();

        // Clears BulbBoy's moving flag, so the idle loop ends early only on movement that starts
        // after the bubble appears.
        if(parent.GetComponent<BulbBoy>())
            Globals.bulbBoy.moveSystem.moving = false;

        // play the show animation and show the sprite at the progressive time of the anim
        if (type == BubbleType.Speach)
        {
            af.SetSkin("speech");
            af.SetStartPose();
            af.StartAnimation("speech_bubble_show", false, 0, true);
        }
        else
        {
            af.SetSkin("thought");
            af.SetStartPose();
            af.StartAnimation("bubble_show", false, 0, true);
        }

        // The hint fades in halfway through the show over the remaining half: a 0.8 s show starts
        // the fade at 0.4 s for 0.4 s. With a non-positive duration no fade-in happens, and the
        // loop also ends once the bubble is stopped.
        float timeShow = af.DurationToAnimationEnd(0);
        float startHintTime = timeShow * 0.5f;

        float t = 0f;

        if (actionHintFadeIn != null)
        {
            do
            {
                t += Time.deltaTime;

                if (startHintTime > 0 && t > startHintTime)
                {
                    startHintTime = -1;
                    actionHintFadeIn(hint, sprite, timeShow * 0.5f);
                }

                yield return null;

            } while (t < timeShow && ids[id] != null);
        }

        // Waits out what remains of the show animation before switching to the looping idle.
        yield return new WaitForSeconds(af.DurationToAnimationEnd(0));

        if (type == BubbleType.Speach)
        {
            af.StartAnimation("speech_bubble_idle", true, 0, true);
        }
        else
        {
            af.StartAnimation("bubble_idle", true, 0, true);
        }

        t = 0f;

        // The idle action runs only for bubbles with no time limit, time 0.
        if (actionIdle != null && time == 0f)
        {
            actionIdle(hint, parent);
        }

        // Idle ends when a BulbBoy parent starts moving, when time seconds pass for a non-zero
        // time, or when StopBubble nulls the entry; with time 0 only the other two end it.
        do
        {
            if(parent.GetComponent<BulbBoy>() && Globals.bulbBoy.moveSystem.moving)
            {
                break;
            }

            t += Time.deltaTime;
            yield return null;

            if (t >= time && time != 0f)
                break;

        } while (ids[id] != null);

        if (actionHintFadeOut != null)
        {
            // When a fade-out action is given, the hint fades over a fixed 0.2 s before the hide
            // animation.
            float fadeTime = 0.2f;
            actionHintFadeOut(hint, fadeTime);
            yield return new WaitForSeconds(fadeTime);
        }

        if (type == BubbleType.Speach)
        {
            af.StartAnimation("speech_bubble_hide", false, 0, true);
        }
        else
        {
            af.StartAnimation("bubble_hide", true, 0, true);
        }

        yield return new WaitForSeconds(af.DurationToAnimationEnd(0));

        // Destroyed before the id is removed, so a bubble waiting on the same id never overlaps
        // this copy.
        Destroy(go);

        ids.Remove(id);

        yield return null;
    }

    public void StartBubble(string id, GameObject parent, BubbleType type, float time,
        Action<GameObject, Sprite, float> actionHintFadeIn = null, Action<GameObject, float> actionHintFadeOut = null, Action<GameObject, GameObject> actionIdle = null,
        float xOffset = 0.0f, float yOffset = 0.0f)
    {
        if (actionHintFadeIn == null && actionHintFadeOut == null)
            BubbleSequenceCoroutine(id, parent, type, time, GetSprite(type, id), actionIdle);
        else
            BubbleSequenceCoroutine(id, parent, type, time, actionHintFadeIn, actionHintFadeOut, actionIdle);
    }

    public bool IsBubbleInProgress(string id)
    {
        return ids.ContainsKey(id);
    }

    /// <summary>
    /// Only requests a stop; the coroutine sees the null at its next check, and the id stays
    /// present until the hide finishes. Returns false when no bubble with this id is running.
    /// </summary>
    public bool StopBubble(string id)
    {
        //sets variable that reterns the state to default = null
        if (ids.ContainsKey(id))
        {
            ids[id] = null;
            return true;
        }
        return false;
    }


    /// <summary>
    /// Reads the fade-out time from the prefab's hint rather than from a spawned copy.
    /// </summary>
    public float HintFadeOutTime()
    {
        return bubblePrefab.transform.FindChild("Mesh").FindChild("hint").GetComponent<FadeObject>().FadeOutTime;
    }
}
