/*
 * Emits memory bubbles from a pool of 40 on four independent timers of 2–3 seconds. An expired
 * timer restarts and launches a bubble that uses the timer's index as path id and scale slot.
 * Index 0 is the evil bubble.
 */
using UnityEngine;
using System.Collections.Generic;

public class mono_5_05B_A_MemoryBubbleManager : MonoBehaviour {

	public string bubblesSubname = string.Empty;

	List<mono_5_05B_A_MemoryBubble> bubbles = new List<mono_5_05B_A_MemoryBubble>();

	float[] time = new float[4];
	/// <summary>
	/// One scale factor per timer index, indexed like time.
	/// </summary>
	public float[] scale = new float[4];

	GameObject memoryBubblePrefab;

	void Awake() {
		memoryBubblePrefab = Resources.Load<GameObject>("Prefabs/5_05B_PossessedGrandpa/MemoryBubble");
		int amt = 40;
		for (int i = 0; i < amt; ++i) {
			GameObject qObject = (GameObject)GameObject.Instantiate(memoryBubblePrefab);
			qObject.transform.parent = transform;
			bubbles.Add(qObject.GetComponent<mono_5_05B_A_MemoryBubble>());
		}

		for (int i = 0; i < time.Length; ++i) {
			RandomTime(i);
		}
	}

	void Start () {
	
	}

	mono_5_05B_A_MemoryBubble GetMemoryBubble() {
		for (int i = 0; i < bubbles.Count; ++i) {
			if (bubbles[i].IsInUse() == false) {
				return bubbles[i];
			}
		}

		return null;
	}

	void RandomTime(int i) {
		time[i] = Random.Range(2.0f, 3.0f);
	}

	void Update() {
		int amt = time.Length;
		// A non-empty subname limits emission to timers 0 and 1, that is, the evil path and path
		// 1.
		if (bubblesSubname != string.Empty) {
			amt = 2;
		}
		for (int i = 0; i < amt; ++i) {
			time[i] -= Time.deltaTime;
			if (time[i] < 0.0f) {
				RandomTime(i);
				mono_5_05B_A_MemoryBubble memoryBubble = GetMemoryBubble();
				// When all 40 bubbles are busy, the timer still resets and that launch is skipped.
				if (memoryBubble != null) {
					memoryBubble.StartMemoryBubble(i, i == 0, scale[i], bubblesSubname);
				}
			}
		}
	}
}
