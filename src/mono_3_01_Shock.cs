/*
 * Destroys its own object after a random 0.1 to 0.3 seconds and keeps its Renderer enabled each
 * frame until then.
 */
using UnityEngine;

public class mono_3_01_Shock : MonoBehaviour 
{
	private float time;

	private void Start () 
	{
		time = Random.Range (0.1f, 0.3f);
	}

	private void Update () 
	{
		time -= Time.deltaTime;
		if (time < 0) 
		{
			Destroy (this.gameObject);
		}

		this.GetComponent<Renderer> ().enabled = true;
	}
}
