/*
 * Pools the particle children named spine_4_00C_particle1, 2 and so on. Every 0.1 to 0.3 seconds
 * it starts one or two particles that are not in use; when all are busy, none starts that round.
 */
using UnityEngine;
using System.Collections.Generic;

public class mono_4_00C_ParticleManager : MonoBehaviour {

    float time;

    List<mono_4_00C_Particle> particles = new List<mono_4_00C_Particle>();

	void Awake () {
        Transform particleTransform;
        int index = 1;
        // The scan ends at the first missing index, so children after a gap in the numbering are
        // never pooled.
        do {
            particleTransform = transform.FindChild("spine_4_00C_particle" + index);
            if (particleTransform != null) particles.Add(particleTransform.GetComponent<mono_4_00C_Particle>());
            index++;
        }
        while (particleTransform != null);
	}

    mono_4_00C_Particle GetParticle() {
        for (int i = 0; i < particles.Count; i++) {
            if (!particles[i].used) return particles[i];
        }
        return null;
    }
	
	void Update () {
        time -= Time.deltaTime;
        if (time < 0.0f) {
            time = Random.Range(0.1f, 0.3f);
            // The bound is rolled again on each pass: the first pass always runs and the second
            // runs half the time, giving one or two particles.
            for (int i = 0; i < Random.Range(1,3); i++) {
                mono_4_00C_Particle particle = GetParticle();
                if (particle) {
                    particle.StartParticle(transform.position);
                }
            }
        }
	}
}
