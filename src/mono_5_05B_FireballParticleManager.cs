/*
 * Creates 120 fireballs at the origin as children. GetFireball returns the first one not in use,
 * or null when all are busy. A fireball is marked in use only once SetStartPosition is called on
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class mono_5_05B_FireballParticleManager : MonoBehaviour
{
	GameObject					fireballPrefab;
	List<mono_5_05B_FireballParticle>	fireballs = new List<mono_5_05B_FireballParticle>();

	private void Awake()
	{
		this.fireballPrefab = Resources.Load<GameObject> ("Prefabs/5_05B_PossessedGrandpa/FireballParticle");
		for(int i=0;i<120;i++)
		{
			GameObject go = (GameObject)GameObject.Instantiate(fireballPrefab, Vector3.zero, Quaternion.identity);
			go.transform.parent = this.transform;
			mono_5_05B_FireballParticle ball = go.GetComponent<mono_5_05B_FireballParticle>();
			fireballs.Add(ball);
		}
	}

	public mono_5_05B_FireballParticle		GetFireball()
	{
		for(int i=0;i<fireballs.Count;i++)
		{
			if(fireballs[i].IsUse() == false)
				return fireballs[i];
		}
		return null;
	}
}
