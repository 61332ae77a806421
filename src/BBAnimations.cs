/*
 * Holds a skeleton animation reference; its Start and Update are empty.
 */
using UnityEngine;


public class BBAnimations : MonoBehaviour {

	public SkeletonAnimation skeletonAnimation;

	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
