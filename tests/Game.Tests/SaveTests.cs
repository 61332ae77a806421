using UnityEngine;
using Xunit;

/// Save, load and delete (job 11), game over and restart (12), the effort challenge (13), chapter replay (23).
public class SaveTests : GameTest
{
	static SubGameScene Main
	{
		get { return GameSceneManager.mainScene; }
	}

	/// 3_03F_Fishing saves "AfterStartScene" at the end of its own intro.
	static void PlayFishingIntro()
	{
		Boot("3_03F_Fishing");
		Globals.lastSaveName = null;
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStartScene", 40f));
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

		Globals.DeleteSaveGamesFromLevel("3_03F_Fishing");
		Assert.False(Globals.LoadGame());
	}

	[Fact]
	public void SavedLevelContinuesFromTheTitleAfterARestart()
	{
		PlayFishingIntro();
		// A new run keeps nothing in memory: the preferences come from the file again, the saved games from them.
		PlayerPrefs.path = PlayerPrefs.path;
		LevelSerializer.SavedGames.Clear();
		Boot("Titlescreen");
		Globals.lastSaveName = null;
		Do("wait 2", "click 960 540");
		Assert.True(RunUntil(() => Level == "3_03F_Fishing" && Main != null && Main.isLoadingGame, 10f));
		Assert.Equal("AfterStartScene", Globals.lastSaveName);
	}
}
