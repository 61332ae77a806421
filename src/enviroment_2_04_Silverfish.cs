/*
 * Runs a small wandering creature in 2D around the point where it spawned. A coroutine idles until
 * the static activated flag is true and then waits a random 0 to 4 seconds. After that, each frame
 * it turns the heading toward a random point on a 2-unit circle around the spawn, moves along that
 * heading, and bends headBone and tailBone to match. Speed and turn rate rise while the main
 * scene's poopess reference is non-null. When that reference is null, the creature alternates
 * between walk and idle at random intervals. Entering or leaving a 2D trigger hides or shows the
 * child named Mesh.
 */
using System.Collections;
using UnityEngine;

public class enviroment_2_04_Silverfish : MonoBehaviour
{
	/// <summary>
	/// Static, so one flag is shared by every instance; each Awake resets it to false, and the
	/// movement coroutine stays parked until something sets it true.
	/// </summary>
	public static bool activated = false;
	
	[HideInInspector]
	public GameObject headBone;
	[HideInInspector]
	public GameObject tailBone;
	
	private float time;
	private AnimationsFramework animations;
	private Vector3 breedingPosition;
	
	public GameObject objectWithCollider; // We need an object with collider to get callback OnTriggerEnter and OnTriggerExit
	
	public float silverfishSpeed = 3.5f;
	public float silverfishangleSpeed = 3.5f;
	
	private Vector3 startPosition;
	private Vector3 targetPosition;
	private GameObject target;
	
	private void Awake()
	{
		animations = GetComponent<AnimationsFramework>();
		
		activated = false;
	}
	
	// Use this for initialization
	private void Start()
	{
		breedingPosition = transform.position;
		StartCoroutine(LogicSequenceCoroutine());
	}
	
	private IEnumerator LogicSequenceCoroutine()
	{
		startPosition = breedingPosition;
		NewTarget();
		
		// Each instance gets its own pace within ±20% of the configured value, e.g. 3.5 becomes
		// anything from 2.8 to 4.2.
		float speed = silverfishSpeed * Random.RandomRange(0.8f, 1.2f);
		float angleSpeed = silverfishangleSpeed * Random.RandomRange(0.8f, 1.2f);
		
		
		float angle = 0f;
		float angleOld = 0f;
		float angleOld2 = 0f;
		
		Vector3 positionOld = startPosition;
		Vector3 position = startPosition;
		
		// Logic of animation start and stop
		float time = 0f;
		float timeRun = Random.RandomRange(0.2f, 2f);
		
		// Used for when silverfish see Poopess
		float multiplier = 1;

		do
		{
			yield return null;
		} while (!activated);
		
		// Trick to start when player pass 8th scene
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 4f));
		
		animations.StartAnimation("walk", true, 0, true);

		while (true)
		{
			// The heading is measured from the leg's start point, not the current position, so it
			// stays fixed for a whole leg; Atan2 returns radians in -π..π.
			float targetAngle = Mathf.Atan2(targetPosition.y - startPosition.y, targetPosition.x - startPosition.x);
			
			// Check if Poopess is screaming
			var screaming = GameSceneManager.mainScene.GetComponent<scene_2_04_Main>().poopess != null;
			if (screaming)
			{
				multiplier = 2.5f;
			}
			else
			{
				// After a scream the boost decays by 1 per second, e.g. from 2.5 back to the floor
				// of 1 in 1.5 seconds.
				multiplier -= Time.deltaTime * 1f;
				if (multiplier < 1f) { multiplier = 1f; };
			}
			
			bool towardAngle = true;
			// The angle turns at a constant rate until it is within 0.02 rad, then snaps; values
			// are compared directly, so going from near π to near -π turns through zero.
			// towardAngle is true only on frames where it has locked on.
			if (Mathf.Abs(targetAngle - angle) > 0.02f)
			{
				towardAngle = false;
				if (targetAngle > angle)
				{
					angle += Time.deltaTime * angleSpeed * multiplier;
				}
				else
				{
					angle -= Time.deltaTime * angleSpeed * multiplier;
				}
			}
			else
			{
				angle = targetAngle;
			}

			Vector3 euler = Vector3.zero;

			// Quaternion.EulerAngles takes radians, so the head is turned by the heading plus a
			// half turn.
			euler.z = angle + Mathf.PI;
			headBone.transform.rotation = Quaternion.EulerAngles(euler);

			// The tail bend is three times the heading change since the previous frame, so it
			// straightens once the heading stops changing.
			euler.z = (angleOld - angle) * 3f;
			tailBone.transform.rotation = Quaternion.EulerAngles(euler);  
			
			position.x += Time.deltaTime * speed * Mathf.Cos(angle) * multiplier;
			position.y += Time.deltaTime * speed * Mathf.Sin(angle) * multiplier;

			transform.position = position;
			
			// A new leg starts from the current position when the target is within 1 unit, or once
			// the heading has locked and the creature has strayed more than 2 units from its
			// spawn.
			if (Vector3.Distance(position, targetPosition) < 1f
				|| (towardAngle && Vector3.Distance(position, breedingPosition) > 2f))
			{
				startPosition = position;
				NewTarget();
			}
			
			if (screaming == false)
			{
				time += Time.deltaTime;
				// Pauses happen only while calm; the idle wait of 1 to 4 seconds is cut short as
				// soon as screaming starts, and walk resumes on layer 0.
				if (time > timeRun)
				{
					// Nowy czas do biegu
					timeRun = Random.RandomRange(0.2f, 2f);
				
					animations.StopAnimations(0);
					animations.StartAnimation("idle", true, 1, true);
					
					float timeToWait = Random.RandomRange(1f, 4f);
					do
					{
						timeToWait -= Time.deltaTime;
						yield return null;
						screaming = GameSceneManager.mainScene.GetComponent<scene_2_04_Main>().poopess != null;
					} while(timeToWait > 0 && !screaming);

					animations.StopAnimations(1);
					animations.StartAnimation("walk", true, 0, true);
					time = 0f;
				}
			}
			
			angleOld = angle;
			positionOld = position;
			
			yield return null;
		}
	}

	/// <summary>
	/// Picks a random point on a circle of radius 2 around the spawn at the spawn's depth, e.g. a =
	/// π/2 gives spawn + (0, 2).
	/// </summary>
	private void NewTarget()
	{
		float r = 2f;
		float a = Random.RandomRange(0f, Mathf.PI * 2f);
		
		targetPosition.x = breedingPosition.x + r * Mathf.Cos(a);
		targetPosition.y = breedingPosition.y + r * Mathf.Sin(a);
		targetPosition.z = breedingPosition.z;
	}
	
	void OnTriggerEnter2D(Collider2D hit) {
		transform.FindChild("Mesh").gameObject.SetActive(false);
	}
	
	void OnTriggerExit2D(Collider2D hit) {
		transform.FindChild("Mesh").gameObject.SetActive(true);
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
