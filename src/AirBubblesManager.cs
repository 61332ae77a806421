/*
 * Keeps a shared pool of air-bubble objects and emits bubbles from a helper point attached to
 * Bulb-boy. Awake fills the static pool, Start attaches the helper and launches an endless
 * emission loop, and CreateBubble hands each request to the first idle bubble. An exhale coroutine
 * can run alongside the loop; while its exhale flag is set, the loop holds its pauses, so the two
 * never emit at the same time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AirBubblesManager : MonoBehaviour {

	/// <summary>
	/// Static, so every manager shares one pool; each Awake clears the list and refills it with new
	/// bubbles, leaving it filled by the last manager to wake.
	/// </summary>
	public static List<AirBubble> airBubblesList = new List<AirBubble>();
	static public int airBubblesCount = 25;
	GameObject airBubblePrefab;
	Transform bubblesParent = null;

	AnimationsFramework animationsFramework;

	public GameObject helper;
	public Vector3 offsetNieWiadomoPoCo;
	AnimationsFramework animations;		// Jeżeli nie ma world-mode, to np. mothDog startuje animację wykrztuszenia bąbelków
	AnimationsFramework animationsHead;	// Specjalne animations framework dla głowy bulb_boya gdyż posiada nową wersję skina podtrzymującą rybę
	AnimationsFramework animationsFish;
	Spine.Bone bubbleHelper;

	public bool helperBoneBubbles = true;
	// ==========================================================================================
	void Awake()
	{
		if (bubblesParent == null)
		{
			GameObject go = GameObject.Find("AirBubbles");
			if (go != null)
			{
				bubblesParent = go.transform;
			}
		}
		animationsFramework = GetComponent<AnimationsFramework>();

		airBubblePrefab = Resources.Load<GameObject>("Prefabs/Common/AirBubble");
		airBubblesList.Clear();
		for (int i = 0; i < airBubblesCount; i++)
		{
			GameObject newAirBubbleGO = GameObject.Instantiate(airBubblePrefab) as GameObject;
			newAirBubbleGO.transform.parent = bubblesParent;

			// The bubble's mesh renderer sits on this named child of the prefab and is handed to
			// the bubble before the bubble joins the pool.
			GameObject meshGO = newAirBubbleGO.transform.FindChild("spine_3_00C_air_bubble").gameObject;
			AirBubble airBubble = newAirBubbleGO.GetComponent<AirBubble>();
			airBubble.SetMesh(meshGO.GetComponent<MeshRenderer>());
			airBubblesList.Add(airBubble);
		}
	}

	void Start()
	{
		if (Globals.bulbBoy != null)
		{
			StartCoroutine(StartLoopSequenceCooutine());
			if (Application.loadedLevelName == "3_01_SewersLabyrinth")
			{
				animationsHead = Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_head").gameObject.GetComponent<AnimationsFramework>();
				animationsHead.LookForSkeletonAnimation();
				animationsFish = Globals.bulbBoy.transform.FindChild("Mesh").FindChild("spine_3_01_bulbboy_fish2").gameObject.GetComponent<AnimationsFramework>();
				animationsFish.LookForSkeletonAnimation();
			}
			else
			{
				animations = Globals.bulbBoy.animations;
				if (animations != null)
				{
					animations.LookForSkeletonAnimation();
				}
			}

			// The helper is a child of Bulb-boy placed at the configured local offset, so bubbles
			// spawn from a point that follows him.
			helper = new GameObject();
			helper.transform.parent = Globals.bulbBoy.transform;
			helper.name = gameObject.name + "_helperBubbles";
			helper.transform.localPosition = offsetNieWiadomoPoCo;
		}
	}
	public void SetFishHelper()
	{
	}
	// ----------------------------------------------------------------------------------------
	public static void CreateBubble(Vector3 pos, float dx, float d = 0.0f, float bb_z_offset = -0.01f, float multipliyScale = 1f)
	{
		// Takes the first bubble not in use; when all are busy the request is dropped and no new
		// bubble is created.
		for (int i = 0; i < airBubblesCount && i < airBubblesList.Count; i++)
		{
			if (!airBubblesList[i].use)
			{
				airBubblesList[i].StartBubble(pos, dx, d, bb_z_offset, multipliyScale);
				return;
			}
		}
	}

	public bool exhale = false;
	void ExhaleEvent()
	{
		if (bubbleHelper == null) return;
		StartCoroutine(StartExhaleSequenceCooutine());
	}

	/// <summary>
	/// Emits a bubble after each random 0.1–0.2 s pause until 0.5 s of pauses are spent: four
	/// pauses of 0.15 leave 0.35, 0.2, 0.05 and then -0.1, giving four bubbles. Exhale stays set
	/// for another 0.5 s to keep the loop quiet.
	/// </summary>
	IEnumerator StartExhaleSequenceCooutine()
	{
		exhale = true;
		float waitTime = 0.5f;
		do
		{
			float t = UnityEngine.Random.Range(0.1f, 0.2f);
			waitTime -= t;
			yield return new WaitForSeconds(t);
			CreateBubble(helper.transform.position, 0.5f, 0.0f, -0.01f, 1f);
			yield return null;
		}
		while (waitTime > 0);
		yield return new WaitForSeconds(0.5f);
		exhale = false;
	}
	/// <summary>
	/// Petla puszczająca bąbelki w losowych odstępach czasu.
	/// </summary>
	/// <returns></returns>
	IEnumerator StartLoopSequenceCooutine()
	{
		float waitTime = 0f;
		yield return new WaitForSeconds(1.0f);
		while (true)
		{
			// The float overload gives an idle gap of 2–4 s; the do-while keeps waiting while
			// exhale is set, even after the gap has run out.
			waitTime = UnityEngine.Random.RandomRange(2.0f, 4.0f);
			do
			{
				waitTime -= Time.deltaTime;
				yield return null;
			}
			while (waitTime > 0 || exhale);

			if (bubbleHelper == null) break;
			// The integer overload excludes its maximum, so a burst has 4 to 9 bubbles.
			int num = UnityEngine.Random.Range(4, 10);
			for (int i = 0; i < num; i++)
			{
				if (!Globals.bulbBoy.dead)
				{
					// Bubbles appear only while the active animation is unnamed, idle or swim; a
					// burst step under another animation still spends its pause.
					if (Globals.bulbBoy.moveSystem.GetActiveAnimation().skeletonAnimation.AnimationName == null || Globals.bulbBoy.moveSystem.GetActiveAnimation().skeletonAnimation.AnimationName == string.Empty || Globals.bulbBoy.moveSystem.GetActiveAnimation().skeletonAnimation.AnimationName == "idle" || Globals.bulbBoy.moveSystem.GetActiveAnimation().skeletonAnimation.AnimationName == "swim")
					{
						CreateBubble(helper.transform.position, 0.5f, 0.0f, -0.01f, 1f);
					}
				}
				waitTime = UnityEngine.Random.RandomRange(0.1f, 0.25f);
				do
				{
					waitTime -= Time.deltaTime;
					yield return null;
				}
				while (waitTime > 0 || exhale);
			}
			yield return true;
		}
	}

	void Update()
	{
	}
}
