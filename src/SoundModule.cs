/*
 * Loads and plays sounds described by an XML hierarchy. SoundsXML.LoadXML deserializes subrooms
 * and manual sounds, and LoadAllClips links each clip to its animation and object before starting
 * its load coroutine. That coroutine waits until the clip has a parent GameObject, finds the
 * AudioClip in the scene folder or the common folder, and builds a child AudioSource under a
 * 'Sounds' container. Play waits until that source holds a clip, then schedules it with random
 * volume and pitch. A counter and key set on Globals.soundSystem track clips still loading, and
 * same-named duplicates of an XML object get copied clips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// One sound clip read from XML attributes, plus the runtime AudioSource built for it. A file of
/// "path" is the default and means no sound: Load and Play return at once for it.
/// </summary>
public class SS_Clip
{
    [XmlIgnore] public SS_Animation ssAnimation;

    [XmlAttribute("file")] public string file = "path";
    [XmlAttribute("delay")] public float delay;
    [XmlAttribute("seek")] public float seek;
    [XmlAttribute("length")] public float length;
    [XmlAttribute("loop")] public bool loop;
    [XmlAttribute("start_on_anim_loop")] public bool startOnLoop;
    [XmlAttribute("stop_on_anim_stop")] public bool stopOnStop;
    [XmlAttribute("reverb")] public bool reverb = false;
    /// <summary>
    /// volume, pitch and distance are two-element ranges, first entry the minimum and second the
    /// maximum; volume and pitch are drawn randomly between them on each play.
    /// </summary>
    [XmlAttribute("volume")] public float[] volume = { 1, 1 };
    [XmlAttribute("pitch")] public float[] pitch = { 1, 1 };
    [XmlAttribute("distance")] public float[] distance = { 2, 20 };

    [XmlAttribute("spatialBlend")] public float spatialBlend = 1;
    [XmlAttribute("probability")] public float probability = 1;

    [XmlIgnore] public AudioSource audioSource;
    [XmlIgnore] public GameObject parent;

    /// <summary>
    /// Name of a skeleton bone; when set, the sound object follows that bone.
    /// </summary>
    [XmlAttribute("helper")] public string helper = string.Empty;

    private AnimationsFramework af = null;
    private string fullFile = null;

    public SS_Clip() { }

    /// <summary>
    /// Copies field values; the volume, pitch and distance arrays are shared with the source, and
    /// reverb and helper keep their defaults.
    /// </summary>
    public SS_Clip(SS_Clip copy)
    {
        this.ssAnimation = copy.ssAnimation;

        this.file = copy.file;
        this.volume = copy.volume;
        this.pitch = copy.pitch;
        this.distance = copy.distance;
        this.delay = copy.delay;
        this.seek = copy.seek;
        this.length = copy.length;
        this.loop = copy.loop;
        this.startOnLoop = copy.startOnLoop;
        this.stopOnStop = copy.stopOnStop;
        this.spatialBlend = copy.spatialBlend;
        this.probability = copy.probability;

        this.audioSource = copy.audioSource;
        this.parent = copy.parent;
        this.af = copy.af;
        this.fullFile = copy.fullFile;
    }

    /// <summary>
    /// The counter and key on the sound system stay raised from the start until the clip is either
    /// built or found missing, and both exit paths lower them again.
    /// </summary>
    private IEnumerator LoadSequenceCoroutine()
    {
        if (file == "path")
        {
            yield break;
        }

        Globals.soundSystem.loadReferenceCounter++;
        string referenceKey = "clip " + file;
        Globals.soundSystem.loadReferenceDictionary.Add(referenceKey);

        // Waits frame by frame until some caller sets parent, so the parent may be assigned before
        // or after Load.
        do
        {
            yield return null;
        }
        while (parent == null);

        AudioClip ac = null;

        // Removes the last four characters (an extension such as ".wav"), because Resources.Load
        // takes paths without extensions. The full name is kept, so loading the same clip twice
        // gives the same result.
        if (fullFile == null)
        {
            fullFile = file;
        }
        file = fullFile.Substring(0, fullFile.Length - 4);

        // Looks in the folder named after the loaded scene first, then in Sounds/Common: for file
        // 'door.wav' in level 'A' it tries Sounds/A/door, then Sounds/Common/door.
        string fileLocation = "Sounds/" + Application.loadedLevelName + "/" + file;

        ac = Resources.Load<AudioClip>(fileLocation);
        if (ac == null)
        {
            fileLocation = "Sounds/Common/" + file;
            ac = Resources.Load<AudioClip>(fileLocation);
        }

        if (ac == null)
        {
            SDM_InformationsText.AddInformation("File '" + file + "' doesn't exist");
            Globals.soundSystem.loadReferenceCounter--;
            Globals.soundSystem.loadReferenceDictionary.Remove(referenceKey);
            yield break;
        }
        ac.name = file;

        if (parent != null)
        {
            af = parent.GetComponent<AnimationsFramework>();

            Transform soundTransform = null;
            GameObject sound = null;
            GameObject parent2 = null;

            // A BulbBoy parent hangs its sounds on its head helper instead of its own transform.
            if (parent.GetComponent<BulbBoy>())
            {
                parent2 = parent.GetComponent<BulbBoy>().GetHeadHelper();
            }
            else
            {
                parent2 = parent;
            }

            // All clips of one parent share one 'Sounds' container, created on first use with
            // StopRotatingObject so its world rotation stays at identity.
            soundTransform = parent2.transform.FindChild("Sounds");
            if (soundTransform == null)
            {
                sound = new GameObject("Sounds");
                sound.transform.parent = parent2.transform;
                sound.transform.position = parent2.transform.position;
                sound.transform.localPosition = Vector3.zero;
                sound.AddComponent<StopRotatingObject>();
                soundTransform = sound.transform;
            }
            else
            {
                soundTransform.parent = parent2.transform;
            }

            // Each clip gets its own child object, named after the file, at the container's
            // origin.
            GameObject newSoundObject = new GameObject();
            newSoundObject.name = file;
            newSoundObject.transform.parent = soundTransform;
            newSoundObject.transform.localPosition = Vector3.zero;

            if (helper != string.Empty)
            {
                BoneFollower bf = newSoundObject.AddComponent<BoneFollower>();
                bf.boneName = helper;
                bf.SkeletonRenderGameObjectName = af.meshRenderer.name;
                bf.resetOnDeserialize = false;
                bf.followBoneRotation = false;
                bf.followZPosition = false;
                bf.followBoneScale = false;
                bf.Reset();
            }

            audioSource = newSoundObject.AddComponent<AudioSource>();
            // With playOnAwake off, the clip sounds only through Play.
            audioSource.playOnAwake = false;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
            audioSource.minDistance = distance[0];
            audioSource.maxDistance = distance[1];
            audioSource.spatialBlend = spatialBlend;
            audioSource.loop = loop;
            audioSource.dopplerLevel = 0;

            audioSource.clip = ac;

            if (reverb)
            {
                // Takes the first mixer group whose path matches; reverb clips go to
                // Sounds_Reverb.
                audioSource.outputAudioMixerGroup = Globals.soundSystem.audioMixer.FindMatchingGroups("Sounds_Reverb")[0];
            }
            else
            {
                audioSource.outputAudioMixerGroup = Globals.soundSystem.audioMixer.FindMatchingGroups("Sounds")[0];
            }
        }
        else
        {
            Debug.Log(file + "   parent null");
        }
        Globals.soundSystem.loadReferenceCounter--;
        Globals.soundSystem.loadReferenceDictionary.Remove(referenceKey);
        yield return null;
    }

    public bool IsPlaying()
    {
        if (audioSource != null && audioSource.isPlaying)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies a fresh random factor from the volume range: volume {0.5, 1} with _volume 0.8 gives
    /// between 0.4 and 0.8.
    /// </summary>
    public void SetVolume(float _volume)
    {
        audioSource.volume = _volume * Random.Range(volume[0], volume[1]);
    }

    /// <summary>
    /// Polls each frame until the AudioSource exists and its clip is ready or streaming, so Play
    /// may be called before loading finishes and the start waits for it.
    /// </summary>
    public IEnumerator PlayCoroutineSequence(AnimationsFramework af, bool fromloop, float _volume)
    {
        bool isLoaded = false;
        while (true)
        {
            if (audioSource != null && audioSource.clip != null)
            {
                if (audioSource.clip.isReadyToPlay ||
                    audioSource.clip.loadType == AudioClipLoadType.Streaming)
                {
                    isLoaded = true;
                    break;
                }
            }
            yield return null;
        }

        if (audioSource != null)
        {
            // A call coming from an animation loop plays only when startOnLoop is set; any other
            // call always plays.
            if (fromloop == false ||
                fromloop == true && startOnLoop == true)
            {
                audioSource.volume = _volume * Random.Range(volume[0], volume[1]);
                audioSource.pitch = Random.Range(pitch[0], pitch[1]);
                // Start and end use the DSP clock: delay 0.5 with length 2 plays from 0.5 s to 2.5
                // s after this call, while length 0 lets the clip run to its end.
                audioSource.PlayScheduled(AudioSettings.dspTime + delay);

                if (length != 0)
                {
                    audioSource.SetScheduledEndTime(AudioSettings.dspTime + delay + length);
                }
                audioSource.time = seek;

                if (af != null)
                {
                    Globals.soundSystem.ClipStartEvent(af.gameObject, audioSource);
                }
            }
        }
    }

    /// <summary>
    /// Hosts the play coroutine on the animation's component, or on the manuals object's
    /// ManualMonoBehaviour when no animation is given, since a coroutine needs a MonoBehaviour
    /// host.
    /// </summary>
    public void Play(AnimationsFramework af, bool fromloop, float _volume = 1)
    {
        if (file == "path")
        {
            return;
        }
        if (af == null)
        {
            SoundSystem.manualsObject.GetComponent<ManualMonoBehaviour>().StartCoroutine(
               PlayCoroutineSequence(af, fromloop, _volume));
            return;
        }
        else
        {

            af.StartCoroutine(PlayCoroutineSequence(af, fromloop, _volume));
        }
    }

    /// <summary>
    /// Acts only on clips marked stop_on_anim_stop; a coroutine can start only on an active,
    /// enabled host, so otherwise the source is stopped directly.
    /// </summary>
    public void Stop(MonoBehaviour mb)
    {
        if (audioSource != null && stopOnStop)
        {
            //if the skeleton gameobject is disabled fuck it, it just Stop

            if (mb != null && mb.isActiveAndEnabled)
            {

                mb.StartCoroutine(StopSequenceCoroutine());
            }
            else
            {
                audioSource.Stop();
            }
        }
    }

    private IEnumerator StopSequenceCoroutine()
    {
        if (audioSource.isPlaying == false)
        {
            yield break;
        }
        else
        {
            audioSource.Stop();
            yield return null;
        }
    }

    public void Load()
    {
        Globals.managers.GetComponent<InitManagers>().StartCoroutine(LoadSequenceCoroutine());
    }
}

/// <summary>
/// XML root holding the subroom list and the manual sound list.
/// </summary>
[XmlRoot("Sound_Hierarchy")]
public class SoundsXML
{
    [XmlArray("Subrooms_List")]
    [XmlArrayItem("Subroom")]
    public List<SS_Subroom> subroomsHierarchy;

    [XmlArray("Manuals_List")]
    [XmlArrayItem("Manual")]
    public List<SS_Manual> manualsHierarchy;

    public SoundsXML() { }

    /// <summary>
    /// Appends a new entry named after go to the subroom and returns it; a null subroom only logs
    /// and returns null.
    /// </summary>
    public static SS_Object AddObjectWithName(SS_Subroom s, GameObject go)
    {
        if (s == null)
        {
            Debug.Log("Sound_Hierarchy: Object '" + go.name + "' doesn't exist in XML");
            return null;
        }
        SS_Object ss_object = new SS_Object();
        ss_object.name = go.name;
        ss_object.gameObject = go;
        s.ss_objects.Add(ss_object);
        return ss_object;
    }

    /// <summary>
    /// Only the first entry with a matching name is examined: an unbound entry gets bound to the
    /// object, the same object gets it back, and any other object gets a new appended entry. With
    /// two 'Lamp' objects, the first call binds the XML entry and the second receives a copy.
    /// Returns null for a null subroom or when no name matches.
    /// </summary>
    public static SS_Object GetObjectWithGameObject(SS_Subroom s, AnimationsFramework af)
    {
        if (s == null)
        {
            return null;
        }

        // Matches by name. When a second live object has the same name, it gets its own SS_Object
        // with copies of the first object's clips, paired by animation name.
        foreach (SS_Object o in s.ss_objects)
        {
            if (o.name == af.gameObject.name)
            {
                if (o.gameObject == null)
                {
                    o.gameObject = af.gameObject;
                    return o;
                }
                else
                {
                    if (o.gameObject == af.gameObject)
                    {
                        return o;
                    }
                    else
                    {
                        SS_Object newObject = AddObjectWithName(s, af.gameObject);
                        // Starts with one default clip per skeleton animation; animations with no
                        // same-named original keep that default clip, which Load skips.
                        newObject.ss_animations = GetSoundAnimationsList(af, null);
                        if (newObject.ss_animations != null)
                        {
                            foreach (SS_Animation na in newObject.ss_animations)
                            {
                                // Copies every clip of the original animation with the same name.
                                foreach (SS_Animation oa in o.ss_animations)
                                {
                                    if (oa.name == na.name)
                                    {
                                        na.ss_clips = new List<SS_Clip>();
                                        foreach (SS_Clip oc in oa.ss_clips)
                                        {
                                            na.ss_clips.Add(new SS_Clip(oc));
                                        }
                                        break;
                                    }
                                }
                            }

                            // The new clips point at the new object and start loading here.
                            foreach (SS_Animation a in newObject.ss_animations)
                            {
                                a.ssObject = newObject;
                                foreach (SS_Clip c in a.ss_clips)
                                {
                                    c.parent = af.gameObject;
                                    c.Load();
                                }
                            }
                            newObject.gameObject = af.gameObject;
                        }
                        return newObject;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Walks up from go's parent, not go itself, to the nearest ancestor with a SubGameScene, and
    /// returns the subroom with that ancestor's name. Returns null if there is no such ancestor or
    /// no subroom of that name; a higher ancestor is never tried.
    /// </summary>
    public static SS_Subroom GetSubroomWithGameObject(GameObject go, List<SS_Subroom> soundClipsHierarchy)
    {
        while (true)
        {
            if (go.transform.parent == null)
            {
                return null;
            }
            go = go.transform.parent.gameObject;
            if (go.GetComponent<SubGameScene>())
            {
                foreach (SS_Subroom a in soundClipsHierarchy)
                {
                    if (a.name == go.name)
                    {
                        return a;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Builds one SS_Animation per Spine animation of the skeleton, each holding a single default
    /// clip: a skeleton with 'idle' and 'walk' gives two entries. Returns null when the object has
    /// no parent or no skeleton.
    /// </summary>
    public static List<SS_Animation> GetSoundAnimationsList(AnimationsFramework af, SS_Object obj = null)
    {
        if (af.gameObject.transform.parent == null)
        {
            return null;
        }
        if (af.skeletonAnimation.skeleton == null)
        {
            return null;
        }
        List<Spine.Animation> skeletonAnimationsTab = af.skeletonAnimation.skeleton.data.animations;
        List<SS_Animation> soundAnimationsList = new List<SS_Animation>();
        for (int i = 0, l = skeletonAnimationsTab.Count; i < l; i++)
        {
            SS_Animation soundAnimation = new SS_Animation();
            soundAnimation.ssObject = obj;
            soundAnimation.name = skeletonAnimationsTab[i].name;
            soundAnimation.ss_clips = new List<SS_Clip>();
            soundAnimation.ss_clips.Add(new SS_Clip());
            soundAnimationsList.Add(soundAnimation);
        }
        return soundAnimationsList;
    }

    /// <summary>
    /// For each subroom, music and environments load before object clips, and the back-links from
    /// clip to animation and from animation to object are set just before each Load.
    /// </summary>
    public void LoadAllClips()
    {
        foreach (SS_Subroom s in subroomsHierarchy)
        {
            s.LoadMusic();
            foreach (SS_Enviroment e in s.ss_eviroments)
            {
                e.LoadEnviroment();
            }
            foreach (SS_Object o in s.ss_objects)
            {
                foreach (SS_Animation a in o.ss_animations)
                {
                    foreach (SS_Clip c in a.ss_clips)
                    {
                        a.ssObject = o;
                        c.ssAnimation = a;
                        c.Load();
                    }
                }
            }
        }
        // Each manual sound gets its own GameObject under SoundSystem.manualsObject, which becomes
        // the parent its clips wait for.
        foreach (SS_Manual s in manualsHierarchy)
        {
            GameObject go = new GameObject();
            go.name = s.name;
            go.transform.parent = SoundSystem.manualsObject.transform;
            s.parent = go;
            foreach (SS_Clip c in s.ss_clips)
            {
                c.parent = s.parent;
                c.Load();
            }
        }
    }

    /// <summary>
    /// Reads Sounds/&lt;path&gt; as a TextAsset, since Resources paths omit the extension, and
    /// deserializes it; a missing asset is reported and returns null.
    /// </summary>
    public static SoundsXML LoadXML(string path)
    {
        TextAsset xmlfile = Resources.Load("Sounds/" + path) as TextAsset;
        if (xmlfile == null)
        {
            SDM_InformationsText.AddInformation("LoadXML('" + path + "') Error: file doesn't exist");
            return null;
        }

        XmlSerializer serializer = new XmlSerializer(typeof(SoundsXML));
        System.IO.Stream s = new System.IO.MemoryStream(xmlfile.bytes);
        SoundsXML file;
        file = serializer.Deserialize(s) as SoundsXML;
        s.Close();
        return file;
    }
}
