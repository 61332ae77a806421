using UnityEngine;
using Xunit;

/// The levels from the sewers to the epilogue and the trailer, each started through the host: the level loads, its
/// main sub-room becomes the active one and what its start does happens.
public class LevelTests2 : GameTest
{
	static void BootToMainRoom(string level)
	{
		Boot(level);
		Assert.True(RunUntil(() => Room == "Subroom_Main", 2f));
	}

	static void Clicks(string line, int count)
	{
		for (int i = 0; i < count; i++) Do(line);
	}

	[Fact]
	public void SewersIntroDriftsFor13SecondsThenLoadsFishing()
	{
		BootToMainRoom("3_00C_SewersIntro");
		Assert.False(RunUntil(() => Level != "3_00C_SewersIntro", 13f));
		Assert.True(RunUntil(() => Level == "3_03F_Fishing" && Room == "Subroom_Main", 5f));
	}

	[Fact]
	public void FishingIntroWalksTheWormThenThinksOfItAndSaves()
	{
		BootToMainRoom("3_03F_Fishing");
		npc_3_03F_Earthworm worm = GameObject.Find("Earthworm").GetComponent<npc_3_03F_Earthworm>();
		Assert.True(RunUntil(() => (npc_3_03F_Earthworm.State)worm.GetState() == npc_3_03F_Earthworm.State.Walk, 5f));
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStartScene", 30f));
		Assert.True(Globals.bubblesManager.IsBubbleInProgress("image_3_03F_thought_worm"));
	}

	/// The sparks stand on ShockHelper1..8, names the code joins from a random index.
	[Fact]
	public void SewersLabyrinthEelpoutShocksTheDeadHeroBackToLife()
	{
		BootToMainRoom("3_01_SewersLabyrinth");
		Assert.True(Globals.bulbBoy.dead);
		Assert.True(RunUntil(() => Globals.bulbBoy.animations.skeletonAnimation.AnimationName == "electrocute_loop", 8f));
		Assert.Equal("electrocute_loop", GameObject.Find("Eelpout").GetComponent<AnimationsFramework>().skeletonAnimation.AnimationName);
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStart" && !Globals.bulbBoy.dead, 10f));
	}

	[Fact]
	public void EarthwormIntroCutsceneEndsWithTheWormComingAndASave()
	{
		BootToMainRoom("3_04B_Earthworm");
		scene_3_04B_Main main = GameObject.Find("Subroom_Main").GetComponent<scene_3_04B_Main>();
		Assert.False(RunUntil(() => main.started, 30f));
		Assert.True(RunUntil(() => main.started && Globals.lastSaveName == "AfterStartSequence", 10f));
	}

	[Fact]
	public void GlasshouseIntroLoadsWateringStrawberriesAfterItsLength()
	{
		BootToMainRoom("4_00C_GlasshouseIntro");
		Assert.True(RunUntil(() => Level == "4_03F_WateringStrawberries" && Room == "Subroom_Main", 8f));
	}

	[Fact]
	public void WateringStrawberriesSavesItsStartAndSlowsTheHeroToAWalk()
	{
		BootToMainRoom("4_03F_WateringStrawberries");
		Assert.True(RunUntil(() => Globals.lastSaveName == "StartScene" && CursorManager.showCursor, 3f));
		Assert.Equal("walk", Globals.bulbBoy.moveSystem.currentMovingAnimationName);
		Assert.Equal(0.5f, Globals.bulbBoy.agent.speed);
	}

	/// Grandpa's play loop starts a play only once the last one has left his track (its name reads null).
	[Fact]
	public void WateringStrawberriesGrandpaMovesOnFromHisPlayLoop()
	{
		BootToMainRoom("4_03F_WateringStrawberries");
		Spine.AnimationState grandpa = Object.FindObjectOfType<npc_4_03F_BulbBoy>().animations.skeletonAnimation.state;
		string played = "";
		grandpa.Start += (state, track) => played += state.GetCurrent(track).animation.name + " ";
		Assert.True(RunUntil(() => played.Contains("play_loop play"), 5f));
	}

	[Fact]
	public void SkullberryIntroBringsTheHeroOutOfThePipeAndSaves()
	{
		BootToMainRoom("4_04B_Skullberry");
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStartSequence", 5f));
		Assert.Equal("tangled_idle", GameObject.Find("Mothdog").GetComponent<AnimationsFramework>().skeletonAnimation.AnimationName);
		// The faucet idles in its pipe: its code takes its two sphere colliders by index.
		Assert.Equal("idle", GameObject.Find("Faucet").GetComponent<AnimationsFramework>().skeletonAnimation.AnimationName);
	}

