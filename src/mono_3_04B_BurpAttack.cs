/*
 * A burp projectile. After StartBurp shows its mesh, it moves each frame from its parent-local
 * origin along a fixed direction, grows and fades, and hides itself when done; the renderer's
 * enabled flag is its only "active" state. While flying, if the character comes close or gets past
 * it toward the earthworm, it starts the obstacle's push coroutine, at most once per burp.
 */
using UnityEngine;

public class mono_3_04B_BurpAttack : MonoBehaviour
{
	
	public enum Type
	{
		UpForward,
		Forward,
		DownForward
	}

	Vector3 scale = Vector3.zero;
	
	public Type type;
	
	float progress = 0;
	float progressAlpha = 0;
	float fadeOutTime = 2f;
	
	Vector3 earthwormOrigin = Vector3.zero;
	
	Vector3 offset;
	Vector3 right = new Vector3 (1f, 0f, 0f);
	Vector3 direction;
	GameObject mesh;
	
	bool pushed = false;
	
	AnimationsFramework animations;
	npc_3_04B_Earthworm earthworm;
	mono_3_04B_EarthwormObstacle earthwormObstacle;
	
	void Awake ()
	{
		animations = GetComponent<AnimationsFramework>();
	}
	
	void Start ()
	{
		switch (type)
		{
		case Type.UpForward: direction = new Vector3 (-0.5f, 0.5f, 0f); break;
		case Type.Forward: direction = new Vector3 (-1f, 0f, 0f); break;
		case Type.DownForward: direction = new Vector3 (-0.5f, -0.5f, 0f); break;
		}
		// Normalizing and then scaling to 8 means full progress moves the burp 8 units. For
		// example, UpForward (-0.5, 0.5) becomes about (-5.66, 5.66).
		direction /= direction.magnitude;
		direction *= 8f;
		
		animations.LookForSkeletonAnimation ();
		animations.meshRenderer.enabled = false;
		
		earthworm = GameSceneManager.mainScene.npcs["Earthworm"].GetComponent<npc_3_04B_Earthworm>();
		
		// Only y is set, so subtracting this from the worm's position in Update removes the worm's
		// starting height.
		earthwormOrigin.y = earthworm.transform.position.y;
		earthwormObstacle = GameSceneManager.mainScene.GetComponent<scene_3_04B_Main>().earthwormObstacle;
	}
	
	public void StartBurp ()
	{
		// Resetting progress to 0 makes Update choose a new animation on the next frame.
		animations.meshRenderer.enabled = true;
		
		progress = 0f;
		progressAlpha = 0f;
		pushed = false;
	}
	
	void KillMe ()
	{
		// Shows the cursor again if a push hid it, then hides the burp, which stops Update's work
		// until the next StartBurp.
		if (GameSceneManager.mainScene.GetComponent<scene_3_04B_Main>().earthwormObstacle.cursorHidden)
			CursorManager.showCursor = true;

		animations.meshRenderer.enabled = false;
	}
	
	void Update ()
	{
		if (animations.meshRenderer.enabled && !earthworm.dead)
		{
			if (progress == 0)
				animations.StartAnimation ("animation" + Random.Range (1, 4), true);

			Globals.IncrementProgress (ref progress, 1.2f);
			// Fading starts only once the burp is 0.3 of the way along.
			if (progress >= 0.3f)
				Globals.IncrementProgress (ref progressAlpha, 0.8f);
			
			offset = direction * progress;
			offset.z = 0;
			
			transform.localPosition = offset;

			// Alpha is sin(π/2·(1+a)): 1 at a=0, about 0.71 at 0.5, 0 at 1. Scale is
			// 1+0.5·sin(π/2·a), growing from 1 to 1.5.
			float alpha = Mathf.Sin ((Mathf.PI/2f) * (1f + progressAlpha));
			animations.skeletonAnimation.skeleton.a = alpha;
			scale.x = scale.y = scale.z = 1f + 0.5f * Mathf.Sin ((Mathf.PI/2f) * progressAlpha);
			transform.localScale = scale;
			
			// The burp ends when either movement or fade completes.
			if (progress >= 1f || progressAlpha >= 1f)
				KillMe ();
			else if (!pushed && !earthwormObstacle.pushInProgress)
			{
				// The first test uses a point one unit to the right of the burp. The second
				// catches a character to the right of the burp and within 8.5 of the worm's
				// height-adjusted position.
				if (Globals.Vector3DistanceXY (Globals.bulbBoy.transform.position, transform.position + right) < 3f ||
					(Globals.bulbBoy.transform.position.x > transform.position.x &&
					 Globals.Vector3DistanceXY (Globals.bulbBoy.transform.position, earthworm.transform.position - earthwormOrigin) < 8.5f))
				{
					fadeOutTime = 0.3f;
					// `pushed` limits the push to once per burp, and pushInProgress prevents
					// overlap with a push the obstacle already started.
					pushed = true;
					StartCoroutine (earthwormObstacle.PushBulbBoySequenceCoroutine ());
				}
			}
		}
	}
}
