using UnityEngine;
using System;
using System.Collections;

[DoNotSerializePublic]
public abstract class AMoveComponent
{
	/// <summary>
	/// Czy bulb-boy wciąż się porusza.
	/// </summary>
	public bool moving;
	/// <summary>
	/// Jeżeli bulb-boy jedzie do przedmiotu, to ten przedmiot odnotowany jest w tej zmiennej.
	/// </summary>
	public AItem targetItem;
	/// <summary>
	/// Przedmiot przerzucony w kursor.
	/// </summary>
	public AItem pinnedItemForUse;
	/// <summary>
	/// Ostateczny cel ruchu Bulb-boya.
	/// </summary>
	public Vector3 targetPosition;
	/// <summary>
	/// Pozycja Bulb-boya w danej klatce.
	/// </summary>
	public Vector3 position;
	/// <summary>
	/// Poprzednia pozycja Bulb-boya.
	/// </summary>
	public Vector3 positionOld;
	/// <summary>
	/// Skala Bulb-boya w danej klatce.
	/// </summary>
	public Vector3 scale;


	public bool windForceInProgress = false;
	public Coroutine moveCoroutine;

	/// <summary>
	/// Czy system ruchu jest aktywny.
	/// </summary>
	public bool enabled = true;

	/// <summary>
	/// Włącza odwracanie wizerunku Bulb-boya.
	/// </summary>
	protected bool enabledFlippingX = true;

	/// <summary>
	/// Przedmiot używany automatycznie po zakończeniu podróży
	/// </summary>
	public bool pinnedItemActiveOnReachDestination = true;

	/// <summary>
	/// 1, albo -1
	/// </summary>
	public int direction = 1;
	/// <summary>
	/// 1, albo -1
	/// </summary>
	public int directionOld = 1;

	public string currentMovingAnimationName = "walk";
	public string defaultMovingAnimationName = "walk";

	public string idleAnimationName = string.Empty;

	public float defaultSpeed = -1;

	/// <summary>
	/// Czy aktualizować analog kierunku w przerzuconym przedmiocie
	/// </summary>
	public bool updateAnalogEnabled = true;
	public float localScale = 1;

	/// <summary>
	/// Odwołanie do BulbBoya używajacego obecnie padka
	/// </summary>
	public static BulbBoy actualUsingBB = null;
	/// <summary>
	/// Włącza odwracanie wizerunku Bulb-boya.
	/// </summary>
	public bool EnabledFlippingX
	{
		get
		{
			return enabledFlippingX;
		}
		set
		{
			positionOld = position;
			directionOld = direction;
			enabledFlippingX = value;
		}
	}

	public AItem GetNearestItem()
	{
		float minDist = 1000f;
		AItem nearestItem = null;
		if (GameSceneManager.actualSubScene.items != null)
		{
			// Standładańskie przedmioty
			foreach (GameObject o in GameSceneManager.actualSubScene.items.Values)
			{
				AItem item = o.GetComponent<AItem>();
				float dist = 10000f;
				if (item.IsItemEnabled() && item.GetStandHelperLow() && bulbBoy == item.bulbBoyToInteract) {
					if (actualUsingBB.moveSystem is MoveRollComponent)
						dist = Globals.Vector3DistanceXY(item.GetStandHelperLow().transform.position, bulbBoy.GetHeadHelper().transform.position );
					else
						dist = Globals.Vector3DistanceXY(item.GetStandHelperLow().transform.position, bulbBoy.transform.position );
				}
				if (dist < minDist && dist < item.minimalDistanceToSee)
				{
					nearestItem = item;
					minDist = dist;
				}
			}
		}
		if (GameSceneManager.actualSubScene.npcs != null) {
			// Lewitujące przedmioty
			foreach (GameObject o in GameSceneManager.actualSubScene.npcs.Values) {
				AItem item = o.GetComponent<AItem>();
				float dist = 10000f;
				if (item.IsItemEnabled() && item.GetStandHelperLow() && bulbBoy == item.bulbBoyToInteract)
					dist = Globals.Vector3DistanceXY(item.GetStandHelperLow().transform.position,bulbBoy.transform.position);
				if (dist < minDist && dist < item.minimalDistanceToSee) {
					nearestItem = item;
					minDist = dist;
				}
			}
		}
		return nearestItem;
	}

	public void StartMoveObserverWithBulbBoy(BulbBoy bb)
	{
		actualUsingBB = null;
		bulbBoy = bb;
		FlipX((int)Mathf.Sign(bb.transform.localScale.x));
		position = bb.transform.position;
		positionOld = position;
		actMoveManualSound = null;
		ResetMovingMode(false);
		StartMoveObserver(bb.gameObject);
	}

	public void SetMoveSound(string name)
	{
		if (name != actMoveManualSound)
		{
			if (Globals.soundSystem.IsPlayingManual(actMoveManualSound))
			{
				Globals.soundSystem.StopManual(actMoveManualSound);
				Globals.soundSystem.PlayManual(name, bulbBoy.GetHeadHelper(),1,false);
			}
		}
		actMoveManualSound = name;
	}
	// Pomocnicze ======================
	public void ChangeMovingMode(string animationName = "walk", string idleAnimationName = "", float speed = -1)
	{
		currentMovingAnimationName = animationName;
		this.idleAnimationName = idleAnimationName;
		if (Globals.bulbBoy.agent)
		{
			if (speed == -1)
				speed = Globals.bulbBoy.agent.speed;
			Globals.bulbBoy.agent.speed = speed;
		}
	}

