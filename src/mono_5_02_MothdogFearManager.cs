/*
 * Watches four light trigger zones for the mothdog and, on the frame it leaves all of them, runs a
 * scripted fear sequence that moves it back toward the light it last left. Start builds one
 * LightObject per zone and subscribes OnStartMove to the mothdog's start-move event. Update tracks
 * in-light state from frame to frame and records where the mothdog was while lit. The coroutine
 * and OnStartMove share the fearInProgress flag, so the event reports true for as long as the
 * mothdog is lit or a sequence is running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

// Manages all FearObjects in scene and controls Mothdog in and out fear-light sequence
public class mono_5_02_MothdogFearManager : MonoBehaviour
{
    private bool inLight;
    private bool inLightOld;
    private npc_5_02_SnottyBunny snottyBunny;
    private bool fearInProgress;
    /// <summary>
    /// Keeps the last lit zone's index after the mothdog leaves, so the exit check still knows
    /// which light to return to.
    /// </summary>
    private int inLightIndex = -1;
    private List<LightObject> lightObjects = new List<LightObject>();
    /// <summary>
    /// When false, Update does nothing.
    /// </summary>
    public bool enabled = true;

    private void Awake()
    {
        this.inLight = false;
    }

    private void Start()
    {
        this.lightObjects.Add(new LightObject(GameSceneManager.mainScene.items["Window"].transform.FindChild("ColliderMothdogFear").GetComponent<mono_5_02_MothdogFearObject>()));
        this.lightObjects.Add(new LightObject(GameSceneManager.mainScene.items["Lamp"].transform.FindChild("ColliderMothdogFear").GetComponent<mono_5_02_MothdogFearObject>()));
        this.lightObjects.Add(new LightObject(GameSceneManager.mainScene.items["SnotMoundRight"].transform.FindChild("ColliderMothdogFear").GetComponent<mono_5_02_MothdogFearObject>()));
        this.lightObjects.Add(new LightObject(GameSceneManager.mainScene.items["WindowCenter"].transform.FindChild("ColliderMothdogFear").GetComponent<mono_5_02_MothdogFearObject>()));
        Globals.mothdog.onStartMove += new BulbBoy.DelegateOnStartMove(this.OnStartMove);
        this.snottyBunny = GameSceneManager.mainScene.npcs["SnottyBunny"].GetComponent<npc_5_02_SnottyBunny>();
        // Presets the Window's return point so a sequence has a target before the mothdog has been
        // lit there.
        this.lightObjects[0].lastPositionInLight = new Vector3(13.6f, -3.3f, -3f);
    }

    public bool OnStartMove()
    {
        if ((this.inLight || this.fearInProgress) == true)
        {
            return true;
        }
        return false;
    }

    private IEnumerator FearSequenceCoroutine(LightObject lo)
    {
        this.fearInProgress = true;
        Globals.mothdog.StopMove(true);
        Globals.mothdog.animations.StartAnimation("fear_loop", true, 0, true);
        Vector3 target = Vector3.zero;
        // Near the last lit point (under 1 unit in XY), it faces the escape helper and glides 2
        // units toward it. Otherwise it walks back past that point.
        if (Globals.Vector3DistanceXY(Globals.mothdog.transform.position, lo.lastPositionInLight) < 1f)
        {
            if (lo.escapeToLightHelper.transform.position.x < Globals.mothdog.transform.position.x)
            {
                Globals.mothdog.moveSystem.direction = 1;
            }
            else
            {
                Globals.mothdog.moveSystem.direction = -1;
            }
            yield return new WaitForSeconds(1f);
            MoveTo moveTo = Globals.mothdog.GetComponent<MoveTo>();
            moveTo.easeType = iTween.EaseType.linear;
            // Equals position + 2·(helper − position).normalized. Example: mothdog (0,0), helper
            // (3,4) gives target (1.2,1.6).
            target = Globals.mothdog.transform.position - 2f * (Globals.mothdog.transform.position - lo.escapeToLightHelper.transform.position).normalized;
            target.z = Globals.mothdog.transform.position.z;
            moveTo.StartMove(target, 0.5f, false, 1f, 1f);
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(1f);
            Vector3 start = Globals.mothdog.transform.position;
            Vector3 dir = lo.lastPositionInLight - Globals.mothdog.transform.position;
            // Overshoots the last lit point by 1.5 units. Example: mothdog (0,0), last lit (4,0)
            // gives target (5.5,0).
            target = Globals.mothdog.transform.position + dir + 1.5f * dir.normalized;
            target.z = Globals.mothdog.transform.position.z;
            Globals.mothdog.StartMoveSystem(target, true, true, null);
            // With the do-while, at least two frames pass before moving is first read, so the loop
            // does not see the state from before the move started.
            yield return null;
            do
            {
                yield return null;
            }
            while (Globals.mothdog.moveSystem.moving);
            if (target.x < Globals.mothdog.transform.position.x)
            {
                Globals.mothdog.moveSystem.direction = 1;
            }
            else
            {
                Globals.mothdog.moveSystem.direction = -1;
            }
        }
        Globals.mothdog.animations.SetStartPose();
        Globals.mothdog.animations.StartAnimation("fly_happy", true, 0, true);
        yield return new WaitForSeconds(0.5f);
        this.fearInProgress = false;
    }

    private void Update()
    {
        // inLightOld is not updated during these frames, so the exit check later compares against
        // the state from before the pause.
        if (this.snottyBunny.loveInProgress || !this.enabled)
        {
            return;
        }
        this.inLight = false;
        // Takes the first triggered zone in list order.
        for (int index = 0; index < this.lightObjects.Count; ++index)
        {
            if (this.lightObjects[index].fearObject.isTriggered())
            {
                this.inLight = true;
                this.inLightIndex = index;
                break;
            }
        }
        // Falling edge: lit last frame, unlit now, and no sequence already running.
        if (!this.inLight && this.inLightOld && !this.fearInProgress)
        {
            int index = this.inLightIndex;
            // A sequence started after leaving the third zone (SnotMoundRight) uses the second
            // entry's helper and return point.
            if (this.inLightIndex == 2)
            {
                index = 1;
            }
            Globals.StartCoroutineWithCursorManagement(this, this.FearSequenceCoroutine(this.lightObjects[index]));
        }
        this.inLightOld = this.inLight;
        if (!this.inLight || this.fearInProgress)
        {
            return;
        }
        // Every triggered zone, not only the first, records the current position as its return
        // point.
        foreach (LightObject lightObject in this.lightObjects)
        {
            if (lightObject.fearObject.isTriggered())
            {
                lightObject.lastPositionInLight = Globals.mothdog.transform.position;
            }
        }
    }

    /// <summary>
    /// Holds one zone's fear trigger, its EscapeToLightHelper child, and the last mothdog position
    /// seen inside it, which starts at zero.
    /// </summary>
    private class LightObject
    {
        public string name;
        public Vector3 lastPositionInLight = Vector3.zero;
        public mono_5_02_MothdogFearObject fearObject;
        public GameObject escapeToLightHelper;

        public LightObject(mono_5_02_MothdogFearObject fearobj)
        {
            this.fearObject = fearobj;
            this.escapeToLightHelper = fearobj.transform.FindChild("EscapeToLightHelper").gameObject;
            this.name = fearobj.transform.parent.name;
        }
    }
}
