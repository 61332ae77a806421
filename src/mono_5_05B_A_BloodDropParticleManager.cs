/*
 * Keeps a fixed pool of five blood drops under this object, created in Awake from a Resources
 * prefab. StartParticle hands the position to the first drop whose renderer is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class mono_5_05B_A_BloodDropParticleManager : MonoBehaviour {
	List<mono_5_05B_A_BloodDropParticle> particles = new List<mono_5_05B_A_BloodDropParticle>();

	void Awake() {
		GameObject prefab = Resources.Load<GameObject>("Prefabs/5_05B_PossessedGrandpa/BloodDropPrefab");
		for (int i = 0; i < 5; ++i) {
			GameObject qObject = (GameObject)GameObject.Instantiate(prefab);
			qObject.transform.parent = transform;
			particles.Add(qObject.GetComponent<mono_5_05B_A_BloodDropParticle>());
		}
	}

	/// <summary>
	/// A linear scan returns the first idle drop, or null when all five are busy.
	/// </summary>
	public mono_5_05B_A_BloodDropParticle GetParticle() {
		for (int i = 0; i < particles.Count; ++i) {
			if (particles[i].IsInUse() == false) {
				return particles[i];
			}
		}
		return null;
	}
		
	public void StartParticle(Vector3 pos) {
		mono_5_05B_A_BloodDropParticle par = GetParticle();
		// With the pool exhausted the request is dropped silently and not queued.
		if (par != null) {
			par.StartParticle(pos);
		}
	}

	void Update() {
	
	}
}
