/*
 * Describes subrooms and manual sounds as read from the sound XML, and loads and fades subroom
 * music. Every subroom's music goes through the single SoundSystem.music source, which is reused
 * when the same file is already loaded. While loading, a subroom marks itself both in the load
 * counter and in its own loading flag, and ChangeMusicVolume waits on that flag so a fade never
 * starts before the clip is set. Manual sounds pick their clips with the same probability roll
 * that animations use.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.Audio;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;

using Object = UnityEngine.Object;
using Random = UnityEngine.Random;


public class SS_Subroom {

	[XmlAttribute("name")]
	public string name;

	[ XmlAttribute( "music" ) ]
	public string musicfile = "path";
	
	[ XmlAttribute( "music_volume" ) ]
	public float musicVolume = 1.0f;


	bool loading = false;
	bool changeMusicVolumeInProgress = false;




	[ XmlArray( "Enviroment_List" ), XmlArrayItem( "Enviroment" ) ]
	public List< SS_Enviroment > ss_eviroments = new List<SS_Enviroment>();

	[ XmlArray( "Object_List" ), XmlArrayItem( "Object" ) ]
	public List< SS_Object > ss_objects = new List<SS_Object>();	


	public void LoadMusic(){
		Globals.managers.GetComponent<InitManagers>().StartCoroutine( LoadMusicSequenceCoroutine() );
	}
	IEnumerator LoadMusicSequenceCoroutine(){
	
		if( musicfile == "path" ) yield break;  // brak muzyki
	

		// Czy taki sam dzwiek nie jest juz wczytany
		if( SoundSystem.music != null ){
			// Compares by name: a loaded clip named "theme" matches musicfile "theme.wav", so the
			// load is skipped while newMusicLoaded is still set.
			if( SoundSystem.music.clip.name + ".wav" == musicfile ){
				Globals.soundSystem.newMusicLoaded = true;
				yield break;
			}
		}


		Globals.soundSystem.loadReferenceCounter++;
		Globals.soundSystem.loadReferenceDictionary.Add( "music " + musicfile );




		AudioClip ac = null;

		loading = true;
		// Strips the extension, since Resources.Load takes paths without one.
		string musicname = musicfile.Substring(0, musicfile.Length - 4) ;

		// Searches the loaded level's folder first, then Common; a miss is reported on screen and
		// clears the loading flag.
		string f = "Sounds/" + Application.loadedLevelName + "/" + musicname;
		ac = Resources.Load<AudioClip> ( f );
		if( ac == null ){
			f = "Sounds/Common/" + musicname;
			ac = Resources.Load<AudioClip> ( f );
		}
		if( ac == null ){
			SDM_InformationsText.AddInformation( "File '" + musicname + "' doesn't exist" );
			Globals.soundSystem.loadReferenceCounter--;
			loading = false;
			yield break;
		}
		ac.name = musicname;

		if( SoundSystem.music == null || SoundSystem.music.GetComponent<AudioSource>() == false  ){
			SoundSystem.music = Globals.musicObject.AddComponent<AudioSource>();
		}

		SoundSystem.music.playOnAwake = false;
		// Starts silent and looping, so that ChangeMusicVolume can later fade it up to the XML
		// volume.
		SoundSystem.music.volume = 0.0f; 
		SoundSystem.music.loop = true;
		SoundSystem.music.clip = ac;
		SoundSystem.music.ignoreListenerPause = true;
		SoundSystem.music.outputAudioMixerGroup = Globals.soundSystem.audioMixer.FindMatchingGroups( "Music" )[ 0 ];



		Globals.soundSystem.loadReferenceCounter--;
		Globals.soundSystem.loadReferenceDictionary.Remove( "music " + musicfile );




		Globals.soundSystem.newMusicLoaded = true;
		loading = false;
		yield return null;
	}

	public IEnumerator ChangeMusicVolume( float time, float vol = -1 ){

		// Waits while music is loading or another fade is running, so fades on one subroom happen
		// one after another.
		if( loading || changeMusicVolumeInProgress ){
			do {
				yield return null;
			} while ( loading || changeMusicVolumeInProgress );
		}

		changeMusicVolumeInProgress = true;



		if( SoundSystem.music == null ){
			changeMusicVolumeInProgress = false;
			yield break;
		}

		float progress = 0;
		float startValue = SoundSystem.music.volume;

		// vol -1 stands for the XML musicVolume, and if the source is already at the target, no
		// frames are spent.
		if( SoundSystem.music.volume != ( vol == -1 ? musicVolume : vol ) ){
			do {
				Globals.IncrementProgress( ref progress, time );
				SoundSystem.music.volume = startValue  + ( ( vol == -1 ? musicVolume : vol ) - startValue ) * progress;
				yield return null;
			} while( progress < 1.0f );
		}

		changeMusicVolumeInProgress = false;
	}
}





public class SS_Manual {
	
	[ XmlAttribute( "name" ) ]
	public string name;

	[ XmlIgnore ]
	public GameObject parent = null;




	[ XmlArray( "Clips_List" ), XmlArrayItem( "Clip" ) ]
	public List< SS_Clip > ss_clips = new List<SS_Clip>();	




	public void Stop( MonoBehaviour mb ){
		foreach( SS_Clip ss_clip in ss_clips ){
			ss_clip.Stop( mb );
		}
	}

	public bool IsPlaying(){
		// Returns true when at least one clip is playing; all clips are checked.
		bool b = false;
		foreach( SS_Clip ss_clip in ss_clips ){
			if( ss_clip.IsPlaying() ) b = true;
		}
		return b;
	}

	public void SetVolume( float _volume ){
		foreach( SS_Clip ss_clip in ss_clips ){
			ss_clip.SetVolume( _volume );
		}
	}
	public void Play( AnimationsFramework af, bool fromloop, float volume, bool ignoreProbability ){




		if( ignoreProbability ){
			// ignoreProbability plays one clip chosen uniformly, and an empty list plays nothing.
			if(  ss_clips.Count > 0 ) ss_clips[ Random.Range( 0, ss_clips.Count ) ].Play( af, fromloop, volume );
			return;
		}

		float r = Random.Range( 0.0f, 1.0f );
		float p = 0;

		foreach( SS_Clip ss_clip in ss_clips ){
			// Uses the same roll as SS_Animation.Play, but with the caller's volume.
			if( ss_clip.probability == 1 ){
				ss_clip.Play( af, fromloop, volume );
				continue;
			}
			if( r > p && r < ( p + ss_clip.probability ) ){
				ss_clip.Play( af, fromloop, volume );
			}
			p += ss_clip.probability;
		}
	}
}