	/// The background actor's "fly" ends the level through its "fade_out" event (skeleton data).
	[Fact]
	public void AtticIntroTalksThenTheBackgroundActorsFlightLoadsSnottyBunny()
	{
		BootToMainRoom("5_00C_AtticIntro");
		Assert.True(RunUntil(() => Room == "Subroom_A_AtticIntro", 5f));
		Assert.True(RunUntil(() => Level == "5_02_SnottyBunny", 10f));
	}

	[Fact]
	public void SnottyBunnyCrashLandingIntroEndsWithTheHeadRollingAndTheMothdogFlying()
	{
		Boot("5_02_SnottyBunny");
		Assert.True(RunUntil(() => Room == "Subroom_Main", 2f));
		Assert.True(RunUntil(() => ((MoveRollComponent)Globals.bulbBoy.moveSystem).rollSpeed == 400f, 12f));
		Assert.Equal("fly_happy", Globals.mothdog.animations.skeletonAnimation.AnimationName);
		// The Mothdog's fear manager finds the lights' EscapeToLightHelper through the objects it passes to its LightObject.
		Assert.DoesNotContain(log, delegate(string line) { return line.StartsWith("Exception"); });
		// With no moth flying (no moth meshes here), the moths count as trapped at once and save that once, early.
		Globals.lastSaveName = null;
		Do("wait 3");
		Assert.Null(Globals.lastSaveName);
	}

	[Fact]
	public void PossessedGrandpaIntroWalksTheHeroInAndWavesToGrandpa()
	{
		Boot("5_05B_PossessedGrandpa");
		Assert.True(RunUntil(() => Room == "Subroom_Main", 2f));
		Assert.Equal("BulbBoyWalking_5_05B", Globals.bulbBoy.name);
		Assert.True(RunUntil(() => GameObject.Find("polka").transform.position.z == -1f, 15f));
		Assert.True(CursorManager.showCursor);
		Assert.True(Globals.bulbBoy.lightManager.enabled2DVLS);

		// The heart leads to the tongue fight: the room the code asks for scene_5_05B_C_Tongue2 is the playable one.
		GameSceneManager.StartSceneWithName("Subroom_C_Tongue", string.Empty);
		Assert.True(RunUntil(() => Room == "Subroom_C_Tongue" && GameSceneManager.mainScene.GetComponent<scene_5_05B_Main>().insideSubsceneC, 5f));
	}

	/// Saving Grandpa makes him spit the bone, which turns the TV on ("spawn_bone" and "turn_on_tv" are skeleton
	/// events); the TV shows the credits, its plug leads to the love ending and that one to the title.
	[Fact]
	public void EpilogShowsTheKissThenGrandpaChokesAndHisRescueLeadsThroughTheCreditsToTheEnding()
	{
		Boot("6_01_Epilog");
		Assert.True(RunUntil(() => Room == "Subroom_D_Final", 2f));
		Assert.True(RunUntil(() => Room == "Subroom_Main", 12f));
		Assert.Contains("Log: Achievement: ACHIEVEMENT_4_ETERNAL_LIGHT", log);
		Assert.True(RunUntil(() => scene_6_01_Main.canGetDown && CursorManager.showCursor, 10f));
		scene_6_01_Main main = GameObject.Find("Subroom_Main").GetComponent<scene_6_01_Main>();
		Do("click 960 300");
		Assert.False(main.Blocking());

		Do("click Grandpa", "wait 4");
		Clicks("click 960 540", 60);
		Assert.True(RunUntil(() => Globals.lastSaveName == "EpilogAfterStartSequence" && CursorManager.showCursor, 5f));
		Do("click TV");
		Assert.True(RunUntil(() => Room == "Subroom_Credits", 8f));
		Do("wait 5", "click TurnTVOff");
		Assert.True(RunUntil(() => Room == "Subroom_C_Love", 5f));
		Assert.False(RunUntil(() => Level != "6_01_Epilog", 54f));
		Assert.True(RunUntil(() => Level == "Titlescreen", 5f));
	}

	[Fact]
	public void TrailerDeletesTheSavesAndHidesTheCursor()
	{
		BootToMainRoom("4_03F_WateringStrawberries");
		Assert.True(RunUntil(() => Globals.lastSaveName == "StartScene", 2f));
		BootToMainRoom("trailer");
		Assert.Empty(LevelSerializer.SavedGames);
		Do("wait 2");
		Assert.False(CursorManager.showCursor);
	}

	[Fact]
	public void TrailerClickLoadsTheTitle()
	{
		BootToMainRoom("trailer");
		Do("wait 2", "click 960 540");
		Assert.Equal("Titlescreen", Level);
	}
}
