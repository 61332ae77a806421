/*
 * Preloads 20 blood particles from Resources as children. StartParticle gives the position to the
 * first particle not in use, found by a linear scan. When all 20 are busy, the request is dropped
 * without effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class mono_5_05B_BloodParticleManager : MonoBehaviour 
{
	List<mono_5_05B_BloodParticle>						particles = new List<mono_5_05B_BloodParticle>();

	private void	Awake () 
	{
		GameObject prefab = Resources.Load<GameObject>("Prefabs/5_05B_PossessedGrandpa/BloodParticle");
		for(int i=0;i<20;i++)
		{
			GameObject go = (GameObject)GameObject.Instantiate(prefab);
			go.transform.parent = this.transform;
			particles.Add (go.GetComponent<mono_5_05B_BloodParticle>());
		}
	}

	public mono_5_05B_BloodParticle		GetParticle()
	{
		for(int i=0;i<particles.Count;i++)
		{
			if(particles[i].IsInUse() == false)
				return particles[i];
		}
		return null;
	}

	public void			StartParticle(Vector3 pos)
	{
		mono_5_05B_BloodParticle p = GetParticle();
		if(p != null)
			p.StartParticle(pos);
	}

	private void		Update () 
	{
	
	}

}
