/*
 * Base behaviour for interactive scene items. Awake sets the static ptr, binds the owning
 * SubGameScene and registers ICollectable items with InventoryManager. It then caches the Mesh,
 * Collider and Helpers children into string-keyed dictionaries, calls the subclass AwakeItem hook
 * and spawns a highlight object. Start wires the delegate chain (onOver gets OnCommonOver, onLogic
 * gets OnDebug, onClick gets OnHighlight), calls RegisterItem so subclasses add their handlers,
 * and routes onClick to a back button when backButtonEnabled is set. Update runs onLogic each
 * frame while a sub-scene is active, and showing, hiding, enabling and disabling work by toggling
 * the Mesh and Collider children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[DoNotSerializePublicAttribute]
public abstract class AItem : MonsterLove.StateMachine.MonsterStateMachineBehaviour
{
	
	/// <summary>
	/// Awake sets this to the instance being awakened, so with several items it refers to whichever
	/// one woke last.
	/// </summary>
	public static AItem ptr = null;

	/// <summary>
	/// These are parameterless callback signatures for the public hook fields below.
	/// MainMenu_Button.onClicked uses DelegateOnClick, which lets an item's onClick be added to it.
	/// </summary>
	new public delegate void DelegateOnSceneStart();
	new public delegate void DelegateOnSceneStartAfterFade();
	new public delegate void DelegateOnTarget();
	new public delegate void DelegateOnOver();
	new public delegate void DelegateOnClick();
	new public delegate void DelegateOnLogic();

    /// <summary>
    /// Shared by all items: the first Awake that finds it null loads it from Resources, and later
    /// highlight instances reuse it.
    /// </summary>
    public static GameObject highlightPrefab;

    [HideInInspector]
    public HighlightScript highlightScript;
    /// <summary>
    /// Start fills this with Globals.bulbBoy when it is left null.
    /// </summary>
    public BulbBoy bulbBoyToInteract = null;
    public bool usableFromDistance = false;
    public string inventoryIconFile;
    public bool canStartMoveManyTimesToThisItem = false;
    [HideInInspector]
    public SubGameScene scene;

    /// <summary>
    /// When true, OnCommonOver never makes this item CursorManager.itemOver.
    /// </summary>
    public bool cannotUseItemsOnThis = false;

    /// <summary>
    /// Filled in Awake from the Mesh, Collider and Helpers children. Show, Hide and IsItemVisible
    /// index meshes directly with a given name, so a name that is not present throws.
    /// </summary>
    public Dictionary<string, GameObject> meshes;
    public Dictionary<string, GameObject> colliders;
    public Dictionary<string, GameObject> helpers;
    [HideInInspector]
    public LightManager lightManager;
    /// <summary>
    /// AutoPinningItem searches for inventory entries whose commonTargetItem is this item.
    /// </summary>
    public AItem commonTargetItem = null;
    
    /// <summary>
    /// Gates both the creation of the highlight object in Awake and the OnHighlight click handler
    /// that Start adds.
    /// </summary>
    public Boolean highlightIfEnabled = true;

    [HideInInspector]
    public Transform actStandTransform;

    [HideInInspector]
    [DoNotSerializeAttribute]
    public InventoryItemData inventoryItemData;
    [DoNotSerializeAttribute]
    [HideInInspector]
    public AnimationsFramework animations;
    public GameObject geometryCenter;
    /// <summary>
    /// Captured in Awake; ShowAndEnable restores it before making the item visible again.
    /// </summary>
    private Quaternion startRotationQuaternion;

    /// <summary>
    /// Turns the item's click into a back action: Start disables the collider and hooks onClick to
    /// the pad back button or to the touch return button.
    /// </summary>
    public bool backButtonEnabled = false;

    public bool overlayMenu=true;
    public float minimalDistanceToSee=2f;
    Color c = Color.white;

    public DelegateOnSceneStart onSceneStart;
    public DelegateOnSceneStartAfterFade onSceneStartAfterFade;
    public DelegateOnTarget onTarget;
    public DelegateOnOver onOver;
    public DelegateOnClick onClick;
    /// <summary>
    /// Update invokes this on a back-button press, but only for items in the current sub-scene. For
    /// pad players, Start fills it from onClick.
    /// </summary>
    public DelegateOnClick onBackButton;
    public DelegateOnLogic onLogic;


    private float highlightAmplitude = 0.5f;
	SubGameScene subroomMain = null;
	private bool onceTime;
	private float progress;
	private float highlightOld;
	private float overTime;
	private float progressOld;
	
    /// <summary>
    /// Called near the end of Awake, after the child dictionaries and geometry center are bound and
    /// before the highlight is created.
    /// </summary>
    public abstract void AwakeItem();
    /// <summary>
    /// Called from Start after the common onOver and onLogic handlers are attached, and before
    /// OnHighlight and the back-button wiring read onClick.
    /// </summary>
    public abstract void RegisterItem();
	
	/// <summary>
	/// -1 means no time scale is saved. SpeedUpAnimation stores the previous scale here, and
	/// SlowDownAnimationCoroutine restores it once and then resets the marker.
	/// </summary>
	private float oldTimeScale = -1.0f;

    void Awake()
    {
		AItem.ptr=this;
        if (highlightPrefab == null)
        {
            highlightPrefab = Resources.Load< GameObject>("Prefabs/Highlight");
        }
        animations = GetComponent<AnimationsFramework>();
        // binding scene
		if (subroomMain == null)
		{
			// Requires an object named Subroom_Main; if GameObject.Find returns null, the
			// GetComponent call throws.
			subroomMain = GameObject.Find("Subroom_Main").GetComponent<SubGameScene>();
		}
        // A root-level item belongs to Subroom_Main and a nested item takes the SubGameScene on
        // its grandparent. An item with a parent but no grandparent leaves scene unchanged.
        if (transform.parent == null)
        {
			scene = subroomMain;
        }
        else if (transform.parent.parent != null)
        {
			scene = transform.parent.parent.gameObject.GetComponent<SubGameScene>();
        }

        // register inventory item
        if (this is ICollectable)
        {
            inventoryItemData = new InventoryItemData(gameObject.name, inventoryIconFile, this);
            InventoryManager.RegisterInventoryItem(inventoryItemData);

        }

        // binding common objects
        Transform collider = this.transform.FindChild("Collider");
        // Each dictionary comes from one fixed child name; the code below checks helpers for null
        // before using it.
        meshes = Globals.GetChildrenFrom(this.transform.FindChild("Mesh"));
        colliders = Globals.GetChildrenFrom(collider);
        helpers = Globals.GetChildrenFrom(this.transform.FindChild("Helpers"));
        Transform lightt = this.transform.FindChild("Light");
        if (lightt != null)
        {
            lightManager = lightt.GetComponent<LightManager>();
        }

        // saving start rotation of item
        startRotationQuaternion = gameObject.transform.localRotation;

        // geometry center
        if ((helpers != null) && (helpers.ContainsKey("GeometryCenter")))
        {
            // When a GeometryCenter helper exists, it anchors the highlight and
            // GetGeometryCenterPosition; otherwise the item's own transform is used.
            geometryCenter = helpers["GeometryCenter"];
        }
        else
        {
            geometryCenter = null;
        }

        // wake up item (registering bindings, etc.)
        AwakeItem();
        if (highlightIfEnabled)
        {
            // The highlight is spawned at the geometry center, so geometryCenter must be resolved
            // before this point. It is then parented to the item so it moves with it.
            GameObject highlight = (GameObject)Instantiate(AItem.highlightPrefab, GetGeometryCenterPosition(), Quaternion.identity);
            highlight.transform.parent = transform;
            highlightScript = highlight.GetComponent<HighlightScript>();
        }
    }
    /// <summary>
    /// Returns the GeometryCenter helper's position with z forced to -9.40. Without a helper, it
    /// returns the item's own position with z unchanged.
    /// </summary>
    public Vector3 GetGeometryCenterPosition()
    {
        if (geometryCenter != null)
        {
			return Globals.Vector3WithZ(geometryCenter.transform.position, -9.40f);
        }
        return this.transform.position;

    }

    /// <summary>
    /// The base version falls back to the item's own GameObject when there is no StandHelper, so it
    /// does not return null. Subclasses may override it.
    /// </summary>
    public virtual GameObject GetStandHelper()
    {
        if ((helpers != null) && (helpers.ContainsKey("StandHelper")))
        {
            return helpers["StandHelper"];
        }
        return this.gameObject;
    }

    /// <summary>
    /// Returns Vector3.zero when the scene is not a moving scene or when the helper tests false
    /// under Unity's object bool conversion. Otherwise it caches the helper's transform in
    /// actStandTransform and returns its position.
    /// </summary>
    public Vector3 GetStandPosition()
    {
		if (!scene.movingScene)
		{
			return Vector3.zero;
		}
		GameObject standHelper = GetStandHelper();
        if (standHelper)
        {
            actStandTransform = standHelper.transform;
            return actStandTransform.position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Unlike GetStandHelper, this returns null instead of the item itself when no StandHelper
    /// exists, and it cannot be overridden.
    /// </summary>
    public GameObject GetStandHelperLow()
    {
        if ((helpers != null) && (helpers.ContainsKey("StandHelper")))
        {
            return helpers["StandHelper"];
        }
        return null;
    }

    /// <summary>
    /// A HeadlessKnight with a shard or oil can pinned skips walking: analog movement is re-enabled
    /// and the pinned item is applied at once. With any other item pinned, nothing happens. With
    /// nothing pinned, or for any other item, the walk coroutine runs through Globals'
    /// cursor-managed starter.
    /// </summary>
    public void GoToStandHelper()
    {
		if (this is item_1_02_HeadlessKnight&&CursorManager.pinnedItem!=null)
		{
			if ((CursorManager.pinnedItem.item is item_1_02_A_Shard)||(CursorManager.pinnedItem.item is item_1_02_B_OilCan))
			{
				Globals.bulbBoy.moveSystem.updateAnalogEnabled=true;
				(this as item_1_02_HeadlessKnight).UseOnMe(CursorManager.pinnedItem.item);
			}
		}
		else
		{
			Globals.StartCoroutineWithCursorManagement(this, GoToStandHelperSequenceCoroutine());
		}
	}

    /// <summary>
    /// Moves the character that AMoveComponent is currently using, or Globals.bulbBoy if none is
    /// set. It then polls each frame until moveSystem.moving turns false, and any non-zero analog
    /// stick input cancels the walk through StopMove(true).
    /// </summary>
    private IEnumerator GoToStandHelperSequenceCoroutine()
    {
		BulbBoy bb = AMoveComponent.actualUsingBB;
		if (bb == null)
		{
			bb = Globals.bulbBoy;
		}
		bb.StartMoveSystem(this, true, true);

        // The first moving check happens one frame after StartMoveSystem is called.
        yield return null;
        do
        {
            if ((InputManager.analogStick.x != 0.0f) || (InputManager.analogStick.y != 0.0f))
            {
                bb.StopMove(true);
                yield break;
            }
            yield return null;
        }
        while (bb.moveSystem.moving);
    }

    /// <summary>
    /// Duplicates are ignored: the pickup sound and AddNewInventoryItem run only when this item's
    /// data is not already in the list.
    /// </summary>
    public void AddToInventory()
    {
        if (!InventoryManager.inventoryItemsList.Contains(inventoryItemData))
        {
			Globals.soundSystem.PlayManual("Item_pick");
			InventoryManager.AddNewInventoryItem(inventoryItemData);
        }
    }

    /// <summary>
    /// When the cursor's pinned item is this item, SetPinnedItem() is called with no argument
    /// before the data leaves the inventory.
    /// </summary>
    public void RemoveFromInventory()
    {
        if (CursorManager.pinnedItem != null)
        {
            if (CursorManager.pinnedItem.item == this)
            {
                CursorManager.SetPinnedItem();
            }
        }

        InventoryManager.RemoveInventoryItem(inventoryItemData);
    }

    /// <summary>
    /// Restores the rotation saved in Awake, then activates both the Collider and Mesh children.
    /// </summary>
    public void ShowAndEnable()
    {
        gameObject.transform.localRotation = startRotationQuaternion;
        SetEnable(true);
        SetVisible(true);
    }

    public void HideAndDisable()
    {
        SetEnable(false);
        SetVisible(false);
    }

    public void Enable()
    {
        SetEnable(true);
    }

    public void Disable()
    {
        SetEnable(false);
    }

    /// <summary>
    /// With no name, the whole Mesh child is shown; with a name, only that meshes entry. Afterwards
    /// the item's AnimationsFramework, if present, re-registers its event delegate.
    /// </summary>
    public void Show(String mesh = null)
    {
        SetVisible(true, mesh);
        if (animations!=null)
        {
            animations.RegisterEventDelegateMethod();
        }
    }

    public void Hide(String mesh)
    {
        SetVisible(false, mesh);
    }
    public void Hide()
    {
        SetVisible(false);
    }

    /// <summary>
    /// Uses activeInHierarchy, so an active mesh under an inactive ancestor reports false. With no
    /// name and no Mesh child, it returns false.
    /// </summary>
    public Boolean IsItemVisible(String mesh = null)
    {
        if (mesh == null)
        {
            Transform visibleFind = gameObject.transform.FindChild("Mesh");
            if (visibleFind != null)
            {
                return visibleFind.gameObject.activeInHierarchy;
            }
            return false;
        }
        else
        {
            return (meshes[mesh].activeInHierarchy);
        }
    }
    /// <summary>
    /// Toggles the Collider child's active state, and does nothing if the item has no Collider
    /// child.
    /// </summary>
    private void SetEnable(bool s)
    {
        Transform visibleFind = gameObject.transform.FindChild("Collider");
        if (visibleFind != null)
        {
            visibleFind.gameObject.SetActive(s);
        }
    }
	
	/// <summary>
	/// Unlike SetEnable, this expects a Collider child to exist and throws when there is none.
	/// </summary>
	public Boolean IsItemEnabled()
	{
        
        Transform visibleFind = gameObject.transform.FindChild("Collider");
        return visibleFind.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// After toggling, animations stop whenever the target is inactive in the hierarchy, even right
    /// after SetActive(true) under an inactive parent. The whole-mesh branch looks up the
    /// AnimationsFramework on the item itself; the named branch looks it up on that mesh.
    /// </summary>
    private void SetVisible(bool s, String mesh = null)
    {

        if (mesh == null)
        {
            Transform visibleFind = gameObject.transform.FindChild("Mesh");
            if (visibleFind != null)
            {
                visibleFind.gameObject.SetActive(s);
				AnimationsFramework f=visibleFind.parent.GetComponent<AnimationsFramework>();
				if (!visibleFind.gameObject.activeInHierarchy)
				{
					if (f!=null)
					{
						f.StopAnimations();
					}
				}
            }
        }
        else
        {
            GameObject curMesh = meshes[mesh];
            curMesh.SetActive(s);
            AnimationsFramework f= curMesh.GetComponent<AnimationsFramework>();
            if (!curMesh.activeInHierarchy)
            {
                if (f!=null)
                {
                    f.StopAnimations();
                }
            }
        }
    }

    /// <summary>
    /// Sets the _Multiply shader float on every mesh. Sprite meshes use their renderer's material,
    /// while Spine meshes set it on every material of every atlas asset in their skeleton data,
    /// changing those asset materials directly.
    /// </summary>
    public void SetMeshColorMultiplier(float multiply)
    {
        foreach (GameObject curMesh in meshes.Values)
        {
			SkeletonAnimation skeletonAnimation = null;
			SpriteRenderer spr = curMesh.GetComponent<SpriteRenderer>();
            if (spr == null)
            {
		        skeletonAnimation = curMesh.GetComponent<SkeletonAnimation>();
            }
            if (spr != null)
            {
                spr.material.SetFloat("_Multiply", multiply);
            }
            if (skeletonAnimation != null)
            { 
                for (int i = 0; i < skeletonAnimation.skeletonDataAsset.atlasAssets.Length; i++)
                {
                    for (int j = 0; j < skeletonAnimation.skeletonDataAsset.atlasAssets[i].materials.Length; j++)
                    {
                        skeletonAnimation.skeletonDataAsset.atlasAssets[i].materials[j].SetFloat("_Multiply", multiply);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first entry, in list order, whose item names this object as commonTargetItem, or
    /// null if there is none.
    /// </summary>
    public virtual InventoryItemData AutoPinningItem()
    {
        foreach (InventoryItemData inventoryItem in InventoryManager.inventoryItemsList)
        {
            if (inventoryItem.item.commonTargetItem == this)
            {
                return inventoryItem;
            }
        }
        return null;
    }
    /// <summary>
    /// On the Windows player any hover counts; elsewhere only hovers while InputManager.click is
    /// set. Among overlapping items the larger z wins: an item at z -2 replaces a current itemOver
    /// at z -5, but not the reverse.
    /// </summary>
    void OnCommonOver()
    {
		if ((Application.platform==RuntimePlatform.WindowsPlayer)||(InputManager.click))
        {
	        if (CursorManager.itemOver == null||transform.position.z>CursorManager.itemOver.transform.position.z)
	        {
	            if (!cannotUseItemsOnThis)
	            {
	                CursorManager.itemOver = this;
	            }
	        }
		}

    }

    /// <summary>
    /// Moves the highlight to the current geometry center before playing it once, so it follows a
    /// helper that has moved.
    /// </summary>
    public void OnHighlight()
    {
        if (highlightScript && highlightIfEnabled)
        {
			highlightScript.transform.position=GetGeometryCenterPosition();
			highlightScript.StartHighlightOnce();
        }
    }
	
	public void OnDebug()
	{
	}

    /// <summary>
    /// Handler order matters here, because the back-button wiring copies onClick after RegisterItem
    /// and OnHighlight have been added to it.
    /// </summary>
    void Start()
    {
        if (bulbBoyToInteract == null)
        {
            bulbBoyToInteract = Globals.bulbBoy;
        }
        string n = gameObject.name;
        if (animations != null)
        {
            animations.LookForSkeletonAnimation();
        }
        if (this is ICollectable)
        {
            inventoryItemData.LoadIcon();
        }
        // Added before RegisterItem, so these handlers run ahead of subclass handlers in the
        // multicast order.
        onOver += OnCommonOver;
        onLogic += OnDebug;
        RegisterItem();
        if (highlightIfEnabled)
        {
            onClick += OnHighlight;
        }

        // back button enabling
        if (backButtonEnabled)
        {
			// The scene's ButtonReturnTouch child is hidden by default and stored as the scene's
			// back button, flagged as a mini-location button.
			Transform t=scene.transform.FindChild("ButtonReturnTouch");
            if (t!=null)
			{
				t.gameObject.SetActive(false);
				scene.backButtonFromSubScene = t.gameObject.GetComponent<MainMenu_Button>();
				scene.backButtonFromSubScene.miniLocationButton=true;
			}
            // For pad players, the collider is disabled and onClick is appended to onBackButton.
            // Delegates are immutable, so handlers added to onClick later are not included.
            if (UserInterfaceManager.playerUsingPad)
            {
                Disable();
                if (onClick != null)
                {
                    onBackButton += onClick;
                }
            }
            else
            if (UserInterfaceManager.playerUsingTouch)
            {
                // For touch players, the collider is disabled and the return button is shown
                // instead, with onClick subscribed to its onClicked.
                Disable();
                if (t != null)
                {
                    t.gameObject.SetActive(true);
                    if (onClick != null)
                    {
                        scene.backButtonFromSubScene.onClicked += onClick;
                    }
                    // Below 16:9 this repositions the button relative to (-size*aspect, -size).
                    // Example: aspect 1.333 and a computed size of 6 give x = -8+1.8 = -6.2 and y
                    // = -6+1.8 = -4.2.
                    float aspect = ((float)Screen.width) / ((float)Screen.height);
					if (aspect < (16f / 9f)&&(scene.changeCameraForScreenProportions))
                    {
                        float camSizeReal = SubGameScene.CalculateOrthographicSize(aspect);

                        t.localPosition = new Vector3((-1) * camSizeReal * aspect + 1.8f, (-1) * camSizeReal + 1.8f, -9.2f);
                    }
                }
            }
        }

    }

    public void ResetHightlight()
    {
        highlightAmplitude = 0.0f;
    }

    void UpdateHighlight()
    {
    }

    /// <summary>
    /// Does nothing until GameSceneManager has an active sub-scene. For back-button items, a back
    /// press fires onBackButton only while the cursor is shown and this item's scene is the current
    /// sub-scene.
    /// </summary>
    void Update()
    {
		if (GameSceneManager.actualSubScene==null)
		{
			return;
		}
        UpdateHighlight();
        
        if (onLogic != null)
        {
            onLogic();
        }
        if (backButtonEnabled && (CursorManager.showCursor))
        {
            if ((InputManager.backButtonDown)&&(onBackButton!=null))
            {
				if (scene==GameSceneManager.actualSubScene)
				{
                	onBackButton();
				}
            }
        }
    }

	/// <summary>
	/// Saves the current animation time scale and sets it to 100. Pair this with SlowDownAnimation
	/// to restore the saved scale.
	/// </summary>
	public void SpeedUpAnimation()
	{
		oldTimeScale=animations.GetTimeScale();
		animations.SetTimeScale(100.0f);
	}
	public void SlowDownAnimation()
	{
		StartCoroutine(SlowDownAnimationCoroutine());
	}
	/// <summary>
	/// Waits for the time reported by DurationToAnimationEnd, then restores the saved scale. If
	/// SpeedUpAnimation was not called first, the -1 marker leaves the scale untouched.
	/// </summary>
	private IEnumerator SlowDownAnimationCoroutine()
	{
		yield return new WaitForSeconds(animations.DurationToAnimationEnd());
		if (oldTimeScale!=-1.0f)
		{
			animations.SetTimeScale(oldTimeScale);
			oldTimeScale=-1.0f;
		}
		yield return null;
	}
}
