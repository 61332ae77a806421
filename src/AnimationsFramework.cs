/*
 * Drives a Spine skeleton for one game object. It finds the SkeletonAnimation on itself or under
 * its meshes, and starts, stops and resets animations by name on numbered tracks. Most of these
 * calls are also forwarded to a registered follower's framework. Looping animations started here
 * are recorded in a list exposed as a serialized property, and assigning that property resets the
 * skeleton and replays every entry. Spine track start and loop callbacks feed the sound system,
 * and Spine named events are sent to callbacks registered by event name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Spine;

[DoNotSerializePublic]
public class AnimationsFramework : MonoBehaviour
{
	public const int TrackIndexLower = 0;
	public const int TrackIndexSound = 1;
	public const int TrackIndexSkin = 2;
	public const int TrackIndexBulbBoy = 3;
	public enum AnimationLayer { Base }
	/// <summary>
	/// Set by RegisterFollower; when present and enabled, start, stop, reset, start-pose and
	/// time-scale calls are forwarded to its animationsFollowing framework.
	/// </summary>
	private        AnimationFollower registeredFollower; 
    /// <summary>
    /// Name passed to the latest StartAnimation call that found a skeleton state, looping or not.
    /// </summary>
    public string lastStartedAnimationName;

	[HideInInspector]
	public SkeletonAnimation skeletonAnimation = null;
    [DoNotSerialize][HideInInspector]
    public Spine.Animation spineAnimation = null;
    [HideInInspector]
    public bool actAnimationLoop = false;
    [HideInInspector]
    public MeshRenderer meshRenderer = null;
    /// <summary>
    /// Set by every StartAnimation call, so Start skips the skeleton's configured default animation
    /// once something has already been started.
    /// </summary>
    bool animationPlayed = false;
    public delegate void DelegateOnEvent();
    /// <summary>
    /// Event name to combined callback; AddEventCallback chains delegates under one key and
    /// CommonOnEvent invokes them.
    /// </summary>
    Dictionary<string, DelegateOnEvent> events = new Dictionary<string, DelegateOnEvent>() ;
    /// <summary>
    /// Per-animation sound entries from the sound system, keyed by animation name; stopped per
    /// track in StartAnimation and all at once in StopAnimations.
    /// </summary>
    Dictionary<string, SS_Animation> ssAnimations = new Dictionary<string, SS_Animation>();
    /// <summary>
    /// Looping animations started through StartAnimation, as track, name and time scale, added only
    /// when Contains finds no equal entry.
    /// </summary>
    List<AnimationState> _animations = new List<AnimationState>();

    [SerializeThis]
    public List<AnimationState> animationsStates
    {
        get
        {
            Radical.Log("GETT!");
            return _animations;
        }
        // Assigning resets the skeleton to its setup pose and clears every track first, then
        // restarts each saved entry as a looping animation on its own track, also in any follower.
        set
        {
            Radical.Log("SETT!");
            SetStartPose();
            _animations = value;
            foreach (AnimationState animState in _animations)
            {
                StartAnimation(animState.name, true, animState.track, true);
                Radical.Log("StartAnimation {0},{1}", animState.name, animState.track);
            }
        }
    }

    void Awake()
	{
	}


	void Start()
	{
        // The skeleton must be found before the event hook, since RegisterEventDelegateMethod does
        // nothing while the state is null.
        LookForSkeletonAnimation();
        RegisterEventDelegateMethod();
        // Plays the SkeletonAnimation's configured animation on track 0 only if no StartAnimation
        // call came earlier, for example from the animationsStates setter.
        if (!animationPlayed && skeletonAnimation != null && skeletonAnimation.AnimationName!=null && skeletonAnimation.AnimationName != string.Empty)
        {
            StartAnimation(skeletonAnimation.AnimationName, skeletonAnimation.loop, 0, true);
        }
    }

    public void RegisterEventDelegateMethod()
    {
        if(skeletonAnimation != null && skeletonAnimation.state !=null)
        {
            // Every Spine named event from this skeleton is routed through CommonOnEvent.
            skeletonAnimation.state.Event += CommonOnEvent;
        }
    }

    public void RefreshAnimationClips()
    {
        ssAnimations = Globals.soundSystem.GetAnimationsDictionary (this);
    }

	/// <summary>
	/// A track of -1 clears every Spine track; any other value clears only that track. The saved
	/// looping list is emptied and all sound entries are stopped in either case.
	/// </summary>
	public void StopAnimations(int track = -1)
	{
        animationsStates.Clear();
        if (registeredFollower && registeredFollower.enabled)
        {
            registeredFollower.animationsFollowing.StopAnimations(track);
        }

        if (skeletonAnimation)
		{
            if (track == -1)
            {
                skeletonAnimation.state.ClearTracks();
            }
            else
            {
                skeletonAnimation.state.ClearTrack(track);
            }

            foreach(SS_Animation ssAnim in ssAnimations.Values)
            {
                ssAnim.Stop(this);
            }
        }
        else
		{
			Debug.Log("AnimationsFramework Error: skeletonAnimation = null; (anim:" + this.name +", "+gameObject.name +")");
		}
    }

    public void ResetAnimations()
    {
        if (registeredFollower && registeredFollower.enabled)
        {
            registeredFollower.animationsFollowing.ResetAnimations();
        }

        
        // A SkeletonAnimation whose skeleton is not built yet only logs the object name, and no
        // pose is applied.
        if (skeletonAnimation && skeletonAnimation.skeleton == null)
        {
            Debug.Log(gameObject.name);
        }

        else if (skeletonAnimation)
        {
            skeletonAnimation.skeleton.SetToSetupPose();
        }
        else
        {
            Debug.Log("AnimationsFramework Error: skeletonAnimation = null; (anim:" + this.name + ")");
        }
    }

    /// <summary>
    /// Plays sound for an animation that just started or looped. Skipped while the fade manager
    /// blocks, when no animation was started, when the mesh is hidden, and for walk, swim and
    /// no_head_run on an object carrying BulbBoy.
    /// </summary>
    void soundOnStart(string name,int trackIndex, bool fromLoop)
    {
        if (FadeManager.blockFadeManager)
            return;

        if(this.spineAnimation==null || !meshRenderer.enabled)
            return;

        if(this.gameObject.GetComponent<BulbBoy>() != null && name== "walk")
            return;
        if (this.gameObject.GetComponent<BulbBoy>() != null && name == "swim")
            return;
        if (this.gameObject.GetComponent<BulbBoy>() != null && name == "no_head_run")
            return;
        if (skeletonAnimation.gameObject.activeInHierarchy)
        {

            // The general start event always reaches the sound system here; the per-animation
            // sound plays only when one is registered under this name and the time scale is below
            // 10.
            Globals.soundSystem.AnimationStartEvent (this, this.spineAnimation, this.skeletonAnimation.state, this.actAnimationLoop);
            if (ssAnimations.ContainsKey (name) && GetTimeScale() < 10f)
                ssAnimations [name].Play (this, fromLoop, trackIndex);
        }
    }

    /// <summary>
    /// Spine start callback; the loop matches only when trackIndex is inside the track list, so an
    /// out-of-range index plays nothing.
    /// </summary>
    void soundOnStartDelegateRegular(Spine.AnimationState state, int trackIndex)
    {
        for (int i = 0; i < state.tracks.Count; ++i)
        {
            if (i == trackIndex) {
                soundOnStart (state.tracks [i].animation.name, trackIndex, false);
                return;
            }
        }
    }

    /// <summary>
    /// Same lookup as the regular handler, but flags the sound as coming from a loop restart.
    /// </summary>
    void soundOnStartDelegateFromLoop(Spine.AnimationState state, int trackIndex)
    {
        for (int i = 0; i < state.tracks.Count; ++i)
        {
            if (i == trackIndex) {
                soundOnStart (state.tracks [i].animation.name, trackIndex, true);
                return;
            }
        }
    }

	/// <summary>
	/// Forwards to the follower first when startInFollower is set. Throws ArgumentException if the
	/// skeleton data has no such animation, and only logs when no skeleton state can be found.
	/// </summary>
	public void StartAnimation(string name, bool loop=false, int track=0, bool startInFollower=true)
	{
        animationPlayed = true;

        if (startInFollower)
        {
            if (registeredFollower && registeredFollower.enabled)
            {
                registeredFollower.animationsFollowing.StartAnimation(name, loop, track,true);
            }
        }

        if (this.skeletonAnimation == null)
        {
            LookForSkeletonAnimation();
        }
		if (skeletonAnimation && skeletonAnimation.state != null)
		{
            // Find track and named animation
            if (name != skeletonAnimation.AnimationName)
            {
                // Sounds on this track stop only when the requested name differs from the
                // SkeletonAnimation's AnimationName, so restarting that animation keeps its sound
                // running.
                foreach(SS_Animation ssAnim in ssAnimations.Values)
                {
                    if(ssAnim.trackIndex == track)
                        ssAnim.Stop(this);
                }
            }

            spineAnimation = skeletonAnimation.state.Data.skeletonData.FindAnimation(name);
            if (spineAnimation == null) throw new ArgumentException("Animation not found: '" + name + "'  (" + this.gameObject.name + ")");

            actAnimationLoop = loop;
            AnimationState setTemp = new AnimationState(track, name, skeletonAnimation.timeScale);
            // Only looping animations are recorded, never on objects tagged BulbBoy, so one-shot
            // animations are not replayed by the animationsStates setter.
            if (!_animations.Contains(setTemp) && loop && this.gameObject.tag != "BulbBoy")
            {
                _animations.Add(setTemp);
            }
            skeletonAnimation.state.SetAnimation(track, spineAnimation, loop);
            // Applies the new animation's first frame now rather than on the next update.
            skeletonAnimation.Update(0);
            lastStartedAnimationName = name;
        }
        else
        {
            Debug.Log("AnimationsFramework Error: skeletonAnimation = null; (go: " + this.gameObject+"   anim:" + name + ")");
        }
    }

    public bool AnimationExist(string name)
    {
        // Returns false when no SkeletonAnimation has been found yet, without searching for one.
        if(this.skeletonAnimation && skeletonAnimation.state.Data.skeletonData.FindAnimation(name) != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// follow skeleton animations based on animation follower like torch or sword in kitchen1
    /// </summary>
    public void RegisterFollower(AnimationFollower af)
    {
        registeredFollower = af;
    }

    /// <summary>
    /// The follower is reset first, then the skeleton returns to its setup pose, and only
    /// afterwards are the tracks cleared and the saved looping list emptied.
    /// </summary>
    public void  SetStartPose()
    {
        if (registeredFollower&& registeredFollower.enabled)
        {
            registeredFollower.animationsFollowing.SetStartPose();
        }

        ResetAnimations();
        StopAnimations();

    }

	public void  SetSkin(string skin)
	{
        if (this.skeletonAnimation == null)
        {
            LookForSkeletonAnimation();
        }
        // ResetBase rebuilds the skeleton from initialSkinName, and Update(0) shows the result at
        // once.
        skeletonAnimation.initialSkinName = skin;
        skeletonAnimation.ResetBase();
		skeletonAnimation.Update(0);
	}


	/*
	 * set time regardless of any effects
	 * */
	public void SetTimeScale(float s)
	{
        if (registeredFollower&& registeredFollower.enabled)
        {
            registeredFollower.animationsFollowing.SetTimeScale(s);
        }

        // DurationToAnimationEnd divides by this value and soundOnStart compares it with 10.
        skeletonAnimation.timeScale = s;

	}

	public float GetTimeScale()
	{
		return skeletonAnimation.timeScale;
	}

    public void AddEventCallback(string key, DelegateOnEvent e)
    {
        // A second callback for the same key is chained with +=, so both run on that event.
        if(events.ContainsKey(key))
        {
            events[key] += e;
        }
        else
        {
            events.Add(key, e);
        }

    }

    /// <summary>
    /// Returns the animation name on the given track, or an empty string with a log when the track
    /// is empty or no state exists.
    /// </summary>
    public string CurrentAnimationName(int track = 0)
    {
        if (skeletonAnimation && skeletonAnimation.state!=null)
        {
            var t = skeletonAnimation.state.GetCurrent(track);
            if(t !=null)
                return t.animation.name;
        }
        Debug.Log("AnimationsFramework Error: skeletonAnimation = null; (anim:" + this.name + ")");
        return string.Empty;
    }

    void CommonOnEvent( Spine.AnimationState s,int track, Spine.Event e)
    {
        // Drops a repeat of the same event name at the same Time.time, so a duplicate within one
        // frame fires once; a different name, or the same name later, passes. Events without a
        // callback are only logged.
        if((Time.time - lastEventTime>0) || lastEvent != e.Data.name)
        {
            lastEventTime = Time.time;
            lastEvent = e.Data.name;
            if (events.ContainsKey(e.Data.name))
            {
                events[e.Data.Name]();
            }
            else
            {
                Debug.Log(" Event '" + e.Data.name+"' in " +this.gameObject.name+ " : HAVE NO DELEGATE");
            }
        }
    }

    string lastEvent = null;
    float lastEventTime =0;
    bool registered = false;
    /// <summary>
    /// Seconds left on a track, in scaled time: (endTime - time) / timeScale. For endTime 2, time
    /// 0.5 and timeScale 1.5 this gives 1. Returns -1 when there is no state or no entry on the
    /// track.
    /// </summary>
    public float DurationToAnimationEnd(int track = 0)
    {
        if (skeletonAnimation.state == null)
            return -1f;

        TrackEntry curr = skeletonAnimation.state.GetCurrent(track);
        float dur = -1;
        if(curr!=null)
        {
            dur = curr.endTime - curr.time;
            return dur / skeletonAnimation.timeScale;
        }
        return -1f;
    }

    /// <summary>
    /// Runs once per instance, guarded by registered. Fetches the sound entries and hooks the Spine
    /// start and loop callbacks, or defers the hooks to a coroutine while the state is not built.
    /// </summary>
    void RegisterInSoundSystem()
    {
        if (registered)
            return;
        if (Globals.soundSystem.soundDesignMode.soundDesigning)
        {
            Globals.soundSystem.defaultSoundsXML .RegisterDefaultAnimations(this);
        }
        ssAnimations =  Globals.soundSystem.GetAnimationsDictionary(this);

        bool delayed = false;
        if (skeletonAnimation == null || skeletonAnimation.state == null)
        {
            delayed = true;
            // The coroutine starts only on an active, enabled component; registered is set below
            // either way, so later calls return early.
            if(this.isActiveAndEnabled)
                StartCoroutine(WaitForAddSoundSequenceCoroutine());
        }
        if (! delayed)
        {
            skeletonAnimation.state.Start += soundOnStartDelegateRegular;
            skeletonAnimation.state.StartLoop += soundOnStartDelegateFromLoop;
        }
        registered = true;
    }

    /// <summary>
    /// Polls once per frame until a SkeletonAnimation with a state exists, then attaches the same
    /// two sound hooks.
    /// </summary>
    System.Collections.IEnumerator WaitForAddSoundSequenceCoroutine()
    {
        float timeStart = Time.time;
        do
            yield return null;
        while (skeletonAnimation == null || skeletonAnimation.state == null);

        skeletonAnimation.state.Start += soundOnStartDelegateRegular;
        skeletonAnimation.state.StartLoop += soundOnStartDelegateFromLoop;
    }

	/// <summary>
	/// Search order: the assigned field, a SkeletonAnimation on this object, then each mesh child,
	/// taken from AItem.meshes when present or else from the children of the Mesh transform. Each
	/// success caches the MeshRenderer and registers with the sound system.
	/// </summary>
	public void LookForSkeletonAnimation()
	{ 
		if (this.skeletonAnimation != null) 
		{
			meshRenderer = skeletonAnimation.GetComponent<MeshRenderer> ();
            RegisterInSoundSystem ();
            return;
        }

        string log = gameObject.name;
		
        this.skeletonAnimation = this.GetComponent<SkeletonAnimation>();
		if(this.skeletonAnimation!=null) 
		{
			meshRenderer = skeletonAnimation.GetComponent<MeshRenderer> ();
            RegisterInSoundSystem ();
            return;
		}

        AItem aItem = this.gameObject.GetComponent<AItem>();
		Dictionary<string, GameObject> children; 
		if (aItem == null) 
        {
            children = Globals.GetChildrenFrom(this.transform.FindChild("Mesh"));
        }
        else
        {
            children = this.gameObject.GetComponent<AItem>().meshes;
        }
		foreach(KeyValuePair<string, GameObject> child in children)
		{
            SkeletonAnimation sa = child.Value.GetComponent<SkeletonAnimation>();
			// A child carrying its own AnimationsFramework is skipped; the first remaining match
			// wins.
			if (sa != null)
			if (child.Value.GetComponent<AnimationsFramework> () == null) 
            {
                skeletonAnimation = sa;
                meshRenderer = skeletonAnimation.GetComponent<MeshRenderer> ();
                RegisterInSoundSystem ();
                return;
			}
		}
    }

    void Update()
    {
    }
}
