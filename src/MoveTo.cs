using UnityEngine;

/// <summary>
/// Moves its object in a straight line from where it is to moveTarget over a given time, eased
/// with easeType, plus additinalOffset on top (a fish's bob). progress runs 0..1 during a move
/// and is -1 when idle. moveTarget may be re-aimed during the move.
///
/// StartMove's extra arguments, read from the callers:
/// - breakable: the anemone's pull on the hero (npc_3_01_Anemone) is the only move passing true,
///   and it is started only while the hero is not walking; the move ends as soon as the hero's
///   own move system starts moving, so the player can swim out of the pull. Scripted moves pass
///   false and always run to the end.
/// - startScale, endScale: the object's scale (as it is when the move starts) is multiplied by a
///   factor going from startScale to endScale. Everyone passes 1, 1 (no change) except the
///   kicked sea mine (item_3_04B_Mine), which shrinks to 0.75 as it floats off into the depth.
/// </summary>
public class MoveTo : MonoBehaviour
{
	public iTween.EaseType easeType = iTween.EaseType.linear;
	public Vector3 moveTarget;
	public Vector3 additinalOffset;
	public float progress = -1f;

	Vector3 startPosition;
	float moveTime;
	float elapsed;
	bool breakable;
	float startScale = 1f;
	float endScale = 1f;
	Vector3 baseScale;
	bool paused;
	ABulbBoy bulbBoy;

	void Awake()
	{
		bulbBoy = GetComponent<ABulbBoy>();
	}

	public void StartMove(Vector3 target, float time, bool breakable = false, float startScale = 1f, float endScale = 1f)
	{
		startPosition = transform.position;
		moveTarget = target;
		moveTime = time;
		elapsed = 0f;
		this.breakable = breakable;
		this.startScale = startScale;
		this.endScale = endScale;
		baseScale = transform.localScale;
		paused = false;
		progress = 0f;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	void Update()
	{
		if (progress < 0f || paused)
		{
			return;
		}

		if (breakable && bulbBoy != null && bulbBoy.moveSystem.moving)
		{
			progress = -1f;
			return;
		}

		elapsed += Time.deltaTime;
		float t = moveTime <= 0f ? 1f : Mathf.Clamp01(elapsed / moveTime);
		float e = iTween.Evaluate(easeType, 0f, 1f, t);
		transform.position = startPosition + (moveTarget - startPosition) * e + additinalOffset;

		if (startScale != 1f || endScale != 1f)
		{
			transform.localScale = baseScale * Mathf.Lerp(startScale, endScale, e);
		}

		progress = t;
		if (t >= 1f)
		{
			progress = -1f;
		}
	}
}
