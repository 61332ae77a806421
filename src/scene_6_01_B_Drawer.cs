/*
 * Shows the diary in the drawer subroom. It appears as a closed book, or as the open book on one
 * of two pages; each page enables its own diary page item and set of illustration items and hides
 * the rest. The open page is stored in PlayerPrefs under Scene6_01ShouldStartInsideDrawer (1 for
 * First, 2 for Second) and read back on each fade-in. This happens only when the grandpa NPC's
 * standHappy is true; otherwise the book is shown closed. Fading in and out plays drawer sounds
 * and moves the camera between (0, 15, 0) and (0, -15, 0).
 */
using UnityEngine;

public class scene_6_01_B_Drawer : SubGameScene
{
	public enum Page
	{
		Closed = 0,
		First,
		Second
	}

	/// <summary>
	/// kniga is the sprite for either open page and knigaClosed the sprite for Page.Closed.
	/// ChangePageTo enables exactly one of them.
	/// </summary>
	private SpriteRenderer kniga;
	private SpriteRenderer knigaClosed;
	private npc_6_01_Grandpa grandpa;

	/// <summary>
	/// Defaults to First. ChangePageToOpposite sends every page other than First, Closed included,
	/// to First.
	/// </summary>
	private Page page = Page.First;

	public override void AwakeScene()
	{
		// Both sprites are found by child path under Background/Mesh. If a child is missing,
		// FindChild returns null and the following call fails.
		kniga = transform.FindChild("Background").FindChild("Mesh").FindChild("kniga").GetComponent<SpriteRenderer>();
		knigaClosed = transform.FindChild("Background").FindChild("Mesh").FindChild("kniga_zamknieta").GetComponent<SpriteRenderer>();
	}

	void Start()
	{
		// BeginToFadeIn reads grandpa.standHappy, so it depends on this lookup having run first.
		grandpa = GameSceneManager.mainScene.npcs["Grandpa"].GetComponent<npc_6_01_Grandpa>();
	}

	public void ChangePageToOpposite()
	{
		// The page-turn sound plays on every call. ChangePageTo then also stores the new page in
		// PlayerPrefs.
		Globals.soundSystem.PlayManual("page_turn");
		if (page == Page.First)
		{
			ChangePageTo(Page.Second);
		}
		else
		{
			ChangePageTo(Page.First);
		}
	}

