/*
 * Holds one named animation's sound clips, as read from XML, and plays them when the animation
 * starts. A clip with probability 1 always plays, while all the other clips share a single random
 * roll.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.Audio;
using System.Xml.Serialization;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class SS_Animation {

	[ XmlAttribute( "name" ) ]
	public string name;

	[ XmlIgnore ]
	public int trackIndex = -1;

	[ XmlIgnore ]
	public SS_Object ssObject;

	[ XmlArray( "Clips_List" ), 
	  XmlArrayItem ( "Clip" ) ]
	public List< SS_Clip > ss_clips = new List<SS_Clip>();	

	public void Stop( MonoBehaviour mb ){
		foreach( SS_Clip ss_clip in ss_clips ){
			ss_clip.Stop( mb );
		}
	}


	public void Play( AnimationsFramework af, bool fromloop, int track ){

		trackIndex = track;

		float r = Random.Range( 0.0f, 1.0f );
		float p = 0;

		foreach( SS_Clip ss_clip in ss_clips ){
			if( ss_clip.probability == 1 ){
				ss_clip.Play( af, fromloop, 1.0f );
				continue;
			}
			// Each clip owns the open slice (p, p + probability); with probabilities 0.3 then 0.5
			// and r = 0.6, the first slice (0, 0.3) misses and the second slice (0.3, 0.8) plays.
			if( r > p && r < ( p + ss_clip.probability ) ){
				ss_clip.Play( af, fromloop, 1.0f );
			}
			p += ss_clip.probability;
		}
	}
}
