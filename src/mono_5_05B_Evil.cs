/*
 * Flies a spawned object out toward bulb boy and then chases him. First it eases 6 units along the
 * starting direction to bulb boy while its scale eases from 1 to 2. Then a second coroutine
 * resamples the target once per second, and the object moves toward it at 1 unit per second.
 * Update clears the chase within 1.5 XY units of the head helper, and destroys the object once the
 * active subscene is not the main scene.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05B_Evil : MonoBehaviour 
{
	AnimationsFramework					animations;
	Vector3								target;
	bool								chaseInProgress = false;

	private void Awake()
	{
		this.animations = this.transform.FindChild ("spine_5_05B_evil").GetComponent<AnimationsFramework>();
	}

	private void Start()
	{
		StartCoroutine(InitialFlySequenceCoroutine());
	}

	private IEnumerator InitialFlySequenceCoroutine()
	{
		animations.StartAnimation("simple_mix", true);
		Vector3 scale = Vector3.one;

		Vector3 start = this.transform.position;
		// The direction is fixed at spawn and z is zeroed after normalising, so the flat vector
		// can be shorter than one.
		Vector3 dir = (Globals.bulbBoy.transform.position - this.transform.position).normalized;
		dir.z = 0.0f;

		float progress = 0.0f;
		do
		{
			Globals.IncrementProgress(ref progress, 0.5f);

			this.transform.position = start + iTween.easeOutSine(0, 6.0f, progress)*dir;
			scale.x = scale.y = scale.z = iTween.easeInSine(1.0f, 2.0f, progress);
			this.transform.localScale = scale;

			yield return null;
		}
		while(progress < 1.0f);

		chaseInProgress = true;
		StartCoroutine( ChaseBulbBoySequenceCoroutine() );

		Vector3 pos = transform.position;
		do 
		{
			// Because the target is sampled only once per second, the chase heads toward where
			// bulb boy was rather than where he is.
			dir = (target - transform.position).normalized;
			dir.z = 0.0f;
			pos += dir * Time.deltaTime * 1.0f;
			transform.position = pos;
			yield return null;
		}
		while(chaseInProgress);
	}

	private IEnumerator ChaseBulbBoySequenceCoroutine()
	{
		do 
		{
			target = Globals.bulbBoy.transform.position;
			yield return new WaitForSeconds(1.0f);
		}
		while(chaseInProgress);
	}

	private void Update()
	{
		SubGameScene scene = GameSceneManager.actualSubScene;
		if(scene != GameSceneManager.mainScene)
		{
			Destroy(this.gameObject);
			return ;
		}

		float distance = 1.5f;

		// Clearing the flag ends both chase loops, and the object stays where it stopped.
		if(chaseInProgress == true && Globals.Vector3DistanceXY(Globals.bulbBoy.GetHeadHelper().transform.position, transform.position) < distance)
			chaseInProgress = false;
	}
}
