/*
 * Moves one pooled particle from radius 20 inward along a fixed angle and shrinks it as it goes.
 * StartParticle marks it used and picks a random angle, rotation, animation and speed. Update
 * pulls it in each frame until the radius drops below 1, and StopParticle then hides it and frees
 * it for mono_4_00C_ParticleManager to reuse.
 */
using UnityEngine;

public class mono_4_00C_Particle : MonoBehaviour {

    public bool used = false; // instance is used in game

    private AnimationsFramework animations;
   
    Vector3 pos = Vector3.zero; // position of instance when when using
    Vector3 scale = Vector3.zero;
    private float radius; // distance from center
    private float radiusStart = 20.0f;
    private float angle; // particle circular placement angle
    private float scaleStart = 1.0f;
    private float scaleTarget = 0.45f;
    private float speedStart = 12.9f;
    private float speed; // speed of particle moving towards center

	void Awake () {
        animations = GetComponent<AnimationsFramework>();
        GetComponent<MeshRenderer>().enabled = false;
        pos = transform.position;
    }
	
	void Start () {
	
	}

    public void StartParticle(Vector3 center) {
        used = true;

        radius = radiusStart;
        angle = Random.Range(0.0f,Mathf.PI*2.0f);

        Vector3 rotationEuler = new Vector3(0.0f, 0.0f, Random.Range(0.0f, 360.0f));
        transform.rotation = Quaternion.Euler(rotationEuler);

        animations.meshRenderer.enabled = true;
        // Integer Random.Range excludes its maximum, so particle1 plays 60% of the time and
        // particle2 to particle5 share the rest.
        if (Random.Range(0, 100) < 60) {
            animations.StartAnimation("particle1",true,0,true);
        }
        else {
            animations.StartAnimation("particle" + Random.Range(2, 6), true, 0, true);
        }

        // Gives a speed between 11.61 and 14.19 units per second, so the trip from radius 20 to
        // below 1 takes about 1.3 to 1.6 s.
        speed = Random.Range(speedStart*0.9f,speedStart*1.1f);
    }

    public void StopParticle() {
        animations.StopAnimations(-1);
        used = false;
        animations.meshRenderer.enabled = false;
    }

	void Update () {
        if (used) {
            radius -= speed*Time.deltaTime;
            // x and y lie on a circle around the world origin, while z keeps the value stored in
            // Awake.
            pos.x = radius*Mathf.Cos(angle);
            pos.y = radius*Mathf.Sin(angle);
            transform.position = pos;

            // Scale changes linearly with radius: radius 20 gives 1.0, radius 10 gives 1 -
            // (-0.55)(-0.5) = 0.725, and radius 0 would give 0.45.
            scale.x = scale.y = scale.z = 
                scaleStart - (scaleTarget - scaleStart)*(radius - radiusStart)/radiusStart;
            transform.localScale = scale;

            if (radius < 1.0f) StopParticle();
        }
      
	}
}
