/*
 * Preloads 250 meat particles from Resources as children. StartParticle hands the position and
 * type to the first particle not in use. When every particle is busy, the request is dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class mono_5_05B_C_MeatParticleManager : MonoBehaviour 
{
	List<mono_5_05B_C_MeatParticle>						particles = new List<mono_5_05B_C_MeatParticle>();
	
	private void	Awake () 
	{
		GameObject prefab = Resources.Load<GameObject>("Prefabs/5_05B_PossessedGrandpa/MeatParticle");
		for(int i=0;i<250;i++)
		{
			GameObject go = (GameObject)GameObject.Instantiate(prefab);
			go.transform.parent = this.transform;
			particles.Add (go.GetComponent<mono_5_05B_C_MeatParticle>());
		}
	}
	
	public mono_5_05B_C_MeatParticle		GetParticle()
	{
		for(int i=0;i<particles.Count;i++)
		{
			if(particles[i].IsInUse() == false)
				return particles[i];
		}
		return null;
	}

	public void			StartParticle(Vector3 pos, int type)
	{
		mono_5_05B_C_MeatParticle p = GetParticle();
		if(p != null)
			p.StartParticle(pos, type);
	}
	
	private void		Update () 
	{
		
	}	
}
