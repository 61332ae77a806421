/*
 * Eight teeth, lying between nine gap helpers, crush or push the player. A coroutine plays
 * per-tooth animations on tracks 0–7 in patterns chosen by Grandpa2's attackLevel. The animation
 * events "startN", "hitN" and "raiseN" set tooth N's state. Each frame, Update tests the player
 * against every tooth. A StartHit tooth kills on a near-centre contact and pushes otherwise, a
 * Hitted tooth pushes, and a risen tooth does nothing. A kill sets crushed, which ends all later
 * checks.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05B_A_Teeth : MonoBehaviour {
	
	/// <summary>
	/// Holds the hit zone of one tooth and the phase the animation events put it in. New teeth
	/// start in Rise.
	/// </summary>
	class Tooth {
		public enum State {
			StartHit,
			Hitted,
			Rise
		}

		/// <summary>
		/// A one-based tooth number, the same one used in the "ToothCollider" name.
		/// </summary>
		public int idx = -1;
		public Vector3 position;
		public float width;
		public State state;

		public Tooth(Vector3 pos, float w, int _idx) {
			idx = _idx;
			position = pos;
			width = w;
			Raise();
		}


		public void StartHit() {
			state = State.StartHit;
		}

		public void Hit() {
			state = State.Hitted;
		}

		public void Raise() {
			state = State.Rise;
		}
	}

	npc_5_05B_Grandpa2 grandpa;

	AnimationsFramework animations;

	/// <summary>
	/// Nine gap markers bound eight teeth: tooth i lies between gaps i and i+1.
	/// </summary>
	GameObject[] gapHelpers = new GameObject[9];
	Tooth[] teeth = new Tooth[8];

	bool crushed = false;
	/// <summary>
	/// Margins added around the Gap1–Gap9 rectangle before the per-tooth checks.
	/// </summary>
	float borderX = 0.5f;
	float borderY = 0.5f;

	bool crashInProgress = false;

	void Awake() {
		animations = GetComponent<AnimationsFramework>();
		for (int i = 1; i <= 9; ++i) {
			gapHelpers[i - 1] = transform.FindChild("Helpers").FindChild("Gap" + i).gameObject;
		}
		
		for (int i = 1; i < 9; ++i) {
			// The tooth centre is the midpoint of its two gaps, and width is 0.9 of their x
			// spacing. With gaps at x 0 and 2, the centre is 1 and the width is 1.8, so a player x
			// from -0.8 to 2.8 counts as over the tooth.
			Vector3 pos = 0.5f * (gapHelpers[i].transform.position + gapHelpers[i - 1].transform.position);
			float tmpWidth = 0.9f * (gapHelpers[i].transform.position.x - gapHelpers[i - 1].transform.position.x);
			GameObject go = new GameObject();
			go.name = "ToothCollider" + i;
			go.transform.parent = this.gameObject.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.position = pos;
			teeth[i - 1] = new Tooth(pos, tmpWidth, i);
		}		
	}

	void Update () {
		if (crushed == true) {
			return;
		}
		Vector3 bulbPosition = Globals.bulbBoy.transform.position;
		// The player must lie between Gap1.x-0.5 and Gap9.x+0.5, and between Gap1.y-0.5 and
		// Gap9.y+0.5.
		if (bulbPosition.x > gapHelpers[0].transform.position.x - borderX) {
			if (bulbPosition.x < gapHelpers[8].transform.position.x + borderX) {
				if (bulbPosition.y > gapHelpers[0].transform.position.y - borderY) {
					if (bulbPosition.y < gapHelpers[8].transform.position.y + borderY) {
						for (int i = 0; i < 8; ++i) {
							// Matching uses the full width on each side of the centre, so
							// neighbouring zones overlap and more than one tooth can act in the
							// same frame.
							if (Mathf.Abs(bulbPosition.x - teeth[i].position.x) < teeth[i].width) {
								bool isPush = false;
								if (teeth[i].state == Tooth.State.Hitted) {
									isPush = true;
								}
								if (teeth[i].state == Tooth.State.StartHit) {
									// The kill zone is two thirds of the match distance. With
									// width 1.8, contact within 1.2 of the centre crushes, and 1.2
									// to 1.8 pushes.
									if (Mathf.Abs(bulbPosition.x - teeth[i].position.x) < teeth[i].width * 0.667f) {
										Globals.StartCoroutineWithCursorManagement(this, CrashSequenceCoroutine());
										crushed = true;
										break;
									}
									else {
										isPush = true;
									}
								}
								if (isPush == true) {
									if (Globals.bulbBoy.dead == false && crushed == false) {
										// Velocity is cleared first, so the impulse alone sets the
										// new motion.
										Globals.bulbBoy.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
										// The impulse scales with frame time and move direction.
										// Left of the tooth it flips and grows by 1.25: deltaTime
										// 0.02 and direction 1 give 0.4, or -0.5 from the left.
										float v = 20.0f * Time.deltaTime * Globals.bulbBoy.moveSystem.direction;
										if (bulbPosition.x < teeth[i].position.x) {
											v *= -1.25f;
										}
										Globals.bulbBoy.GetComponent<Rigidbody2D>().AddForce(new Vector2(v, 0.0f), ForceMode2D.Impulse);
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	IEnumerator CrashSequenceCoroutine() {
		// This guard keeps the death sequence from running twice.
		if (crashInProgress == true) {
			yield break;
		}
		crashInProgress = true;
		Globals.bulbBoy.StopMove();
		// Removing the Rigidbody2D and disabling the collider take the player out of physics, so
		// the 7° tilt and the "death_crash" pose hold until game over starts.
		Destroy(Globals.bulbBoy.GetComponent<Rigidbody2D>());
		Globals.bulbBoy.GetComponent<CircleCollider2D>().enabled = false;
		Globals.bulbBoy.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 7));
		((MoveRollComponent)Globals.bulbBoy.moveSystem).moveRotation = 0.0f;
		Globals.bulbBoy.dreamHints.CancelDreamHint();
		Globals.bulbBoy.animations.StartAnimation("death_crash", false, 0, true);
		yield return new WaitForSeconds(Globals.bulbBoy.animations.DurationToAnimationEnd(0));
		StartCoroutine(Globals.bulbBoy.StartGameOverSequenceCoroutine());
	}

	bool teethInProgress;
	
	/// <summary>
	/// Ignored while the sequence runs, so only one attack loop exists.
	/// </summary>
	public void StartTeeth() {
		if (teethInProgress == false) {
			StartCoroutine(AnimationSequenceCoroutine());
		}
	}
	
	IEnumerator AnimationSequenceCoroutine() {
		teethInProgress = true;
		
		yield return new WaitForSeconds(0.2f);
		
		// Event number N maps to array index N-1. The teeth must already exist, which Awake
		// ensures.
		animations.AddEventCallback("start1", teeth[0].StartHit);
		animations.AddEventCallback("start2", teeth[1].StartHit);
		animations.AddEventCallback("start3", teeth[2].StartHit);
		animations.AddEventCallback("start4", teeth[3].StartHit);
		animations.AddEventCallback("start5", teeth[4].StartHit);
		animations.AddEventCallback("start6", teeth[5].StartHit);
		animations.AddEventCallback("start7", teeth[6].StartHit);
		animations.AddEventCallback("start8", teeth[7].StartHit);

		animations.AddEventCallback("hit1", teeth[0].Hit);
		animations.AddEventCallback("hit2", teeth[1].Hit);
		animations.AddEventCallback("hit3", teeth[2].Hit);
		animations.AddEventCallback("hit4", teeth[3].Hit);
		animations.AddEventCallback("hit5", teeth[4].Hit);
		animations.AddEventCallback("hit6", teeth[5].Hit);
		animations.AddEventCallback("hit7", teeth[6].Hit);
		animations.AddEventCallback("hit8", teeth[7].Hit);

		animations.AddEventCallback("raise1", teeth[0].Raise);
		animations.AddEventCallback("raise2", teeth[1].Raise);
		animations.AddEventCallback("raise3", teeth[2].Raise);
		animations.AddEventCallback("raise4", teeth[3].Raise);
		animations.AddEventCallback("raise5", teeth[4].Raise);
		animations.AddEventCallback("raise6", teeth[5].Raise);
		animations.AddEventCallback("raise7", teeth[6].Raise);
		animations.AddEventCallback("raise8", teeth[7].Raise);

		grandpa = GameSceneManager.mainScene.npcs["Grandpa2"].GetComponent<npc_5_05B_Grandpa2>();

		// Half speed applies to all tracks until a level-2 pass sets 0.6. No case sets it back.
		animations.SetTimeScale(0.5f);
		do {
			// Track i always plays the animation named i+1, so track, animation and event numbers
			// all refer to the same tooth.
			switch (grandpa.attackLevel) {
				case 1: {
					animations.StartAnimation("1", false, 0);
					animations.StartAnimation("2", false, 1);
					animations.StartAnimation("5", false, 4);
					animations.StartAnimation("6", false, 5);
					yield return new WaitForSeconds(3.0f);
					animations.StartAnimation("3", false, 2);
					animations.StartAnimation("4", false, 3);
					animations.StartAnimation("7", false, 6);
					animations.StartAnimation("8", false, 7);
					yield return new WaitForSeconds(3.0f);
					break;
				}
				
				case 2: {
					animations.SetTimeScale(0.6f);
					// A sweep from tooth 8 down to tooth 1, 0.55 s apart.
					for (int i = 7; i >= 0; --i) {
						animations.StartAnimation((i + 1).ToString(), false, i);
						yield return new WaitForSeconds(0.55f);
					}
					break;
				}

				case 3: {
					float t = 0.15f;
					// Each of four rounds spares a pair of teeth: k=0 skips teeth 8 and 7, k=1
					// skips 6 and 5, down to k=3 skipping 2 and 1. The descending sweep waits 0.15
					// s per slot, skipped slots included.
					for (int k = 0; k < 4; ++k) {
						for (int i = 7; i >= 0; --i) {
							if (i != 7 - k * 2 && i != 7 - (k * 2 + 1)) {
								animations.StartAnimation((i + 1).ToString(), false, i);
							}
							yield return new WaitForSeconds(t);
						}
						yield return new WaitForSeconds(2.5f);
						// The same six teeth then fire together.
						for (int i = 0; i < 8; ++i) {
							if (i != 7 - k * 2 && i != 7 - (k * 2 + 1)) {
								animations.StartAnimation((i + 1).ToString(), false, i);
							}
						}
						yield return new WaitForSeconds(2.0f);

					}
					// After the four rounds, all eight teeth fire at once.
					animations.StartAnimation("1", false, 0);
					animations.StartAnimation("2", false, 1);
					animations.StartAnimation("3", false, 2);
					animations.StartAnimation("4", false, 3);
					animations.StartAnimation("5", false, 4);
					animations.StartAnimation("6", false, 5);
					animations.StartAnimation("7", false, 6);
					animations.StartAnimation("8", false, 7);
					yield return new WaitForSeconds(3.0f);
					break;
				}
				// Even teeth fire, then odd teeth, then all but teeth 3 and 6, with 3 s between
				// each wave.
				case 4: {
					animations.StartAnimation("2", false, 1);
					animations.StartAnimation("4", false, 3);
					animations.StartAnimation("6", false, 5);
					animations.StartAnimation("8", false, 7);
					yield return new WaitForSeconds(3.0f);
					animations.StartAnimation("1", false, 0);
					animations.StartAnimation("3", false, 2);
					animations.StartAnimation("5", false, 4);
					animations.StartAnimation("7", false, 6);
					yield return new WaitForSeconds(3.0f);
					animations.StartAnimation("1", false, 0);
					animations.StartAnimation("2", false, 1);
					animations.StartAnimation("4", false, 3);
					animations.StartAnimation("5", false, 4);
					animations.StartAnimation("7", false, 6);
					animations.StartAnimation("8", false, 7);
					yield return new WaitForSeconds(3.0f);
					break;
				}
			}
			// Other attack levels play nothing and re-read the level next frame.
			yield return null;
		} while (teethInProgress == true);
	}

	void Start () {
	
	}

}