	/// <summary>
	/// With assignPage false, the page is only displayed: the page field and PlayerPrefs keep their
	/// previous value. BeginToFadeIn uses this for Closed so the last open page is kept.
	/// </summary>
	public void ChangePageTo(Page p, bool assignPage = true)
	{
		if (assignPage)
		{
			page = p;
			// Any page other than First is stored as 2.
			if (page == Page.First)
				PlayerPrefs.SetInt("Scene6_01ShouldStartInsideDrawer", 1);
			else
				PlayerPrefs.SetInt("Scene6_01ShouldStartInsideDrawer", 2);
		}

		// Every case sets both sprites and all sixteen items explicitly, so the result does not
		// depend on which page was shown before.
		switch (p)
		{
			// Closed hides both diary pages and all fourteen illustrations.
			case Page.Closed:
				{
					knigaClosed.enabled = true;
					kniga.enabled = false;

					items["DiaryPage1"].GetComponent<item_6_01B_DiaryPage>().HideAndDisable();
					items["DiaryPage2"].GetComponent<item_6_01B_DiaryPage>().HideAndDisable();

					items["0_01_Dayroom1"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["1_01_BulbRoom1"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["1_02_Corridor2"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["1_03_Dayroom2"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["1_04F_Picnic"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["1_05B_HeadlessChicken"].GetComponent<item_6_01B_Illustration>().HideAndDisable();

					items["2_04_Poopess"].GetComponent<item_6_01B_Illustration>().HideAndDisable();

					items["3_03F_Fishing"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["3_01_Sewers"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["3_04B_Earthworm"].GetComponent<item_6_01B_Illustration>().HideAndDisable();

					items["4_03F_WateringStrawberries"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["4_04B_Skullberry"].GetComponent<item_6_01B_Illustration>().HideAndDisable();

					items["5_02_SnottyBunny"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["5_05B_PossessedGrandpa"].GetComponent<item_6_01B_Illustration>().HideAndDisable();

					break;
				}
			// First shows DiaryPage1 and the seven illustrations from 0_01_Dayroom1 through
			// 2_04_Poopess. The seven from 3_03F_Fishing onward are hidden.
			case Page.First:
				{
					knigaClosed.enabled = false;
					kniga.enabled = true;

					items["DiaryPage1"].GetComponent<item_6_01B_DiaryPage>().ShowAndEnable();
					items["DiaryPage2"].GetComponent<item_6_01B_DiaryPage>().HideAndDisable();

					items["0_01_Dayroom1"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();
					items["1_01_BulbRoom1"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();
					items["1_02_Corridor2"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();
					items["1_03_Dayroom2"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();
					items["1_04F_Picnic"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();
					items["1_05B_HeadlessChicken"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();

					items["2_04_Poopess"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();

					items["3_03F_Fishing"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["3_01_Sewers"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["3_04B_Earthworm"].GetComponent<item_6_01B_Illustration>().HideAndDisable();

					items["4_03F_WateringStrawberries"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["4_04B_Skullberry"].GetComponent<item_6_01B_Illustration>().HideAndDisable();

					items["5_02_SnottyBunny"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["5_05B_PossessedGrandpa"].GetComponent<item_6_01B_Illustration>().HideAndDisable();

					break;
				}
			// Second is the mirror of First: DiaryPage2 and the seven illustrations from
			// 3_03F_Fishing through 5_05B_PossessedGrandpa are shown, and the rest are hidden.
			case Page.Second:
				{
					knigaClosed.enabled = false;
					kniga.enabled = true;

					items["DiaryPage1"].GetComponent<item_6_01B_DiaryPage>().HideAndDisable();
					items["DiaryPage2"].GetComponent<item_6_01B_DiaryPage>().ShowAndEnable();

					items["0_01_Dayroom1"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["1_01_BulbRoom1"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["1_02_Corridor2"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["1_03_Dayroom2"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["1_04F_Picnic"].GetComponent<item_6_01B_Illustration>().HideAndDisable();
					items["1_05B_HeadlessChicken"].GetComponent<item_6_01B_Illustration>().HideAndDisable();

					items["2_04_Poopess"].GetComponent<item_6_01B_Illustration>().HideAndDisable();

					items["3_03F_Fishing"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();
					items["3_01_Sewers"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();
					items["3_04B_Earthworm"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();

					items["4_03F_WateringStrawberries"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();
					items["4_04B_Skullberry"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();

					items["5_02_SnottyBunny"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();
					items["5_05B_PossessedGrandpa"].GetComponent<item_6_01B_Illustration>().ShowAndEnable();

					break;
				}
		}
	}

	public override void BeginToFadeIn()
	{
		base.BeginToFadeIn();

		if (grandpa.standHappy)
		{
			// GetInt returns 0 when the key was never set. Both 0 and 1 map to First, and 2 or
			// more maps to Second.
			var p = PlayerPrefs.GetInt("Scene6_01ShouldStartInsideDrawer");
			if (p < 2)
			{
				page = Page.First;
			}
			else
			{
				page = Page.Second;
			}
			// Passing the assigned page again also rewrites PlayerPrefs with the same value.
			ChangePageTo(page);
		}
		else
		{
			ChangePageTo(Page.Closed, false);
		}

		Globals.soundSystem.PlayManual("drawer_open");
		// On the first visit, a zero-duration move to (0, -15, 0) is started before the 0.6-second
		// ease-out move to (0, 15, 0).
		if (firstTime)
		{
			StartCoroutine(GetComponent<CameraMovement>().MoveToSequenceCoroutine(new Vector3(0, -15f, 0), iTween.EaseType.linear, 0f, false, false));
		}
		Globals.soundSystem.PlayManual("drawer_open");

		Globals.StartCoroutineWithCursorManagement(this, GetComponent<CameraMovement>().MoveToSequenceCoroutine(new Vector3(0, 15f, 0), iTween.EaseType.easeOutSine, 0.6f, false, false));
	}

	public override void BeginToFadeOut(SubGameScene nextScene, string bbReverseAnim)
	{
		base.BeginToFadeOut(nextScene, bbReverseAnim);
		Globals.soundSystem.PlayManual("drawer_close");
		Globals.soundSystem.PlayManual("drawer_close");

		// Closing moves the camera to (0, -15, 0) over 0.4 seconds with ease-in. This reverses the
		// 0.6-second ease-out move used on fade-in.
		Globals.StartCoroutineWithCursorManagement(this, GetComponent<CameraMovement>().MoveToSequenceCoroutine(new Vector3(0, -15f, 0), iTween.EaseType.easeInSine, 0.4f, false, false));
	}

	protected override void FadeOutCompleted(SubGameScene nextScene)
	{
		base.FadeOutCompleted(nextScene);
	}

	protected override void FadeInCompleted()
	{
		base.FadeInCompleted();
	}

	public override void OnRestarted()
	{
	}

	public override void Logic()
	{
	}
}
