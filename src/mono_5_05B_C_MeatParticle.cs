/*
 * Throws one pooled meat chunk. It plays "particle" plus the type, e.g. type 2 plays "particle2",
 * and flies from pos in a random direction at speed 12. Gravity bends the path downward, while the
 * chunk spins at a random 100–500 degrees per second and grows. Once y falls to -13.5 or lower, it
 * hides and so becomes free again.
 */
using UnityEngine;
using System.Collections;

public class mono_5_05B_C_MeatParticle : MonoBehaviour 
{
	private AnimationsFramework					animations;
	private Coroutine							coroutine;
	private GameObject							helper;
	
	private void		Awake()
	{
		GameObject go = this.transform.FindChild ("spine_5_05B_explosions").gameObject;
		this.animations = go.GetComponent<AnimationsFramework> ();
		go.GetComponent<MeshRenderer> ().enabled = false;
	}

	public void			StartParticle(Vector3 pos, int type)
	{
		this.coroutine = StartCoroutine (ParticlesSequenceCoroutine (pos, type));
	}
	
	public void			StopParticle()
	{
		this.StopCoroutine (coroutine);
		this.animations.meshRenderer.enabled = false;
	}
	
	public bool			IsInUse()
	{
		return this.animations.meshRenderer.enabled;
	}
	
	private IEnumerator ParticlesSequenceCoroutine(Vector3 pos, int type)
	{
		this.animations.meshRenderer.enabled = true;
		this.animations.StartAnimation ("particle" + type, false);
		
		float progress = 0.0f;
		
		float angle = Random.Range (0.0f, Mathf.PI * 2.0f);
		Vector3 position = pos;
		Vector3 direction = new Vector3 (Mathf.Cos (angle), Mathf.Sin (angle), 0);
		Vector3 rotation = Vector3.zero;
		// The angle variable is reused. Having set the direction, it now holds the starting spin
		// in degrees.
		angle = Random.Range (0.0f, 360.0f);
		float speed = 12.0f;
		float gravity = 1.0f;
		float roatationSpeed = Random.Range (100.0f, 500.0f);
		
		float scale = Random.Range (0.8f, 1.2f);
		Vector3 scaleV = new Vector3 (scale, scale, scale);
		
		this.transform.localScale = scaleV;
		do 
		{

			// Direction is not renormalised after gravity, so speed rises as the chunk falls.
			// Fired straight right, after 1 s the direction is about (1, -1), which moves about 17
			// units per second.
			position += speed * direction * Time.deltaTime;
			direction.y -= gravity * Time.deltaTime;
			this.transform.position = position;
			
			angle += roatationSpeed * Time.deltaTime;
			rotation.z = angle;
			this.transform.localRotation = Quaternion.Euler (rotation);
			
			// X and y grow by 0.5 per second from the y value; z keeps the starting scale.
			scaleV.x = scaleV.y = scaleV.y + 0.5f*  Time.deltaTime;
			this.transform.localScale = scaleV;
			
			yield return null;
		} while(position.y > -13.5f);
		
		this.animations.meshRenderer.enabled = false;
	}
}
