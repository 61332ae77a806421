/*
 * Acts as the central sound manager: it parses the level's sound XML on first demand, tracks
 * pending loads, and routes requests by name to subroom music and ambience, manual sounds and
 * animation clips. Each load adds one to loadReferenceCounter and removes one when done, and the
 * music start and stop coroutines wait for the counter to reach zero. Ambience fades run as
 * coroutines on the current subscene, music fades run on this component, and on-screen messages go
 * through SDM_InformationsText.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;


using Object = UnityEngine.Object;


[DoNotSerializePublic]
public class SoundSystem : MonoBehaviour{

	[DoNotSerialize]
	public SoundsXML soundsXML;


	public static GameObject manualsObject; //rodzic dzwiekow "manualnych", to znaczy takich ktorych grajacemu 
	//obiektowi, przez skrypt, przydziela sie dzwiek, oraz sam odpowiada za sterowanie tym dzwiekiem

	public static AudioSource music;
	public static AudioSource music2;


	public bool newMusicLoaded = false; // dzwiek muzyki zostal na podstawie wczytanego xmla


	[DoNotSerialize]
	public AudioMixer audioMixer;




	[DoNotSerialize]
	public SoundDesignMode soundDesignMode = new SoundDesignMode();


	[DoNotSerialize]
	public DefaultSoundsXML defaultSoundsXML = new DefaultSoundsXML();

	public void UpdateVolume() {

		AudioListener.volume = Globals.audioVolume;

	}



	void Awake (){

		// Applies the stored global volume before anything plays. It then creates the ManualSounds
		// holder object and loads the MasterMixer asset, whose Music group receives both music and
		// ambience.
		AudioListener.volume = Globals.audioVolume;

		newMusicLoaded = false;
		manualsObject = new GameObject ();
		manualsObject.name = "ManualSounds";
		manualsObject.AddComponent<ManualMonoBehaviour>();


		audioMixer = Resources.Load<AudioMixer> ("MasterMixer");

	}



	/// <summary>
	/// Attaches the music object, which carries the music and ambience AudioSources, to the light
	/// manager when there is one, and otherwise to the character itself; the final localPosition
	/// reset places it at the parent's origin.
	/// </summary>
	public void SetAudioListenerToFollowBulbBoy() {

		if( Globals.bulbBoy.lightManager != null ){
			Globals.bulbBoy.lightManager.gameObject.SetActive( true );
			Globals.musicObject.transform.parent = Globals.bulbBoy.lightManager.transform;
		} else {
			Globals.musicObject.transform.parent = Globals.bulbBoy.transform;
		}
		Globals.musicObject.transform.position = Globals.Vector3WithZ( Globals.musicObject.transform.position, Globals.bulbBoy.transform.position.z - 0.1f );
		Globals.musicObject.transform.localPosition = Vector3.zero;
	}
	void Start(){

		if( Globals.bulbBoy ){
			SetAudioListenerToFollowBulbBoy();
		}
	}


	//zdarzenia

	public void AnimationStartEvent( AnimationsFramework af, Spine.Animation a, Spine.AnimationState state, bool loop ){
		soundDesignMode.AnimationStartEvent( af, a, state, loop );
	}
	public void ClipStartEvent( GameObject go, AudioSource a ){
		soundDesignMode.ClipStartEvent( go, a );
	}


	//funkcje

	public void PlayEnviroments( float time ){  
	
		// Does nothing until the XML is loaded. The subroom whose name matches the current
		// subscene fades its ambience in over the given time, every other subroom fades its
		// ambience out, and all these coroutines run on the current subscene.
		if( soundsXML != null ){

			for( int q = 0; q < soundsXML.subroomsHierarchy.Count; q++ ){
				if( soundsXML.subroomsHierarchy[ q ].name == GameSceneManager.actualSubScene.name ){

					foreach( SS_Enviroment ss_env in soundsXML.subroomsHierarchy[ q ].ss_eviroments ){
						ss_env.PlayEnviroment( GameSceneManager.actualSubScene, time );
					}

				} else {

					foreach( SS_Enviroment ss_env in soundsXML.subroomsHierarchy[ q ].ss_eviroments ){
						ss_env.Stop( GameSceneManager.actualSubScene, time );
					}

				}
			}
		}

	}

	public void ChangeEnviromentVolume( string subroomName, float vol, float time ){  

		if( soundsXML != null ){
			for( int q = 0; q < soundsXML.subroomsHierarchy.Count; q++ ){
				if( soundsXML.subroomsHierarchy[ q ].name == subroomName ){
					foreach( SS_Enviroment ss_env in soundsXML.subroomsHierarchy[ q ].ss_eviroments ){
						// Every subroom with that name gets the change, and an ambience skips it
						// until its AudioSource exists.
						ss_env.SetVolume( this, vol, time );
					}
				}
			}
		}
	}
	public bool IsEnviromentsPlaying(){  

		if( soundsXML != null ){
			for( int q = 0; q < soundsXML.subroomsHierarchy.Count; q++ ){
				foreach( SS_Enviroment ss_env in soundsXML.subroomsHierarchy[ q ].ss_eviroments ){
					if( ss_env.IsPlaying() ) return true;
				}
			}
		}

		return false;
	}

	public void StopEnviroments( float time = 0 ){  

		if( soundsXML != null ){
			for( int q = 0; q < soundsXML.subroomsHierarchy.Count; q++ ){
				foreach( SS_Enviroment ss_env in soundsXML.subroomsHierarchy[ q ].ss_eviroments ){
					ss_env.Stop( GameSceneManager.actualSubScene, time );
				}
			}
		}

	}



	public bool IsPlayingManual( string name ){

		if( name != null && soundsXML != null ){
			for( int q = 0; q < soundsXML.manualsHierarchy.Count; q++ ){
				if( soundsXML.manualsHierarchy[ q ].name == name ){
					return soundsXML.manualsHierarchy[ q ].IsPlaying();
				}
			}
		}

		return false;
	}


	/// <summary>
	/// Only the first manual with the given name is stopped; an unknown name or a missing XML is
	/// reported on screen.
	/// </summary>
	public void StopManual( string name, GameObject atPoint = null ){

		if( name != null && soundsXML != null ){
			for( int q = 0; q < soundsXML.manualsHierarchy.Count; q++ ){
				if( soundsXML.manualsHierarchy[ q ].name == name ){
					soundsXML.manualsHierarchy[ q ].Stop( null );
					return;
				}
			}
		}

		SDM_InformationsText.AddInformation( "StopManual: Manual sound doesn't exist: '" + name + "'" );

	}


	public void ChangeAudioListenerVolume( float time, float vol ){
		StartCoroutine( ChangeAudioListenerVolumeSequenceCoroutine( time, vol ) );
	}
	IEnumerator ChangeAudioListenerVolumeSequenceCoroutine( float time, float vol ){



		if( time == 0 ){
			Globals.audioVolume = vol;
			yield break;
		}


		float t = 0;

		// A time of 0 sets the volume at once. Otherwise the start value is the global volume
		// divided by the saved setting, which defaults to 0.5; for example, 0.4 with a setting of
		// 0.8 starts at 0.5.
		float volStart = Globals.audioVolume / PlayerPrefs.GetFloat("GameSettingsVolume", 0.5f);

		do {

			// This is a sine ease-out: halfway through the time, the volume has covered sin(pi/4),
			// about 71%, of the distance, and the line after the loop sets the exact target.
			Globals.audioVolume = volStart + (vol - volStart) * Mathf.Sin( t / time * Mathf.PI * 0.5f );
		
			t += Time.deltaTime;
			yield return null;
		} while( t < time );

		Globals.audioVolume = vol;



	}

	//zmiana dzwieku muzyki w danym naukowym www... subroomie
	public void ChangeMusicVolume( string subroomName, float time, float vol = -1 ){  

		if( soundsXML != null ){
			for( int q = 0; q < soundsXML.subroomsHierarchy.Count; q++ ){
				if( soundsXML.subroomsHierarchy[ q ].name == subroomName ){

					// The fade runs on this component and uses only the first subroom with that
					// name; vol -1 means that subroom's XML music volume.
					StartCoroutine( soundsXML.subroomsHierarchy[ q ].ChangeMusicVolume( time, vol ) );
					return;

				}
			}
		}
	}





	// dzwieki z grupy manual
	public void SetManualAtPoint( string name, GameObject atPoint = null ){

		if( name != null && soundsXML != null ){
			for( int q = 0; q < soundsXML.manualsHierarchy.Count; q++ ){
				if( soundsXML.manualsHierarchy[ q ].name == name ){
					// Without a point, the manual's holder moves to the music object's position
					// but keeps its parent; with a point, the holder is reparented and centred on
					// that object, so it follows it.
					if( atPoint == null ){
						atPoint = Globals.musicObject;
						soundsXML.manualsHierarchy[ q ].parent.transform.position = atPoint.transform.position;
					}
					else {
						soundsXML.manualsHierarchy[ q ].parent.transform.parent = atPoint.transform;
						soundsXML.manualsHierarchy[ q ].parent.transform.localPosition = Vector3.zero;
					}

					return;
				}
			}
		}
	}
	public void SetManualVolume( string name, float vol ){

		if( name != null && soundsXML != null ){
			for( int q = 0; q < soundsXML.manualsHierarchy.Count; q++ ){
				if( soundsXML.manualsHierarchy[ q ].name == name ){
					soundsXML.manualsHierarchy[ q ].SetVolume( vol );
					return;
				}
			}
		}
	}
	public void PlayManual( string name, GameObject atPoint = null, float volume = 1.0f, bool ignoreProbability = false){
		// While FadeManager.blockFadeManager is set, the call does nothing, not even post the
		// on-screen message.
		if(FadeManager.blockFadeManager) return;
	
		if( soundsXML != null ){
			for( int q = 0; q < soundsXML.manualsHierarchy.Count; q++ ){
				if( soundsXML.manualsHierarchy[ q ].name == name ){
					if( atPoint == null ){
						atPoint = Globals.musicObject;
						soundsXML.manualsHierarchy[ q ].parent.transform.position = atPoint.transform.position;
					}
					else {
						soundsXML.manualsHierarchy[ q ].parent.transform.parent = atPoint.transform;
						soundsXML.manualsHierarchy[ q ].parent.transform.localPosition = Vector3.zero;
					}

					SDM_InformationsText.AddInformation( "Manual Played: '" + name + "' at " + atPoint.name );
					// Plays once per call: volume scales every clip that plays, and
					// ignoreProbability picks one clip at random instead of rolling.
					soundsXML.manualsHierarchy[ q ].Play( null, false, volume, ignoreProbability );
					return;
				}
			}
		}

		SDM_InformationsText.AddInformation( "PlayManual: Manual sound doesn't exist: '" + name + "'" );

	}



	public void PlayMusic(){
		stop = false;
		StartCoroutine( PlayMusicCoroutine() );
	}


	public void StopMusic(){
		stop = true;
		StartCoroutine( StopMusicSequenceCoroutine() );
	}
	IEnumerator StopMusicSequenceCoroutine(){

		// Waits until no load is pending, so a stop issued while music is still loading acts on
		// the loaded source.
		do {
			yield return null;
		} while( IsSoundsLoaded() == false );
		if( music != null ){
			if( music.isPlaying ){
				stop = true;
				music.Stop();
			}
		}
	}

	/// <summary>
	/// Shared by PlayMusic and StopMusic: it is set true to request a stop and cleared by the play
	/// coroutine when that coroutine ends on it.
	/// </summary>
	bool stop = false;
	IEnumerator PlayMusicCoroutine(){

		do {
			yield return null;
		} while( IsSoundsLoaded() == false );

		if( music != null ){

			// If the last subroom load brought no new music, the current track is stopped.
			// Otherwise Play is retried each frame until the track plays, the source is gone, or
			// StopMusic sets stop, which is then cleared.
			if( newMusicLoaded == false ){
				music.Stop();
			} else {
				if(  music.isPlaying == false  ){
					while( true ){
						if( music != null && stop == false  && music.isActiveAndEnabled ){
							music.Play();
						}
						if( music == null || music.isPlaying == true || stop == true ){
							if( stop == true ){
								stop = false;
							}
							yield break;
						}
		
						yield return null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Counts the loads still running: each load adds one when it starts and removes one when it is
	/// done, and the list holds a label for each pending load.
	/// </summary>
	public int loadReferenceCounter = 0;
	public List<string> loadReferenceDictionary = new List<string>();

	public bool IsSoundsLoaded(){

		return loadReferenceCounter == 0;
	}


	void Load(){

		loadReferenceCounter++;
		loadReferenceDictionary.Add( "SoundXML" );

		// Removes every AudioSource in the scene except those on objects tagged Music, then parses
		// the level's XML and loads all of its clips.
		AudioSource[ ] oldAudioSource = Object.FindObjectsOfType<AudioSource>();
		foreach( AudioSource old in oldAudioSource ){
			if( old.tag != "Music" ){
				Destroy( old );
			}
		}
		soundsXML = SoundsXML.LoadXML( Application.loadedLevelName );
		if( soundsXML != null ) soundsXML.LoadAllClips();

		loadReferenceCounter--;
		loadReferenceDictionary.Remove( "SoundXML" );
	}






	public Dictionary<string, SS_Animation > GetAnimationsDictionary( AnimationsFramework af ){


		// Parses the XML on the first call, so the first animation framework that asks triggers
		// loading.
		if( soundsXML == null ){
			Load();

		}


		Dictionary<string, SS_Animation > _animationsDictionary = new Dictionary<string, SS_Animation >();



		if( soundsXML != null ){

			

			SS_Subroom ss_subroom = SoundsXML.GetSubroomWithGameObject( af.gameObject, soundsXML.subroomsHierarchy );
			SS_Object ss_object = SoundsXML.GetObjectWithGameObject( ss_subroom, af );

			if( ss_object != null ){
				if( ss_object.ss_animations != null ){
				
					foreach( SS_Animation ss_animation in ss_object.ss_animations ){

						foreach( SS_Clip ss_clip in ss_animation.ss_clips ){
							// Binds each clip to the requesting object so its sound plays there;
							// Dictionary.Add throws if two animations of the same object share a
							// name.
							ss_clip.parent = af.gameObject;
						}

						_animationsDictionary.Add( ss_animation.name, ss_animation );
						


					}

				}
			}
		}

		return _animationsDictionary;
	}







	void Update(){


		// The O key calls the sound design mode's DebugXML.
		if( Input.GetKeyDown( KeyCode.O ) ){
			soundDesignMode.DebugXML();
		}




			
		if( GameSceneManager.actualSubScene == null ){
			return;
		}
	}
}
