/*
 * Spawns gas clouds from a fixed pool of 35 at helper points found by name. Each helper then waits
 * 3.2 seconds before it can emit again. Spawning only happens after StartGasParticleManager and
 * before EndGasParticleManager. The end call also switches live clouds to their end mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class mono_5_05B_A_GasParticlesManager : MonoBehaviour {
	public string baseHelperName;

	List<mono_5_05B_A_GasParticle> gasParticles = new List<mono_5_05B_A_GasParticle>();

	GameObject gasPrefab;

	List<GameObject> helpers = new List<GameObject>();
	List<float> helpersTime = new List<float>();

	bool started = false;

	void Awake() {
		// Helpers are named baseHelperName plus 1, 2, 3 … among the first helper's siblings. The
		// search stops at the first missing number.
		GameObject start = GameObject.Find(baseHelperName + "1");
		helpers.Add(start);
		helpersTime.Add(0.0f);
		Transform t = null;
		for (int i = 2; ; ++i) {
			t = start.transform.parent.FindChild(baseHelperName + i);
			if (t != null) {
				helpers.Add(t.gameObject);
				helpersTime.Add(0.0f);
			}
			else {
				break;
			}
		}

		gasPrefab = Resources.Load<GameObject>("Prefabs/5_05B_PossessedGrandpa/GasParticle");
		for (int i = 0; i < 35; ++i) {
			start = (GameObject)GameObject.Instantiate(gasPrefab);
			start.transform.parent = transform;
			gasParticles.Add(start.GetComponent<mono_5_05B_A_GasParticle>());
		}
	}

	mono_5_05B_A_GasParticle GetGasParticle() {
		for (int i = 0; i < gasParticles.Count; ++i) {
			if (gasParticles[i].IsInUse() == false) {
				return gasParticles[i];
			}
		}
		return null;
	}

	/// <summary>
	/// This is a cooldown in seconds, counted down each frame by Update. A helper is usable again
	/// at 0 or below, and all start at 0.
	/// </summary>
	public void ResetHelperTime(int i) {
		helpersTime[i] = 3.2f;
	}

	public void StartGasParticle() {
		if (started == false) {
			return;
		}
		mono_5_05B_A_GasParticle par = GetGasParticle();
		if (par != null) {
			// Up to 20 random picks look for a helper off cooldown. If every pick lands on a
			// cooling helper, no cloud starts even though the pool had one free.
			int idx = Random.Range(0, helpers.Count);
			int c = 0;
			for (c = 0; c < 20; ++c) {
				if (helpersTime[idx] <= 0.0f) {
					break;
				}
				idx = Random.Range(0, helpers.Count);
			}
			if (c < 20) {
				ResetHelperTime(idx);
				par.StartParticle(helpers[idx]);
			}
		}
	}

	public void StartGasParticleManager() {
		started = true;
	}

	public void EndGasParticleManager() {
		for (int i = 0; i < gasParticles.Count; ++i) {
			if (gasParticles[i].IsInUse() == true) {
				gasParticles[i].EndParticle();
			}
		}
		started = false;
	}
	
	void Update() {
		for (int i = 0; i < helpersTime.Count; ++i) {
			helpersTime[i] -= Time.deltaTime;
		}
	}
}
