using System;
using UnityEngine;
using Xunit;

/// Save, load and delete (job 11), game over and restart (12), the effort challenge (13), chapter replay (23).
public class SaveTests : GameTest
{
	static SubGameScene Main
	{
		get { return GameSceneManager.mainScene; }
	}

	static npc_6_01_Grandpa Grandpa
	{
		get { return Main.npcs["Grandpa"].GetComponent<npc_6_01_Grandpa>(); }
	}

	/// 3_03F_Fishing saves "AfterStartScene" at the end of its own intro.
	static void PlayFishingIntro()
	{
		Boot("3_03F_Fishing");
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStartScene", 40f));
	}

	/// The epilogue from its start (the kiss, Grandpa's speech, his choke) until a click gets the hero off his seat.
	static void StartEpilogue()
	{
		Boot("6_01_Epilog");
		Assert.True(RunUntil(() => scene_6_01_Main.canGetDown && CursorManager.showCursor, 60f));
		Do("click 960 540", "wait 1");
	}

	/// Clicking the choking Grandpa walks the hero to him and starts the effort; 14 clicks pass its two stages.
	static void SaveGrandpa()
	{
		Do("click Grandpa");
		Assert.True(RunUntil(() => Globals.bulbBoy.effort, 10f));
		float effort = Globals.bulbBoy.effortValue;
		for (int i = 0; i < 14; i++) Do("click 960 540");
		Assert.True(Globals.bulbBoy.effortValue > effort + 0.5f);
		Assert.True(RunUntil(() => Globals.lastSaveName == "EpilogAfterStartSequence", 10f));
	}

	[Fact]
	public void MilestoneSaveLoadsInPlaceUntilTheLevelsSavesAreDeleted()
	{
		PlayFishingIntro();
		npc_3_03F_Frog frog = Main.npcs["Frog"].GetComponent<npc_3_03F_Frog>();
		npc_3_03F_Earthworm worm = Main.npcs["Earthworm"].GetComponent<npc_3_03F_Earthworm>();
		int stage = worm.walkStage;
		frog.radishCount = 3;
		worm.walkStage = stage + 3;
		worm.animations.StartAnimation("idle");
		Globals.lastSaveName = null;

		Assert.True(Globals.LoadGame());
		Assert.Equal(0, frog.radishCount);
		Assert.Equal(stage, worm.walkStage);
		// The worm's OnDeserialized replays the crawl of the restored stage.
		Assert.Equal("move_" + (stage - 1), worm.animations.lastStartedAnimationName);
		Assert.Equal("AfterStartScene", Globals.lastSaveName);

		// The restart-fresh mark of the debug panels: no entry is loaded.
		PlayerPrefs.SetInt("3_03f_fishing_SavedGame", -1);
		Assert.False(Globals.LoadGame());
		PlayerPrefs.SetInt("3_03f_fishing_SavedGame", 0);
		Globals.DeleteSaveGamesFromLevel("3_03F_Fishing");
		Assert.False(Globals.LoadGame());

		// A milestone saved with the blocker waits until saving is no longer blocked.
		Globals.blockSave = true;
		Globals.SaveGameWithBlocker(frog, "Blocked");
		Do("wait 0.5");
		Assert.False(Globals.LoadGame());
		Globals.blockSave = false;
		Do("wait 0.1");
		Assert.True(Globals.LoadGame());
		Assert.Equal("Blocked", Globals.lastSaveName);
	}

