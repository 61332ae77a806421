/*
 * Holds a sound hierarchy that XmlSerializer maps to and from Sound_Hierarchy XML. It fills the
 * hierarchy in as animated objects register, building a default subroom list the first time one is
 * needed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("Sound_Hierarchy")]
public class DefaultSoundsXML
{	
	[XmlArray("Subrooms_List")]
	[XmlArrayItem("Subroom")]
	public List<SS_Subroom> subroomsHierarchy = null;

	[XmlArray("Manuals_List")]
	[XmlArrayItem("Manual")]
	public List<SS_Manual> manualsHierarchy = null;
	
	public DefaultSoundsXML()
	{
	}

	public void RegisterDefaultAnimations(AnimationsFramework af)
	{
		// Objects with no parent are not registered.
		if(!af.gameObject.transform.parent)
		{
			return;
		}

		// Built lazily, once: one subroom per scene in GameSceneManager.scenes, named after its
		// GameObject and given a single empty environment.
		if(subroomsHierarchy == null)
		{
			subroomsHierarchy = new List<SS_Subroom>();
			foreach(SubGameScene gs in GameSceneManager.scenes)
			{
				SS_Subroom newSubroom = new SS_Subroom();
				newSubroom.name = gs.gameObject.name;

				SS_Enviroment newEnv = new SS_Enviroment();

				newSubroom.ss_eviroments.Add( newEnv );
				subroomsHierarchy.Add( newSubroom );
			}
		}

		if(manualsHierarchy == null)
		{
			manualsHierarchy = new List<SS_Manual>();
		}

		SS_Subroom subroom = SoundsXML.GetSubroomWithGameObject(af.gameObject, subroomsHierarchy); // Getters que buscam na hierarquia
		SS_Object obj = SoundsXML.AddObjectWithName(subroom, af.gameObject);
		if(obj != null)
			obj.ss_animations = SoundsXML.GetSoundAnimationsList(af);
	}

	public void SaveDefaultXML()
	{
	}

}
