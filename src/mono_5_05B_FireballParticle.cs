/*
 * Moves one pooled fireball. SetStartPosition turns on the mesh and light and aims it. Update
 * moves it 16 units per second, spins it, and grows it by 0.8 per second in x and y. It switches
 * everything off when the fireball leaves y > 13.2 or |x| > 18, or when the main scene is no
 * longer the active subscene. An enabled mesh renderer marks the fireball as in use.
 */
using UnityEngine;

public class mono_5_05B_FireballParticle : MonoBehaviour 
{
	AnimationsFramework				animations;
	MeshRenderer					meshRenderer;
	MeshRenderer					lightRenderer;
	Light2D.LightSprite				lightSprite;

	Vector3							offset = Vector3.zero;
	Vector3							startPosition;
	Vector3							direction = Vector3.zero;
	
	float							speedRotation;
	float							time;

	Vector3							rotation = Vector3.zero;
	Vector3							scale = Vector3.zero;

	private void	Awake()
	{
		Transform prefab = this.transform.FindChild("spine_5_05B_fireball");
		this.meshRenderer = prefab.GetComponent<MeshRenderer>();
		this.animations = prefab.GetComponent<AnimationsFramework>();
		this.lightRenderer = this.transform.FindChild("Light").GetComponent<MeshRenderer>();
		this.lightSprite = this.transform.FindChild("Light").GetComponent<Light2D.LightSprite>();

		this.meshRenderer.enabled = false;
		this.lightRenderer.enabled = false;
		// Everything starts switched off, so a new fireball counts as free.
		this.lightSprite.enabled = false;
	}

	public void		SetStartPosition(Vector3 s, float a)
	{
		this.lightRenderer.enabled = true;
		this.lightSprite.enabled = true;
		this.meshRenderer.enabled = true;
	
		this.offset = Vector3.zero;
		this.startPosition = s;
		// Adds a time-based wobble of up to ±35 degrees, e.g. a = 90 with a sine of 0.5 gives
		// 107.5, before converting to radians.
		a += 35.0f*Mathf.Sin(Time.time * 16.0f);
		a*= Mathf.Deg2Rad;
		this.direction.x = Mathf.Cos (a);
		this.direction.y = Mathf.Sin (a);
		this.transform.position = this.startPosition + this.offset;
		this.speedRotation = Random.Range (360f, 720.0f);
		this.scale.x = this.scale.y = this.scale.z = Random.Range (0.1f, 0.2f);
		this.transform.localScale = this.scale;
		this.animations.SetTimeScale (Random.Range (0.4f, 0.6f));
		this.animations.StartAnimation ("animation", true);
	}

	public bool		IsUse()
	{
		return this.meshRenderer.enabled;
	}

	private void Start()
	{
	}

	private void Update()
	{
		if(this.meshRenderer.enabled)
		{
			this.time += Time.deltaTime;
			// The direction comes from cos and sin, so it has unit length and the speed is exactly
			// 16 units per second.
			this.offset += this.direction * 16f * Time.deltaTime;
			this.transform.position = this.startPosition + this.offset;
			this.rotation.z -= Time.deltaTime * this.speedRotation;
			this.transform.localRotation = Quaternion.Euler(this.rotation);

			this.scale.x = this.scale.y = this.scale.y + Time.deltaTime * 0.8f;
			this.transform.localScale = this.scale;

			if(this.transform.position.y > 13.2f || this.transform.position.x > 18 || this.transform.position.x < -18 || GameSceneManager.mainScene != GameSceneManager.actualSubScene)
			{
				this.lightRenderer.enabled = false;
				this.lightSprite.enabled = false;
				this.meshRenderer.enabled = false;
				this.animations.StopAnimations();
				return;
			}

			// The hit radius grows with the fireball, e.g. a scale of 0.2 gives 0.5. It is
			// compared with the distances to the head helper and to MothHelper.
			float distanceMax = 2.5f*scale.x;
			float distance = Globals.Vector3DistanceXY(Globals.bulbBoy.GetHeadHelper().transform.position, this.transform.position);
			if(distance < distanceMax)
			{
			}

			distance = Globals.Vector3DistanceXY(Globals.bulbBoy.transform.FindChild("Helpers").FindChild("MothHelper").transform.position, this.transform.position);
			if(distance < distanceMax)
			{
			}
		}
	}
}
