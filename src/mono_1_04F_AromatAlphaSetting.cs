/*
 * Sets the skeleton's alpha to 0.3 once, when the object starts.
 */
using UnityEngine;

public class mono_1_04F_AromatAlphaSetting : MonoBehaviour
{
	void Start()
	{
		GetComponent<SkeletonAnimation>().skeleton.a = 0.3f;
	}

	void Update()
	{}
}