	public void SetSpeed(float s)
	{
		Globals.bulbBoy.agent.speed = s;
	}

	public void ResetSpeed()
	{
		if (defaultSpeed == -1)
			defaultSpeed = Globals.bulbBoy.agent.speed;
		Globals.bulbBoy.agent.speed = defaultSpeed;
	}

	public void ResetMovingMode(bool startAnimation = true)
	{
		currentMovingAnimationName = defaultMovingAnimationName;
		idleAnimationName = string.Empty;
		if (Globals.bulbBoy && Globals.bulbBoy.agent)
			ResetSpeed();
	}
	
	// ------------------

	IEnumerator WindForceSequenceCoroutine(float windPower, Vector2 windVector2, float during)
	{
		windForceInProgress = true;
		float time = during;
		do
		{
			time -= Time.deltaTime;
			Globals.bulbBoy.GetComponent<Rigidbody2D>().AddForce(time * Time.deltaTime * windPower * windVector2);
			yield return null;
		}
		while (time>0);
		windForceInProgress = false;
		yield return null;
	}

	public void StartWindForce(MonoBehaviour mb, float windPower, Vector2 windVector2, float during)
	{
		if (windForceInProgress) return;
		Globals.bulbBoy.StopMove();
		mb.StartCoroutine(WindForceSequenceCoroutine(windPower, windVector2, during));
	}

	public bool UpdateFlipX(Transform t)
	{
		bool result = false;
		if (UserInterfaceManager.playerUsingPad && !Globals.bulbBoy.moveSystem.moving && (!Globals.mothdog || !Globals.mothdog.moveSystem.moving)) {
			return false;	
		}
		if (direction != directionOld)
		{
			FlipX(direction);
			result = true;
		}
		else
		if (Mathf.Abs(position.x - positionOld.x) > 0.01f * Time.deltaTime)
		{
			direction = -1;
			if (position.x > positionOld.x)
				direction = 1;
			if (direction != directionOld)
			{
				FlipX(direction);
				result = true;
			}
		}
		return result;
	}

	public void SetLocalScale(float s)
	{
		localScale = s;
	}
	/// <summary>
	/// Flipuje postać na osi X.
	/// </summary>
	/// <param name="s">1 lub -1</param>
	public virtual void FlipX(int s)
	{
		directionOld = direction;
		direction = s;
	}

	/// <summary>
	/// Skaluj rozmiary Bulb-boya.
	/// </summary>
	public virtual void UpdateScale(Transform t)
	{
	}

	public void OnDestinationReached()
	{
		if ((moving || UserInterfaceManager.playerUsingPad) && targetItem && targetItem.IsItemEnabled())
		{
			// Gdy przybyliśmy do przedmiotu trzymanego w kursorze (Self Item), użyjmy go
			if (!pinnedItemActiveOnReachDestination || !CursorManager.UseSelectedItem(targetItem,pinnedItemForUse))
			{
				// Gdy przybyliśmy do przedmiotu Final (Wykonaj na celu) ==============
				if (targetItem.onTarget != null)
				{
					if (!Globals.bulbBoy.onTargetOnlyWhenNear || Globals.Vector3DistanceXY(bulbBoy.transform.position, targetItem.GetStandHelper().transform.position) < 0.36f)
					{
						AItem tmpItem = targetItem;
						bulbBoy.StopMove();
						tmpItem.onTarget();
						if (bulbBoy)
							UpdateScale(bulbBoy.transform);
					}
				}
				// ===================================================================
			}
		}
		if (pinnedItemActiveOnReachDestination)
			pinnedItemForUse = null;
		targetItem = null;
		moving = false;
	}

	public void OnDestinationInvalid()
	{
		pinnedItemForUse = null;
		targetItem = null;
		moving = false;
	}

	/// <summary>
	/// Stosowana gdy coś blokuje Bulb-boya
	/// </summary>
	/// <param name="go"></param>
	public abstract void StartMoveObserver(GameObject go);
	/// <summary>
	/// Roz
	/// </summary>
	/// <param name="t"></param>
	/// <param name="i"></param>
	/// <param name="animationEnabled">Włącz animowanie chodu Bulb-boya</param>
	public abstract void StartMove(Vector3 t, AItem i = null, bool animationEnabled = true, bool eventOnStartMove = true, Action<bool> arrivedCallback = null);
	/// <summary>
	/// Obsługuj ruch Bulb-boya.
	/// </summary>
	/// <param name="t"></param>
	public abstract void UpdateMove(Transform t);
	/// <summary>
	/// Zwraca aktywny komponent animacji.
	/// </summary>
	/// <returns></returns>
	public abstract AnimationsFramework GetActiveAnimation();

	public string actMoveManualSound;

	/// <summary>
	/// Referencja do obiktu Bulb-boya
	/// </summary>
	public BulbBoy bulbBoy;

	public abstract void EventDeath();

	public abstract void UpdateAnalog();
}
