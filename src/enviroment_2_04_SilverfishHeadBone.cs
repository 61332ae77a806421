using UnityEngine;

public class enviroment_2_04_SilverfishHeadBone : MonoBehaviour
{
	private void Awake()
	{
		// This bone sits four levels below the silverfish root; changing the rig depth breaks this
		// lookup.
		transform.parent.parent.parent.parent.gameObject.GetComponent<enviroment_2_04_Silverfish>().headBone = gameObject;
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
