/*
 * Owns a pool of 10 explosion particles created in Awake from a Resources prefab and parented to
 * this object. StartParticle uses the first free one, or does nothing and returns null when all 10
 * are busy. A static earthworm reference is cleared in Awake and fetched again in Update while it
 * is null.
 */
using UnityEngine;
using System.Collections.Generic;

public class mono_3_04B_ExplosionsParticleManager : MonoBehaviour
{
	public static npc_3_04B_Earthworm earthworm = null;
	List<mono_3_04B_ExplosionsParticle> particles = new List<mono_3_04B_ExplosionsParticle>();
	
	void Awake ()
	{
		earthworm = null;
		
		GameObject prefabEffect = Resources.Load <GameObject> ("Prefabs/3_04B_Earthworm/ExplosionsParticle");
		
		for (int i = 0; i != 10; ++i)
		{
			GameObject obj = GameObject.Instantiate<GameObject> (prefabEffect);
			obj.transform.parent = transform;
			particles.Add (obj.GetComponent<mono_3_04B_ExplosionsParticle>());
		}
	}
	
	public mono_3_04B_ExplosionsParticle GetParticle ()
	{
		// Scans in list order, so lower-index particles are reused first.
		for (int i = 0; i != particles.Count; ++i)
		{
			if (!particles[i].IsInUse ())
				return particles[i];
		}
		
		return null;
	}
	
	public mono_3_04B_ExplosionsParticle StartParticle (Vector3 pos)
	{
		mono_3_04B_ExplosionsParticle p = GetParticle ();
		if (p != null)
			p.StartParticle (pos);
		
		return p;
	}
	
	void Update ()
	{
		if (earthworm == null)
			earthworm = GameSceneManager.mainScene.npcs["Earthworm"].GetComponent<npc_3_04B_Earthworm>();
	}
}
