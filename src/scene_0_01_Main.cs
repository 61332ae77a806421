/*
 * Controls the main room and tracks its two quest stages. On first entry it chooses between
 * loading a save, presenting an intro sub-room, or a normal fade in. After a fresh fade in it
 * starts the opening sequence, and Logic then advances that sequence every update. After
 * deserialization it restores the sequence's state and restarts the TV.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[DoNotSerializePublic]
public class scene_0_01_Main : SubGameScene
{
	private struct_0_01_StartSequence startSequence;

	public GameObject soundsTVHelper;

	[SerializeThis]
	public int startSequenceState;

    public Material bbLightSitMaterial;

    public Material bbLightWalkMaterial;
	
	/// <summary>
	/// Makes the thoughts bubble stop only on the player's first movement.
	/// </summary>
	private bool stopOnce;

	private bool introPresented;

	/// <summary>
	/// Each stage keeps a hint image name. The Teeth item marks grandpaStage finished.
	/// </summary>
	public MainSceneStage tvStage = new MainSceneStage("image_0_01_thought_telly");
	
	public MainSceneStage grandpaStage = new MainSceneStage("image_0_01_thought_dental");

	public MainSceneStage[] Stages
	{
		get
		{
			// Builds a new array on each access.
			return new[] {this.tvStage, this.grandpaStage};
		}
	}
	
	/// <summary>
	/// True only when every stage in Stages is finished.
	/// </summary>
	public bool isSceneFinished()
	{
		for (int i = 0; i < Stages.Length; i++)
		{
			if (!Stages[i].IsFinished)
			{
				return false;
			}
		}
		return true;
	}

    public class MainSceneStage
    {
        bool _finished;
        readonly string _hintName;

        public MainSceneStage(string hintName = "", bool finished = false)
        {
            this._finished = finished;
            this._hintName = hintName;
        }

        public MainSceneStage()
        {
            this._finished = false;
            this._hintName = string.Empty;
        }

        public bool IsFinished
        {
            get
            {
                return this._finished;
            }
            set
            {
                this._finished = value;
            }
        }

        public string HintName
        {
            get
            {
                return this._hintName;
            }
        }
    }

	void Start()
	{
		GameSceneManager.StartSceneWithName("Subroom_Main");
		// Fades stay blocked until BeginToFadeIn finds no save to load, or until RestoreCoroutine
		// runs after a load.
		FadeManager.blockFadeManager = true;
		Globals.bulbBoy.lightManager.off = 1.5f;
	}
	
	public override void Logic()
	{
		if (Globals.bulbBoy.moveSystem.moving && !stopOnce)
		{
			Globals.bubblesManager.StopBubble("scene_0_01_thoughts");
			stopOnce = true;
		}

		startSequence.Update();
	}

	public override void BeginToFadeIn()
	{
		npcs["Mothdog"].transform.FindChild("Collider2DVLS_2").gameObject.SetActive(false);

		GameObject tvHelper = items["TV_Set"].GetComponent<item_0_01_TV>().helpers["ManualSoundsHelper"];
		Globals.soundSystem.SetManualAtPoint("tvb1_alien", tvHelper);
		Globals.soundSystem.SetManualAtPoint("tvb2_he-man", tvHelper);
		Globals.soundSystem.SetManualAtPoint("tvb3_ringu", tvHelper);
		this.soundsTVHelper = tvHelper;

        // The walk material is remembered only while the light is not using the sit material, so
        // the sit one never replaces it.
        if (Globals.bulbBoy.lightManager.lightSprite.Material != bbLightSitMaterial)
        {
            bbLightWalkMaterial = Globals.bulbBoy.lightManager.lightSprite.Material;
        }

        if (firstTime)
        {
            Globals.bulbBoy.lightManager.lightSprite.Material = bbLightSitMaterial;
            if (Globals.LoadGame())
            {
                isLoadingGame = true;
            }
		}

		if (!isLoadingGame)
		{
			FadeManager.blockFadeManager = false;
		}

		// On a fresh first visit the intro sub-room starts instead of the normal fade in.
		// introPresented keeps it from running twice.
		if (firstTime && !isLoadingGame && !introPresented)
		{
			introPresented = true;
			FadeManager.ResetManager();
			GameSceneManager.actualSubScene = null;
            GameSceneManager.StartSceneWithName("Subroom_Main_0_00");
		}
		else
		{
			base.BeginToFadeIn();
			if (firstTime && !isLoadingGame)
			{
				// The light's off value is 1 after a fresh start and 1.5 after a load or a later
				// visit.
				Globals.bulbBoy.lightManager.off = 1f;
			}
			else
			{
				Globals.bulbBoy.lightManager.off = 1.5f;
			}
        }
	}
	
	protected override void FadeInCompleted()
	{		
		if (firstTime && !isLoadingGame)
		{
			startSequence.Start();
		}
		base.FadeInCompleted();

		if (isLoadingGame)
		{
			// After a load the cursor reference count is reset.
			CursorManager.ResetCursorReferenceCount();
		}
	}
	
	public override void AwakeScene()
	{
		this.startSequence = new struct_0_01_StartSequence(this);
        bbLightSitMaterial = Resources.Load<Material>("Light60Points_BB_Sit0_01");
	}
	
	private IEnumerator RestoreCoroutine()
	{
		// One second after deserialization, fades are unblocked and the TV in its sub-room is
		// restarted.
		yield return new WaitForSeconds(1f);
		FadeManager.blockFadeManager = false;

		scene_0_01A_TV tvSubRoom = GameSceneManager.GetSceneWithName("Subroom_TV").GetComponent<scene_0_01A_TV>();
		tvSubRoom.tvSet.restart(false);

		yield return null;
	}

	private void OnDeserialized()
	{
		// Restores the sequence state saved as an int before the restore coroutine runs.
		this.startSequence.state = (struct_0_01_StartSequence.State)this.startSequenceState;
		base.StartCoroutine(this.RestoreCoroutine());
	}
}