	/// A radish saved while it spawns comes back dry and frees the spawn lock the other radishes and the tree wait on.
	[Fact]
	public void RadishSavedWhileSpawningLoadsShownAndFreesTheSpawnLock()
	{
		PlayFishingIntro();
		item_3_03F_Radish_A radish = UnityEngine.Object.FindObjectOfType<item_3_03F_Radish_A>();
		radish.ChangeState(item_3_03F_Radish_A.State.Dry);
		Globals.SaveGame("RadishSpawning");
		// The builder gives the radishes' room no Tree1, so the live spawn stops there; the lock is let go as its end would.
		item_3_03F_Radish_A.spawnInProgress = false;
		Boot("3_03F_Fishing");
		Assert.True(RunUntil(() => Main.isLoadingGame, 5f));
		Do("wait 1");
		Assert.Equal(item_3_03F_Radish_A.State.Dry, (item_3_03F_Radish_A.State)UnityEngine.Object.FindObjectOfType<item_3_03F_Radish_A>().GetState());
		Assert.False(item_3_03F_Radish_A.spawnInProgress);
	}

	/// The oven's Cooked state (entered as the oven room's cook sequence enters it) bakes and saves "BakedCake"; a new
	/// run loads the oven back in that state, so a click opens the oven instead of baking again.
	[Fact]
	public void BakedCakeSaveKeepsTheOvenCookedAndItsClickOpensIt()
	{
		Boot("1_05B_HeadlessChicken");
		Assert.True(RunUntil(() => Globals.bulbBoy.gameObject.activeSelf && CursorManager.showCursor, 10f));
		Main.items["Oven"].GetComponent<item_1_05B_Oven>().ChangeState(item_1_05B_Oven.State.Cooked);
		Assert.True(RunUntil(() => Globals.lastSaveName == "BakedCake", 10f));

		Boot("1_05B_HeadlessChicken");
		item_1_05B_Oven oven = Main.items["Oven"].GetComponent<item_1_05B_Oven>();
		Assert.True(RunUntil(() => Main.isLoadingGame, 5f));
		Assert.Equal(item_1_05B_Oven.State.Cooked, (item_1_05B_Oven.State)oven.GetState());
		Do("wait 3", "click Oven");
		Assert.True(RunUntil(() => oven.animations.skeletonAnimation.AnimationName == "open_loop", 5f));
		Assert.Equal("Subroom_Main", Room);
		Assert.True(CursorManager.showCursor);
		Do("click 100 300", "wait 0.5");
		Assert.True(Globals.bulbBoy.moveSystem.moving);
	}

	[Fact]
	public void SavedLevelContinuesFromTheTitleAfterARestart()
	{
		PlayFishingIntro();
		// A new run keeps nothing in memory: the preferences come from the file again, the saved games from them.
		PlayerPrefs.path = PlayerPrefs.path;
		LevelSerializer.SavedGames.Clear();
		Boot("Titlescreen");
		Do("wait 2", "click 960 540");
		Assert.True(RunUntil(() => Level == "3_03F_Fishing" && Main != null && Main.isLoadingGame, 10f));
		Assert.Equal("AfterStartScene", Globals.lastSaveName);
	}

	[Fact]
	public void TheTrailerDeletesEverySave()
	{
		PlayFishingIntro();
		Boot("trailer");
		Do("wait 1");
		Assert.Empty(LevelSerializer.SavedGames);
		Boot("3_03F_Fishing");
		// Nothing is loaded: the intro plays.
		Assert.True(RunUntil(() => !Main.firstTime, 10f));
		Assert.Equal(string.Empty, Globals.lastSaveName);
	}

	[Fact]
	public void ChokingGrandpaDiesIntoGameOverAndAClickAfterASecondRestartsTheLevel()
	{
		StartEpilogue();
		// Left alone for 60 s, Grandpa dies; his death starts the game over.
		Assert.True(RunUntil(() => Globals.bulbBoy.gameOverCoroutineInProgress, 70f));
		Assert.Contains(log, delegate(string l) { return l.Contains("death 'cry' registered"); });
		Assert.NotEqual(0f, Globals.GetCameraHSV().hue);
		// A click within the first second is ignored.
		Do("wait 0.5", "click 960 540");
		Assert.Single(log.FindAll(delegate(string l) { return l.StartsWith("Log: Loading level 22"); }));
		Do("wait 1", "click 960 540");
		// No save yet: the level starts afresh with the kiss.
		Assert.True(RunUntil(() => Room == "Subroom_D_Final", 5f));
		Assert.Equal(2, log.FindAll(delegate(string l) { return l.StartsWith("Log: Loading level 22"); }).Count);
		Assert.False(SubGameScene.restarted);
		Assert.Equal(0f, Globals.GetCameraHSV().hue);
	}

