/*
 * Bobs a fish around its fixed offset from the parent flock. Each frame the position is the
 * parent's position, plus the offset recorded at Start, plus sine waves of amplitude 0.14 on X and
 * Y. The X scale flips to -1 while the fish moved left since the previous frame.
 */
using UnityEngine;

public class mono_3_01_Fish : MonoBehaviour 
{
	private Vector3 startPosition;
	private Vector3 targetPosition;

	private float moveProgress = -1;

	private Vector3 flockOffset;
	private float floating = 0.14f;
	private Vector3 offset;
	private float time;
	private float speed;

	private float oldX;
	
	private void Start () 
	{
		startPosition = this.transform.position;
		
		flockOffset = startPosition - this.transform.parent.position;
	}
	
	private void Update () 
	{
		time += Time.deltaTime;
		
		// The phase shift comes from the fish's X offset, so fish at different places in the flock
		// don't bob in step; a fish 1.2 units right of the parent is shifted by 2 radians.
		float displacement = flockOffset.x / 0.6f;
		
		offset.x = floating * Mathf.Sin (time + displacement);
		// The 1.3 factor on Y gives the two axes different frequencies, so the path loops instead
		// of following one diagonal line.
		offset.y = floating * Mathf.Sin (time * 1.3f + displacement);
		
		this.transform.position = (this.transform.parent.position + flockOffset + offset);
		
		Vector3 scale = this.transform.localScale;
		if (oldX > this.transform.position.x) 
		{
			scale.x = -1;
		}
		else
		{
			scale.x = 1;
		}
		this.transform.localScale = scale;
		oldX = this.transform.position.x;
	}
}
