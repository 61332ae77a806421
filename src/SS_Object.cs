/*
 * Names one scene object in the sound XML and lists its animations; the gameObject field is
 * excluded from serialization.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.Audio;
using System.Xml.Serialization;
using System.Collections.Generic;
using Object = UnityEngine.Object;



public class SS_Object{
	[ XmlAttribute( "name" ) ]
	public string name;

	[ XmlIgnore ]
	public GameObject gameObject = null;


	[ XmlArray( "Animations_List" ), 
	  XmlArrayItem ( "Animation" ) ]
	public List< SS_Animation > ss_animations = new List<SS_Animation>();




}
