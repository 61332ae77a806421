/*
 * Sways a dandelion bone through a SkeletonUtilityBone set to Override mode, and bends it when the
 * player character runs through the flower. FixedUpdate adds a slow idle sway, then calls
 * UpdatePassX to build up force while the character crosses the flower's ground x. It then damps
 * the force and bend by 2% each step and writes the summed offsets to the bone position.
 * bbPosition and bbPositionOld carry the character position between steps, so UpdatePassX must run
 * before bbPositionOld is updated.
 */
using UnityEngine;

public class enviroment_1_04F_dandelion : MonoBehaviour {
	
	private Vector3 positionDandelion;
	public GameObject rootGameObject;
	private Vector3 positionGround;
	private Vector3 force, offsetIK;
	
	private Vector3 offset;
	private float amplitude = 0.08f, amplitudeIK=0.02f;
	private float offsetY = 0.2f;
	private float time, time2;
	
	void Start () {
		transform.GetComponent<SkeletonUtilityBone>().mode = SkeletonUtilityBone.Mode.Override;
		transform.GetComponent<SkeletonUtilityBone>().boneName = "bone3";
		transform.GetComponent<SkeletonUtilityBone>().zPosition = false;
		transform.GetComponent<SkeletonUtilityBone>().position = true;
		
		// Expects the bone to sit three levels below the flower root, whose position is the ground
		// point used for all crossing tests.
		rootGameObject = transform.parent.parent.parent.gameObject;
		
		positionGround = rootGameObject.transform.position;
		positionDandelion = transform.position;
		
		// Seeding time with the root's x gives each flower its own sway phase.
		time = positionGround.x;
		
		amplitude *= transform.localScale.x;
		amplitudeIK *= transform.localScale.x;
		offsetY *= transform.localScale.x;

	}
	int activePassX, activePassY;
	Vector3 bbPosition, bbPositionOld;
	private void UpdatePassX (Vector2 bbPos, Vector2 gPos) {
		float range = 1f;
		
		int dir = 0;
		// Moving less than range*deltaTime in one step, which is under 1 unit per second, counts
		// as standing still and cancels any active pass.
		if (Mathf.Abs(bbPosition.x - bbPositionOld.x) > range * Time.deltaTime) {
			if (bbPosition.x - bbPositionOld.x > 0 && bbPosition.x > positionGround.x) {
				// activePassX is set only in the step where the character actually crosses the
				// ground x, moving the same way as dir.
				if (bbPosition.x > positionGround.x && bbPositionOld.x < positionGround.x) {
					activePassX = 1;
				}
				dir = 1;
			}
			
			if (bbPosition.x - bbPositionOld.x < 0 && bbPosition.x < positionGround.x) {
				if (bbPosition.x < positionGround.x && bbPositionOld.x > positionGround.x) {
					activePassX = -1;
				}
				dir = -1;
			}
		} else {
			activePassX = 0;
		}
		
		// Force is added only while the character keeps moving the way it crossed and is within
		// range of the ground point, and otherwise the pass is dropped.
		if (dir != 0  &&  // poruszanie się na lewo lub na prawo
			activePassX == dir &&  // już zaczoł przebijać czi coś
			Vector2.Distance (bbPos, gPos) < range) { 
			if (dir > 0 && bbPosition.x > positionGround.x || 
				dir <0 && bbPosition.x < positionGround.x) { // o ile jest po odpowiedniej stronie kwiatka, licze odległość
				
				float offset = bbPosition.x - positionGround.x;
				
				float newForce = -2 * offset;
				float newForceX, siX;
				
				Vector3 scale = rootGameObject.transform.localScale;
				newForceX = newForce * Mathf.Abs(scale .x);
				
				// siX falls from 1 at the ground point to 0 at distance range: distance 0.5 gives
				// sin(pi/4), about 0.71.
				siX = Mathf.Sin(Mathf.PI/2 *  ((range - Vector2.Distance (bbPos, gPos))/range));
				force.x += newForceX ; 		// ustawiłem płynny bieg za kwiatkiem
				// The clamp keeps the force within 0.21 either way before siX scales it, so the
				// bend fades as the character moves away.
				force.x = Mathf.Clamp (force.x, -0.21f, 0.21f) * siX;	// ale nie może być za duży
			}
		} else { // nie na linii kwiatka lub zbtk daleko, nie licze siły
			dir = activePassX = 0;
		}
	}
	
	void FixedUpdate () {
		time += Time.deltaTime;
		time2 += Time.deltaTime;
		offset.x = amplitude * Mathf.Cos(time);
		offset.y = amplitudeIK * Mathf.Sin(time) - offsetY;
		
		bbPosition = Globals.bulbBoy.transform.position;
		
		Vector2 gPos = new Vector2(positionGround.x, positionGround.y);
		Vector2 flPos = new Vector2(transform.position.x, transform.position.y);
		Vector2 bbPos = new Vector2(bbPosition.x, bbPosition.y);
		
		UpdatePassX(bbPos, gPos);
		
		offsetIK.x += force.x;
		offsetIK.y += force.y;
		
		force *= 0.98f;
		offsetIK *= 0.98f;
		
		// offsetIK.y is overwritten here and tied to the horizontal bend as (1 -
		// cos(offsetIK.x*0.3*pi))/2, so it is 0 when upright. offsetIK.x = 1 gives about 0.21,
		// which lowers the bone as it bends.
		offsetIK.y = (Mathf.Sin( Mathf.PI/2 + offsetIK.x * Mathf.PI * 0.3f )  -1 ) * -0.5f;
		
		// Subtracting offsetIK pushes the bone away from the force direction and down by the bend.
		transform.position = positionDandelion + offset - offsetIK;
		
		bbPositionOld = bbPosition;
	}
}
