/*
 * Turns on a sound-design debug overlay when a file named "sdm" exists in the working directory.
 * It then attaches one floating label per GameObject for each animation or clip start it is told
 * about. Every event method returns early while the mode is off, which matters because the label
 * lists are only created when it is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class SoundDesignMode {

	public bool soundDesigning = false;
	public List<SDM_AnimationText> animationSpawns;
	public List<SDM_ClipText> soundsSpawns;




	public SoundDesignMode(){

		if( File.Exists( "sdm")){
			soundDesigning = true;
			animationSpawns = new List<SDM_AnimationText>();
			soundsSpawns = new List<SDM_ClipText>();
		}
	}


	public void DebugXML(){
	}

	string GetSoundName( string n ){
		// Drops the last four characters, so "step.wav" gives "step"; a string shorter than four
		// characters throws.
		return n.Substring(0, n.Length - 4);
	}
	string GetSoundFile( string n ){
		if( n == "Organic_deflate" ){
			return n + ".mp3";
		}
		return n + ".wav";

	}
	/// <summary>
	/// Must be run with StartCoroutine. The notice stays on screen for two seconds and is then
	/// removed by matching the same text.
	/// </summary>
	public IEnumerator SaveDefaultXML(){
		SDM_InformationsText.AddInformation( "Default XML saved" );

		Globals.soundSystem.defaultSoundsXML.SaveDefaultXML();
		yield return new WaitForSeconds( 2.0f );

		SDM_InformationsText.RemoveInformation( "Default XML saved" );
	}

	public void ClearInformationsList(){

	}

	public void StartInformationsEvent( GameObject go ){
		if( soundDesigning == false ) return;
		go.AddComponent<SDM_InformationsText>();
	}
	public void ClipStartEvent( GameObject go, AudioSource a ){
		if( soundDesigning == false ) return;


		SDM_ClipText ct = go.GetComponent<SDM_ClipText>();
		if( ct == null ){
			ct = go.AddComponent<SDM_ClipText>();
			soundsSpawns.Add( ct );
		}

		ct.SetClipSource( a );


	}

	public void AnimationStartEvent( AnimationsFramework af, Spine.Animation a, Spine.AnimationState state, bool loop ){

		if( soundDesigning == false ) return;


		SDM_AnimationText sdm_at = af.gameObject.GetComponent<SDM_AnimationText>();
		if( sdm_at == null ){
			sdm_at = af.gameObject.AddComponent<SDM_AnimationText>();
			animationSpawns.Add( sdm_at );
		}
		sdm_at.SetSpineAnimation( af, a, state, loop );

	}

}
