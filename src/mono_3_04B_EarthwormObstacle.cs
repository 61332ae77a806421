/*
 * Keeps the character from walking right into the earthworm. Each frame it casts a 2-unit ray to
 * the right on layer 24 from the character. If the ray hits this collider while the character
 * faces right and the worm is alive and not attacking or burping, it starts a push that slides the
 * character 5 units left. pushInProgress and cursorHidden are public and read by the burp attack.
 */
using System.Collections;
using UnityEngine;

public class mono_3_04B_EarthwormObstacle : MonoBehaviour
{
	PolygonCollider2D collider;
	npc_3_04B_Earthworm earthworm;
	public bool pushInProgress = false;
	public bool cursorHidden = false;
	
	void Awake ()
	{
		collider = GetComponent<PolygonCollider2D>();
	}
	
	void Start ()
	{
		earthworm = GameSceneManager.mainScene.npcs["Earthworm"].GetComponent<npc_3_04B_Earthworm>();
	}
	
	public IEnumerator PushBulbBoySequenceCoroutine ()
	{
		// No push starts while a larva death animation plays.
		if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva" ||
			Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva_after_loop")
			yield break;
		
		pushInProgress = true;
		// Stopping movement and disabling the agent lets the loop set the character's position
		// directly.
		Globals.bulbBoy.StopMove (true);
		Globals.bulbBoy.agent.enabled = false;
		cursorHidden = true;
		
		float progress = 0f;
		Vector3 offset = Vector3.zero;
		Vector3 bulbOrigin = Globals.bulbBoy.transform.position;
		
		do
		{
			if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva" ||
				Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva_after_loop")
				break;
			
			Globals.IncrementProgress (ref progress, 0.8f);
			
			// easeOutCubic moves the character from 0 to -5 in x, fast at first and slowing at the
			// end, always measured from the starting point.
			offset.x = iTween.easeOutCubic (0f, -5f, progress);
			Globals.bulbBoy.transform.position = bulbOrigin + offset;
			
			yield return null;
		}
		while (progress < 1f);
		
		// The cursor is shown after the end of the frame, and the flag is cleared so it is
		// restored only once.
		if (cursorHidden)
		{
			yield return new WaitForEndOfFrame ();
			CursorManager.showCursor = true;
			cursorHidden = false;
		}
		// The agent is re-enabled and the push flag cleared even when a death animation broke the
		// loop; only the final StopMove is skipped.
		Globals.bulbBoy.agent.enabled = true;

		pushInProgress = false;
		if (Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva" ||
			Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "death_larva_after_loop")
			yield break;
		
		Globals.bulbBoy.StopMove (true);
	}
	
	void Update ()
	{
		Vector3 s = Globals.bulbBoy.transform.position;
		// 1 << 24 limits the raycast to layer 24 only.
		if (Physics2D.Raycast (s, new Vector2 (1f, 0f), 2f, 1 << 24).collider == collider &&
		    Globals.bulbBoy.moveSystem.direction == 1 &&
		    !earthworm.attackLarvaeInProgress && !earthworm.burpInProgress &&
			!earthworm.dead && !pushInProgress)
		{
			StartCoroutine (PushBulbBoySequenceCoroutine());			
		}
	}
}
