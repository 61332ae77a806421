/*
 * Holds a fixed pool of ten spit particles, instantiated in Awake from a Resources prefab and
 * parented under this object. GetSpitParticle hands out the first particle whose mesh is not
 * currently shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class mono_5_05B_C_SpitParticleManager : MonoBehaviour
{
	private GameObject spitParticlePrefab;

	private List<mono_5_05B_C_SpitParticle> spitParticles = new List<mono_5_05B_C_SpitParticle>();

	private void Awake()
	{
		this.spitParticlePrefab = Resources.Load<GameObject>("Prefabs/5_05B_PossessedGrandpa/SpitParticle");
		for (int i = 0; i < 10; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.spitParticlePrefab);
			gameObject.transform.parent = base.transform;
			this.spitParticles.Add(gameObject.GetComponent<mono_5_05B_C_SpitParticle>());
		}
	}

	private void Start()
	{
	}

	public mono_5_05B_C_SpitParticle GetSpitParticle()
	{
		for (int i = 0; i < this.spitParticles.Count; i++)
		{
			if (!this.spitParticles[i].IsInUse())
			{
				return this.spitParticles[i];
			}
		}
		// Returns null when all ten particles are playing, so every caller must check for null and
		// skip the effect.
		return null;
	}
}
