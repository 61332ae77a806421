/*
 * Plays a breath puff at the camera's position every 5 s while the fridge sub-scene is shown.
 */
using UnityEngine;
using System.Collections;

public class mono_1_05B_C_Steam : MonoBehaviour {

	private AnimationsFramework animations;



	private void Awake()
	{
		animations = GetComponent<AnimationsFramework>();
	}


	private void Start()
	{
		StartCoroutine(IdleSequenceCoroutine());
	}


	private IEnumerator IdleSequenceCoroutine()
	{
		float time = 0.0f;
		SubGameScene fridgeScene			= GameSceneManager.GetSceneWithName("Subroom_C_Fridge");

		while (true) {
			// The timer keeps counting down in other sub-scenes, so a puff plays on the first
			// frame back in the fridge if 5 s have passed.
			time -= Time.deltaTime;

			if (GameSceneManager.actualSubScene == fridgeScene && time < 0.0f) {
				time = 5.0f;
				// Takes X and Y from the camera and keeps its own Z.
				transform.position = Globals.Vector3WithZ(Camera.main.transform.position, transform.position.z);
				// The integer Range(0, 3) gives 0 to 2, so the names are breath1 to breath3.
				animations.StartAnimation("breath" + (UnityEngine.Random.Range(0, 3) + 1), false, 0, true);
			}
		
			yield return null;
		}
	}

}
