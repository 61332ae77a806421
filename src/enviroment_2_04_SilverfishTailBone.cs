using UnityEngine;

public class enviroment_2_04_SilverfishTailBone : MonoBehaviour
{

	private void Awake()
	{
		
		// Same four-parent assumption as the head bone.
		transform.parent.parent.parent.parent.gameObject.GetComponent<enviroment_2_04_Silverfish>().tailBone = gameObject;
	}

	// Update is called once per frame
	private void Update()
	{

	}
}
