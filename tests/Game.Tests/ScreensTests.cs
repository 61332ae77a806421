/*
 * Drives game scenes end to end: each test boots a level, feeds scripted inputs to Do, such as
 * waits, clicks at screen points or on named objects, drags, keys, button presses and added
 * components, then checks the managers' statics, PlayerPrefs and LevelSerializer.SavedGames.
 * RunUntil polls a condition for up to the given seconds while the game keeps running, for steps
 * like scene changes that finish over several frames. Settings a screen reads on start, such as
 * PlayerPrefs keys, are set before Boot, while saves are added after it. Cursor statics outlive a
 * Boot, so tests that depend on the cursor reset them first.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using GameHost;
using UnityEngine;
using Xunit;

/// The boot, the splash, gamma and title screens, the in-game menu and the debug panels (jobs 1-4, 21, 24).
public class ScreensTests : GameTest
{
	/// <summary>
	/// A level that boots straight into play; the title test also stores it as the saved level to
	/// continue.
	/// </summary>
	const string playable = "1_05B_HeadlessChicken";

	static void AddSave(string level)
	{
		LevelSerializer.SaveEntry entry = new LevelSerializer.SaveEntry();
		entry.Name = "test";
		entry.Caption = "test";
		entry.Level = level;
		entry.Data = "{}";
		// Called after Boot, so the entry exists while the screen under test runs; the tests then
		// check whether the key for level is still there.
		LevelSerializer.SavedGames[level].Add(entry);
	}

	/// The cursor as a fresh run of the player has it: no hide requests, no effort cursor (the statics outlive a Boot,
	/// and the title screen sets the effort cursor).
	static void FreshCursor()
	{
		CursorManager.ResetCursorReferenceCount();
		CursorManager.effortCursor = false;
	}

	static string NextSceneOfSplash()
	{
		// Reads the splash's private choice of next scene by reflection; if the field is renamed,
		// f is null and GetValue throws.
		FieldInfo f = typeof(scene_company).GetField("nextscene", BindingFlags.Instance | BindingFlags.NonPublic);
		// An empty string here means the splash has not chosen yet, as after a click that comes
		// too early.
		return (string)f.GetValue(UnityEngine.Object.FindObjectOfType<scene_company>());
	}

	// Job 1 -------------------------------------------------------------------------------------------

	[Fact]
	public void PlayableLevelBootsWithItsManagersWired()
	{
		Boot(playable);
		GameObject managers = Globals.managers;
		foreach (Type t in new Type[] { typeof(InventoryManager), typeof(GameSceneManager), typeof(InputManager), typeof(FadeManager),
			typeof(UserInterfaceManager), typeof(CursorManager), typeof(BubbleManager), typeof(SoundSystem) })
			Assert.NotNull(managers.GetComponent(t));
		Assert.Same(GameObject.FindGameObjectWithTag("BulbBoy").GetComponent<BulbBoy>(), Globals.bulbBoy);
		Assert.Same(InitManagers.cameraMain.GetComponent<CC_BrightnessContrastGamma>(), Globals.bcg);
		Assert.Equal("AudioListener", Globals.musicObject.name);
		// The menu scene sits at x -500, the spot the camera moves to when the in-game menu opens.
		Assert.Equal(-500f, GameSceneManager.menuScene.transform.position.x);
		Assert.Equal("Subroom_Main", GameSceneManager.mainScene.name);
		// Booting a level records its name, which the title screen later reads to continue.
		Assert.Equal(playable, PlayerPrefs.GetString("SavedLevelName"));
	}

	// Job 2: the company splash ------------------------------------------------------------------------

	[Fact]
	public void SplashPicksTheGammaScreenOnTheFirstRunButStaysOnThisLayout()
	{
		Boot("company");
		Do("wait 3");
		// Without the AlreadySetGamma key, the splash picks the gamma screen within 3 seconds.
		Assert.Equal("gammascreen", NextSceneOfSplash());
		Do("wait 2");
		// Two seconds later the level is still the splash, so picking a scene does not load it by
		// then.
		Assert.Equal("company", Level);
	}

	[Fact]
	public void SplashClickAfterOneSecondPicksTheTitleOnceGammaIsSet()
	{
		PlayerPrefs.SetInt("AlreadySetGamma", 1);
		Boot("company");
		// A click at 0.5 s is too early and leaves the choice empty; the second click lands at
		// about 1 s and is taken.
		Do("wait 0.5", "click 960 540");
		Assert.Equal(string.Empty, NextSceneOfSplash());
		Do("wait 0.5", "click 960 540");
		Assert.Equal("Titlescreen", NextSceneOfSplash());
	}

	[Fact]
	public void SplashWithAClearFileWipesSavesAndSettings()
	{
		string before = Directory.GetCurrentDirectory();
		// A unique folder, 32 hex digits with no dashes, so runs never share a clear file.
		string dir = Path.Combine(Path.GetTempPath(), "screens-clear-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "clear"), string.Empty);
		try
		{
			// The current directory is process-wide, so it is restored in finally before the
			// folder is deleted.
			Directory.SetCurrentDirectory(dir);
			PlayerPrefs.SetInt("AlreadySetGamma", 1);
			Boot("company");
			// The save is added after Boot, so the wipe has to happen in the frames of the 0.1 s
			// wait.
			AddSave("1_01_bulbroom2");
			Do("wait 0.1");
			Assert.Empty(LevelSerializer.SavedGames);
			Assert.False(PlayerPrefs.HasKey("AlreadySetGamma"));
		}
		finally
		{
			Directory.SetCurrentDirectory(before);
			Directory.Delete(dir, true);
		}
	}

	// Job 2: the gamma screen --------------------------------------------------------------------------

	[Fact]
	public void GammaSliderDragSetsTheCameraAndOkStoresItAndGoesToTheTitle()
	{
		FreshCursor();
		Boot("gammascreen");
		// The builder's track: a drag to its left end sets gamma 0 (minValue), the camera's brightness -50.
		Do("wait 1", "drag Slider 10 540");
		CC_BrightnessContrastGamma bcg = Camera.main.GetComponent<CC_BrightnessContrastGamma>();
		Assert.Equal(0f, bcg.gamma, 3);
		Assert.Equal(-50f, bcg.brightness, 2);

		// To its right end: maxValue 3, which OK (not passed over by the drag) stores before it goes to the title.
		Do("drag Slider 1900 540", "wait 0.5");
		Assert.Equal(3f, bcg.gamma, 3);
		// Dragging alone never marks gamma as set; only OK stores it.
		Assert.False(PlayerPrefs.HasKey("AlreadySetGamma"));
		Do("click ButtonOK");
		Assert.Equal(3f, PlayerPrefs.GetFloat("GameSettingsGamma"), 3);
		// Both stored keys hold the slider's value of 3.
		Assert.Equal(3f, PlayerPrefs.GetFloat("GameSettingsBrightness"), 3);
		Assert.Equal(1, PlayerPrefs.GetInt("AlreadySetGamma"));
		Assert.True(RunUntil(delegate { return Level == "Titlescreen"; }, 5f));
	}

	// Job 2: the title ---------------------------------------------------------------------------------

	[Fact]
	public void TitleIgnoresAnEarlyClickThenContinuesTheSavedLevel()
	{
		PlayerPrefs.SetString("SavedLevelName", playable);
		Boot("Titlescreen");
		// A click at 0.5 s is dropped, and 2 seconds later the title is still shown.
		Do("wait 0.5", "click 960 540", "wait 2");
		Assert.Equal("Titlescreen", Level);
		Do("click 960 540");
		Assert.True(RunUntil(delegate { return Level == playable; }, 5f));
	}

	[Fact]
	public void TitleWithASavedTrailerDeletesTheSavesFirst()
	{
		PlayerPrefs.SetString("SavedLevelName", "trailer");
		Boot("Titlescreen");
		AddSave("1_01_bulbroom2");
		// At 1.2 s a click is accepted, unlike at 0.5 s.
		Do("wait 1.2", "click 960 540");
		// The saves are gone within the same Do step, before the level loads.
		Assert.Empty(LevelSerializer.SavedGames);
		Assert.True(RunUntil(delegate { return Level == "trailer"; }, 5f));
	}

	[Fact]
	public void TitleEscapeQuits()
	{
		Boot("Titlescreen");
		// After Escape, Host.Do reports false instead of carrying on, and the log records the
		// quit.
		Assert.False(Host.Do("key Escape"));
		Assert.Contains("Log: quit", log);
	}

	// Job 4: the in-game menu --------------------------------------------------------------------------

	[Fact]
	public void MenuButtonFadesToTheMenuFreezesTimeAndTintsGreenAndResumeFadesBack()
	{
		FreshCursor();
		Boot(playable);
		Assert.True(RunUntil(delegate { return CursorManager.showCursor; }, 10f));
		CC_HueSaturationValue hsv = InitManagers.cameraMain.transform.FindChild("InterfaceCamera").GetComponent<CC_HueSaturationValue>();
		// A marked hue shows that the menu sets it to 0 and that resume puts this value back.
		hsv.hue = -120f;
		Do("click MenuButton");
		Assert.True(RunUntil(delegate { return MenuScene.isVisible && Time.timeScale == 0f; }, 3f));
		Assert.Equal(new Vector3(-500f, 0f, -10f), Camera.main.transform.position);
		Assert.Equal(0f, hsv.hue);
		Do("wait 2", "click ButtonResume");
		Assert.True(RunUntil(delegate { return !MenuScene.isVisible && Time.timeScale == 1f; }, 3f));
		Assert.Equal(-120f, hsv.hue);
		Assert.Equal(0f, Camera.main.transform.position.x);
		// On return, the interface camera's size again matches the main camera's.
		Assert.Equal(InitManagers.cameraMain.orthographicSize, hsv.GetComponent<Camera>().orthographicSize);
		float x = Globals.bulbBoy.transform.position.x;
		// A click on the right side has to move BulbBoy more than one unit within a second, so
		// input works after resume.
		Do("click 1500 300", "wait 1");
		Assert.True(Globals.bulbBoy.transform.position.x > x + 1f);
	}

	/// The menu hides the item bar; its return lets the bar stay out on a release at the top, where the oil can is
	/// pinned and then used on the knight.
	[Fact]
	public void AfterTheMenuTheBarStaysOutOnAReleaseAtTheTopAndAPinnedItemIsUsed()
	{
		FreshCursor();
		Boot("1_02_Corridor2");
		Do("wait 10", "click Locker", "wait 5", "click OilCan", "wait 8", "click MenuButton", "wait 2", "click ButtonResume", "wait 3");
		// Opens the bar and releases near the top of the screen at y 1010; progress 1 means it is
		// fully out.
		Do("click InventoryButton", "click 1400 1010");
		Assert.Equal(1f, InventoryManager.inventoryShowing.GetProgress());
		// The click at 960 pins the oil can, and the click on the knight uses it, so the item
		// leaves the list.
		Do("click 960 1010", "click HeadlessKnight", "wait 8");
		Assert.DoesNotContain(InventoryManager.inventoryItemsList, delegate(InventoryItemData item) { return item.name == "OilCan"; });
	}

	// Jobs 21 and 24: the debug panels and the log overlay (no code places them; a scene would) ------------

	[Fact]
	public void DeleteSaveGamesMenuDeletesOneLevelThenAll()
	{
		Boot("Titlescreen");
		AddSave("1_01_bulbroom2");
		AddSave("1_02_corridor2");
		// Attaches the panel's component; each press then names a button by its label.
		Do("add DeleteSaveGamesMenu");
		Do("press Delete 1_01_bulbroom2");
		Assert.False(LevelSerializer.SavedGames.ContainsKey("1_01_bulbroom2"));
		Assert.True(LevelSerializer.SavedGames.ContainsKey("1_02_corridor2"));
		// The stored PlayerPrefs string no longer names the level, so the deletion persisted.
		Assert.DoesNotContain("1_01_bulbroom2", PlayerPrefs.GetString("LevelSerializer.SavedGames"));
		Do("press Delete All Saved Games");
		Assert.Empty(LevelSerializer.SavedGames);
	}

	[Fact]
	public void PauseMenuOpensOnPStopsTimeAndItsButtonsWork()
	{
		Boot("Titlescreen");
		AddSave("1_01_bulbroom2");
		// A press while no button is drawn is dropped, not kept for the panel that opens later.
		Do("add PauseMenu", "wait 0.1", "press Resume Game", "key P");
		Assert.Contains("Warning: Unknown input: press Resume Game", log);
		// P opens the panel and sets the time scale to 0.
		Assert.Equal(0f, Time.timeScale);
		Do("press Delete All Saved Games and Settings");
		Assert.False(LevelSerializer.SavedGames.ContainsKey("1_01_bulbroom2"));
		Do("press Resume Game");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LoggerShowsTheLastFiveLogLinesUntilDisabled()
	{
		Boot("Titlescreen");
		Do("add Logger");
		Logger logger = UnityEngine.Object.FindObjectOfType<Logger>();
		// Six lines are logged, one more than the overlay keeps.
		for (int i = 1; i <= 6; i++) Debug.Log("line " + i);
		Do("wait 0.02");
		Assert.Equal(5, GUI.labels.Count);
		Assert.EndsWith(" - line 2", GUI.labels[0]);
		Assert.EndsWith(" - line 6", GUI.labels[4]);
		logger.enabled = false;
		Debug.Log("line 7");
		logger.enabled = true;
		Do("wait 0.02");
		Assert.EndsWith(" - line 6", GUI.labels[4]);
	}
}