	[Fact]
	public void RestartReloadsTheLevelFromItsLastSave()
	{
		PlayFishingIntro();
		Main.Restart();
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStartScene" && !SubGameScene.restarted, 5f));
		Assert.Equal(2, log.FindAll(delegate(string l) { return l.StartsWith("Log: Loading level 13"); }).Count);
	}

	[Fact]
	public void ClicksOnTheEffortSaveTheChokingGrandpa()
	{
		StartEpilogue();
		SaveGrandpa();
		Assert.True(Grandpa.standHappy);
		Assert.False(CursorManager.effortCursor);
		// Saved, he no longer chokes: the minute that kills him passes with no game over.
		Assert.False(RunUntil(() => Globals.bulbBoy.gameOverCoroutineInProgress, 70f));
	}

	[Fact]
	public void EffortTimeLimitPassesTheStagesAndClicksAgainstANegativeStrengthFail()
	{
		Boot("3_03F_Fishing");
		string result = null;
		Action ok = delegate { result = "ok"; };
		Action failed = delegate { result = "failed"; };

		// The choke's arguments, no click: the 10 s limit passes both stages.
		Globals.bulbBoy.StartCoroutine(Globals.bulbBoy.StartEffortSequenceCoroutine("effort_choke", 0.25f, 0.05f, 0.1f, 0, 2, ok, failed, 10, 15, true, false));
		Assert.False(RunUntil(() => result != null, 9.5f));
		Assert.True(RunUntil(() => result != null, 1f));
		Assert.Equal("ok", result);
		Assert.False(CursorManager.effortCursor);

		// The scream's arguments: each click lowers the effort, and at the floor of the first stage it fails.
		result = null;
		Globals.bulbBoy.StartCoroutine(Globals.bulbBoy.StartEffortSequenceCoroutine("effort_poopess_scream", 0.1f, -0.05f, -0.18f, 0, 3, ok, failed, 8f, 8, true, false));
		Do("wait 0.5", "click 960 540", "click 960 540", "click 960 540");
		Assert.True(Globals.bulbBoy.effortValue < 0f);
		Assert.True(RunUntil(() => result != null, 2f));
		Assert.Equal("failed", result);
	}

	[Fact]
	public void DiaryIllustrationReplaysItsChapterFreshAndTheChaptersExitReturnsToTheEpilogue()
	{
		PlayFishingIntro();
		StartEpilogue();
		SaveGrandpa();
		Do("click Drawer");
		Assert.True(RunUntil(() => Room == "Subroom_Drawer" && CursorManager.showCursor, 10f));
		// An illustration's target level is the one its name names, by the level's code where the name is shortened.
		Assert.Equal("2_04_PoopessPuzzle", GameSceneManager.actualSubScene.items["2_04_Poopess"].GetComponent<item_6_01B_Illustration>().goToScene);
		Do("click DiaryPage1", "wait 1", "click 3_03F_Fishing");
		Assert.True(RunUntil(() => Level == "3_03F_Fishing" && Room == "Subroom_Main", 10f));
		Assert.Empty(LevelSerializer.SavedGames["3_03f_fishing"]);
		Assert.Equal(1, PlayerPrefs.GetInt("RepeatLevel"));
		// Nothing is loaded: the chapter's intro plays.
		Assert.True(RunUntil(() => !Main.firstTime, 5f));
		Assert.Equal(string.Empty, Globals.lastSaveName);

		// The chapter's closing room exits to the next level, which becomes the epilogue.
		GameSceneManager.StartSceneWithName("Subroom_Bubble");
		Assert.True(RunUntil(() => Level == "6_01_Epilog", 20f));
	}
}
