/*
 * Loads one looping ambient sound described in the XML into a new AudioSource on the music object.
 * Coroutines then fade that source in, out, or to a given volume. While loading, it registers
 * itself in the sound system's load counter, so code that waits on IsSoundsLoaded holds until the
 * clip exists. PlayEnviroment polls for the source and clip before fading in, so it may be called
 * before loading has finished.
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

public class SS_Enviroment {

	AudioSource audioSource = null;

	[ XmlAttribute( "file" ) ]
	public string file = "path";
	[ XmlAttribute( "volume" ) ]
	public float volume = 1.0f;
	[ XmlAttribute( "pitch" ) ]
	public float pitch = 1.0f;



	bool changeVolumeInProgress = false; 

	public void LoadEnviroment(){
		Globals.managers.GetComponent<InitManagers>().StartCoroutine( LoadEnviromentSequenceCoroutine() );
	}

	IEnumerator LoadEnviromentSequenceCoroutine(){
	
		if( file == "path" ) yield break;  // brak muzyki
	
		Globals.soundSystem.loadReferenceCounter++;
		Globals.soundSystem.loadReferenceDictionary.Add( "enviroment " + file );





		AudioClip ac = null;

		// Strips the last four characters, an extension such as ".wav", because Resources.Load
		// takes paths without one; the field itself is overwritten with the shortened name.
		file = file.Substring(0, file.Length - 4) ;

		// Looks first in the folder named after the loaded level, then falls back to Common.
		string f = "Sounds/" + Application.loadedLevelName + "/" + file;
		ac = Resources.Load<AudioClip> ( f );
		if( ac == null ){
			f = "Sounds/Common/" + file;
			ac = Resources.Load<AudioClip> ( f );
		}
		if( ac == null ){
			SDM_InformationsText.AddInformation( "File '" + file + "' doesn't exist" );
			Globals.soundSystem.loadReferenceCounter--;
			yield break;
		}
		ac.name = file;
		audioSource = Globals.musicObject.AddComponent<AudioSource>();

		audioSource.playOnAwake = false;
		audioSource.volume = volume; 
		audioSource.pitch = pitch;
		audioSource.loop = true;
		audioSource.clip = ac;
		audioSource.outputAudioMixerGroup = Globals.soundSystem.audioMixer.FindMatchingGroups( "Music" )[ 0 ];


		Globals.soundSystem.loadReferenceCounter--;
		Globals.soundSystem.loadReferenceDictionary.Remove( "enviroment " + file );


		yield return null;
	}

	public void SetVolume( MonoBehaviour mb, float vol, float time ){
		if( audioSource == null ) return;
		if( time == 0 ){
			audioSource.volume = vol;
		}else {
			mb.StartCoroutine( ChangeVolumeSequenceCoroutine( vol, time ) );
		}
	}

	IEnumerator ChangeVolumeSequenceCoroutine( float vol, float time ){

		// Only one fade runs at a time: a later call waits frame by frame for the current fade to
		// finish, then starts from whatever volume that fade left.
		if( changeVolumeInProgress ){
			do {
				yield return null;
			} while ( changeVolumeInProgress );
		}
		changeVolumeInProgress = true;




		float t = 0;

		float volStart = audioSource.volume;
		float volEnd = vol;

		do {

			t += Time.deltaTime;

			// This is a linear fade: going from 0.2 toward 1.0 over 2 seconds, at t = 0.5 the
			// volume is 0.2 + 0.8 * 0.25 = 0.4.
			audioSource.volume = volStart + ( volEnd - volStart ) * ( t / time );
			yield return null;
		} while( t < time );




	
		changeVolumeInProgress = false;


	}

	public bool IsPlaying(){
	
		return audioSource != null && audioSource.isPlaying == true;
	}
	public void PlayEnviroment( SubGameScene scene, float time ){

		scene.StartCoroutine( PlayCoroutineSequence( time ) );

	}
	public IEnumerator PlayCoroutineSequence( float time ){

		// Polls each frame until LoadEnviroment has created the source and its clip is ready or
		// streams, so a fade requested early still waits for the clip.
		bool isLoaded = false;
		do {
			if( audioSource != null && audioSource.clip != null ){
				if( audioSource.clip.isReadyToPlay  || audioSource.clip.loadType == AudioClipLoadType.Streaming ){
					isLoaded = true;
				} 
			}
			yield return null;
		} while( isLoaded == false );



		float progress = 0;
		float startValue = 0;
		audioSource.volume = 0.0f;
		audioSource.Play();

		do {
			Globals.IncrementProgress( ref progress, time );
			// Fades from silence up to the XML volume as progress goes from 0 to 1.
			audioSource.volume = startValue  + ( volume - startValue ) * progress;
			yield return null;
		} while( progress < 1.0f );

	}

	public void Stop( SubGameScene scene, float time ){
		scene.StartCoroutine( StopCoroutineSequence( time ) );
	}
	public IEnumerator StopCoroutineSequence( float time ){
		if( audioSource != null ){
			float progress = 0;
			float startValue = audioSource.volume;
			do {
				Globals.IncrementProgress( ref progress, time );
				audioSource.volume = startValue * ( 1.0f - progress );
				yield return null;
			} while( progress < 1.0f );
			audioSource.Stop();
		}
	}
}
