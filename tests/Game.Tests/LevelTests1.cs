using System;
using UnityEngine;
using Xunit;

/// The levels from the prologue to the Poopess puzzle, each started through the host: its main sub-room becomes the
/// active one and what its own start does happens.
public class LevelTests1 : GameTest
{
	/// Starts the level as a fresh run of the player would (the cursor's hide requests outlive a Boot).
	static void Start(string level)
	{
		CursorManager.ResetCursorReferenceCount();
		CursorManager.effortCursor = false;
		Boot(level);
	}

	[Fact]
	public void PrologueIntroGivesWayOnItsTimerToTheDayroomWhereGrandpaSpeaks()
	{
		Start("0_00C_PrologueIntro");
		Assert.True(RunUntil(() => Room == "Subroom_Main_0_00", 1f));
		Assert.True(RunUntil(() => Room == "Subroom_Main", 12f));
		npc_0_01_Grandpa grandpa = GameSceneManager.mainScene.npcs["Grandpa"].GetComponent<npc_0_01_Grandpa>();
		Assert.True(RunUntil(() => grandpa.CurrentState == npc_0_01_Grandpa.GrandpaState.Speak, 3f));
	}

	[Fact]
	public void DayroomGetsTheHeroDownOnALowClickThenOpensTheTvCloseUp()
	{
		Start("0_01_Dayroom1");
		Assert.True(RunUntil(() => Room == "Subroom_Main_0_00", 1f));
		Assert.True(RunUntil(() => Room == "Subroom_Main", 12f));
		scene_0_01_Main main = GameSceneManager.mainScene.GetComponent<scene_0_01_Main>();
		Assert.True(RunUntil(() => main.startSequenceState == (int)struct_0_01_StartSequence.State.AskGrandpa, 30f));
		// The intro turns the dream hints off until the hero gets down.
		Do("click DreamHint");
		Assert.False(RunUntil(() => Globals.bulbBoy.dreamHints.IsDreaming(), 2f));
		// Only a click below y 5.85 counts: one at the top of the screen leaves the hero on his chair.
		Do("click 960 1075", "wait 1");
		Assert.Equal((int)struct_0_01_StartSequence.State.AskGrandpa, main.startSequenceState);
		Do("click 960 300");
		Assert.True(RunUntil(() => Globals.lastSaveName == "StartPlaying", 5f));
		// Down from his chair, the hero walks with his own light, not the sitting one.
		Assert.NotSame(main.bbLightSitMaterial, Globals.bulbBoy.lightManager.lightSprite.Material);
		Do("click TV_Set");
		Assert.True(RunUntil(() => Room == "Subroom_TV", 8f));
	}

	/// The evil travels the iTween paths the rooms' code asks for by name (EvilPath, DayroomPath), laid by the builder.
	[Fact]
	public void BulbRoomCutsceneTravelsTheHouseAndTheDayroomThenWakesInTheNextLevel()
	{
		Start("0_04_BulbRoom1");
		Assert.True(RunUntil(() => Room == "Subroom_B_House", 1f));
		Assert.True(RunUntil(() => Room == "Subroom_C_Dayroom", 15f));
		Assert.True(RunUntil(() => Room == "Subroom_D_Nightmares", 15f));
		Assert.True(RunUntil(() => Level == "1_01_BulbRoom2", 5f));
	}

	[Fact]
	public void BulbRoom2StartsWithTheWhereAreYouThought()
	{
		Start("1_01_BulbRoom2");
		Assert.True(RunUntil(() => Room == "Subroom_Main", 1f));
		Assert.True(RunUntil(() => Globals.bubblesManager.IsBubbleInProgress("image_1_01_thought_bubble_where_are_youl"), 5f));
	}

	/// The spider comes down at the door and frightens the hero off to its RunAwayHelper, out of its reach, where he is
	/// free again.
	[Fact]
	public void BulbRoom2DoorBringsTheSpiderDownAndTheHeroRunsOutOfItsReach()
	{
		Start("1_01_BulbRoom2");
		Do("wait 8", "click Door");
		npc_1_01_Spider spider = GameSceneManager.mainScene.npcs["Spider"].GetComponent<npc_1_01_Spider>();
		Assert.True(RunUntil(() => spider.state == npc_1_01_Spider.State.Hungry && CursorManager.showCursor, 10f));
		float x = Globals.bulbBoy.transform.position.x;
		Do("wait 2", "click Door", "wait 1");
		Assert.True(Globals.bulbBoy.moveSystem.moving || Globals.bulbBoy.transform.position.x != x);
	}

	/// The Spider scares off a hero within 4.5 of it: where he stands to throw it a bug lies past that distance, so the
	/// Scolopendra swept from under the bed is fed to it.
	[Fact]
	public void BulbRoom2SpiderIsFedTheScolopendraFromPastItsFearDistance()
	{
		Start("1_01_BulbRoom2");
		Do("wait 8", "click Broom", "wait 8", "click InventoryButton", "wait 0.5", "click InventoryItem(Clone)", "wait 0.5", "click UnderBed", "wait 15");
		Do("click Door", "wait 12", "click InventoryButton", "wait 0.5", "click InventoryItem(Clone)", "wait 0.5", "click Spider");
		npc_1_01_Spider spider = GameSceneManager.mainScene.npcs["Spider"].GetComponent<npc_1_01_Spider>();
		Assert.True(RunUntil(() => spider.eatCount == 1, 15f));
	}

	/// The Fly dies within 0.7 of the LampHelper while the cables carry current: its FlyPath passes there.
	[Fact]
	public void BulbRoom2FlyDiesAtTheLampWhileTheHeroHoldsTheCables()
	{
		Start("1_01_BulbRoom2");
		Do("wait 8", "click Cables");
		AItem fly = GameSceneManager.mainScene.npcs["Fly"].GetComponent<npc_1_01_Fly>();
		Assert.True(RunUntil(() => fly.animations.skeletonAnimation.AnimationName == "burned", 30f));
	}

	[Fact]
	public void CorridorShutsTheDoorBehindTheHeroWhoThenWalksOnAClick()
	{
		Start("1_02_Corridor2");
		Assert.True(RunUntil(() => Room == "Subroom_Main", 1f));
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStart", 5f));
		// The shadow of the first clammy hand slides past before the player gets the pointer.
		Assert.True(RunUntil(() => CursorManager.showCursor, 8f));
		// The hands' range lines lie past the hero's start: none has come out for him.
		foreach (npc_1_02_ClammyHand_A hand in UnityEngine.Object.FindObjectsOfType<npc_1_02_ClammyHand_A>())
			Assert.Equal(npc_1_02_ClammyHand_A.State.Hidden, (npc_1_02_ClammyHand_A.State)hand.GetState());
		float x = Globals.bulbBoy.transform.position.x;
		Do("click 1500 300", "wait 1");
		Assert.True(Globals.bulbBoy.transform.position.x > x + 1f);
	}

	[Fact]
	public void Dayroom2OpensTheDoorAndTheHeroWalksInToShout()
	{
		Start("1_03_Dayroom2");
		Assert.True(RunUntil(() => Room == "Subroom_Main", 1f));
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStartSequence", 10f));
	}

	/// A room the missing scene would hold: 1_03's drawer close-up has no room class here.
	class CloseUp : SubGameScene { public override void Logic() { } }

	/// Grandpa, made weird by the aquarium, stays so when the hero comes back from the drawer's close-up.
	[Fact]
	public void Dayroom2GrandpaStaysWeirdAfterTheDrawerCloseUp()
	{
		Start("1_03_Dayroom2");
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStartSequence", 12f));
		GameSceneManager.scenes.Add(new GameObject("Subroom_Drawer").AddComponent<CloseUp>());
		Do("click Aquarium", "wait 5", "click Grandpa");
		Assert.True(RunUntil(() => Globals.lastSaveName == "AquariumOnGrandpa", 8f));
		Do("click Drawer");
		Assert.True(RunUntil(() => Room == "Subroom_Drawer", 5f));
		// As the close-up's way back would.
		GameSceneManager.StartSceneWithName("Subroom_Main");
		Assert.True(RunUntil(() => Room == "Subroom_Main", 5f));
		Do("wait 2");
		npc_1_03_Grandpa grandpa = GameSceneManager.mainScene.npcs["Grandpa"].GetComponent<npc_1_03_Grandpa>();
		Assert.Equal(npc_1_03_Grandpa.State.Weird, (npc_1_03_Grandpa.State)grandpa.GetState());
	}

	/// The Well shows the rope mesh its code keeps for the rope's state (names it holds in a dictionary).
	[Fact]
	public void PicnicIntroGivesWayToTheMeadowWhereTheBirdFliesToItsNest()
	{
		Start("1_04F_Picnic");
		Assert.True(RunUntil(() => Room == "Subroom_Intro", 1f));
		Assert.True(RunUntil(() => Room == "Subroom_Main", 6f));
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStartSequence", 15f));
		Transform well = GameObject.Find("Well").transform.Find("Mesh");
		Assert.True(well.Find("studnia_lina_gora").gameObject.activeSelf);
		Assert.False(well.Find("studnia_lina_dol").gameObject.activeSelf);
	}

	/// The basket catches the bouncing ball only near the Rope's BasketCenterHelper, laid where the Ball starts (it
	/// bounces around there): a crank catches it, and it comes up to the meadow, the well done with.
	[Fact]
	public void PicnicWellBasketCatchesTheBouncingBallAndBringsItUp()
	{
		Start("1_04F_Picnic");
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStartSequence", 25f));
		// As the ball's throw into the well and the basket's use on it leave the well.
		scene_1_04F_Well well = GameSceneManager.GetSceneWithName("Subroom_Well").GetComponent<scene_1_04F_Well>();
		well.startWithBall = true;
		well.startWithBasket = true;
		Do("click Well");
		Assert.True(RunUntil(() => Room == "Subroom_Well", 10f));
		for (int i = 0; i < 100 && Room == "Subroom_Well"; i++) Do("click Handle", "wait 2.5");
		Assert.Equal("Subroom_Main", Room);
		Assert.False(GameSceneManager.mainScene.items["Well"].GetComponent<item_1_04F_Well>().IsItemEnabled());
		InventoryItemData ball = GameSceneManager.mainScene.items["Ball"].GetComponent<item_1_04F_Ball>().inventoryItemData;
		Assert.True(RunUntil(() => InventoryManager.inventoryItemsList.Contains(ball), 5f));
	}

	[Fact]
	public void HeadlessChickenKitchenBringsTheHeroUpThroughTheFloor()
	{
		Start("1_05B_HeadlessChicken");
		Assert.True(RunUntil(() => Room == "Subroom_Main", 1f));
		Assert.True(RunUntil(() => !Globals.bulbBoy.gameObject.activeSelf, 1f));
		Assert.True(RunUntil(() => Globals.bulbBoy.gameObject.activeSelf, 6f));
	}

	[Fact]
	public void PoopessBathroomWalksTheHeroInWithATummyAche()
	{
		Start("2_04_PoopessPuzzle");
		Assert.True(RunUntil(() => Room == "Subroom_Main", 1f));
		Assert.True(RunUntil(() => Globals.lastSaveName == "AfterStartSceneSeqeuence", 10f));
	}

	/// The chicken moves only between its steps' move_start and move_stop events: the baked oven opened, it runs to it
	/// past the hero (at the room's right end, out of its reach), eats the cake and dies; eaten, it opens the kitchen
	/// door once the eating scene's particles have played their 1.5 s.
	[Fact]
	public void HeadlessChickenRunsToTheOpenedOvenDiesThereAndEatingItOpensTheDoor()
	{
		Start("1_05B_HeadlessChicken");
		Assert.True(RunUntil(() => CursorManager.showCursor, 15f));
		GameSceneManager.mainScene.items["Oven"].GetComponent<item_1_05B_Oven>().ChangeState(item_1_05B_Oven.State.Cooked);
		Assert.True(RunUntil(() => Globals.lastSaveName == "BakedCake", 20f));
		Do("click Oven", "wait 0.3");
		Vector3 end = Camera.main.WorldToScreenPoint(new Vector3(13.3f, -4f, 0f));
		Do("click " + (int)end.x + " " + (int)end.y);
		npc_1_05B_Chicken chicken = GameSceneManager.mainScene.npcs["Chicken"].GetComponent<npc_1_05B_Chicken>();
		Assert.True(RunUntil(() => (npc_1_05B_Chicken.State)chicken.GetState() == npc_1_05B_Chicken.State.Dead && CursorManager.showCursor, 30f));
		Do("click Chicken");
		item_1_05B_Door door = GameSceneManager.mainScene.items["Door"].GetComponent<item_1_05B_Door>();
		Assert.True(RunUntil(() => (item_1_05B_Door.State)door.GetState() == item_1_05B_Door.State.ToOpen, 30f));
	}

	/// The oven opened with the hero still at the room's left end, past the chicken from it: the chicken runs right, to it.
	[Fact]
	public void HeadlessChickenRunsToTheOvenOpenedOnTheHerosOtherSide()
	{
		Start("1_05B_HeadlessChicken");
		Assert.True(RunUntil(() => CursorManager.showCursor, 15f));
		npc_1_05B_Chicken chicken = GameSceneManager.mainScene.npcs["Chicken"].GetComponent<npc_1_05B_Chicken>();
		Assert.True(Globals.bulbBoy.transform.position.x < chicken.transform.position.x);
		GameSceneManager.mainScene.items["Oven"].GetComponent<item_1_05B_Oven>().ChangeState(item_1_05B_Oven.State.Opened);
		Assert.True(RunUntil(() => (npc_1_05B_Chicken.State)chicken.GetState() == npc_1_05B_Chicken.State.Eat, 10f));
	}

	/// The Poopess's bones are objects that register themselves (mono_2_04_PoopessBone2.registeredBone): they carry the
	/// SkeletonUtilityBone she takes over when she comes out to follow the hero.
	[Fact]
	public void PoopessComingOutOfTheToiletTakesOverHerBones()
	{
		Start("2_04_PoopessPuzzle");
		Do("wait 10", "click ToiletBowl");
		Assert.True(RunUntil(() => mono_2_04_PoopessBone2.registeredBone.GetComponent<SkeletonUtilityBone>().mode == SkeletonUtilityBone.Mode.Override, 12f));
	}

	// What the corridor's objects rest on: the hands' manager is the folder of the hands it looks up as its children,
	// and a behaviour without states (the key) still has its state machine's options.

	[Fact]
	public void CorridorHandsManagerPicksTheHandNearestTheHero()
	{
		Start("1_02_Corridor2");
		Assert.True(RunUntil(() => Room == "Subroom_Main", 1f));
		Do("wait 1");
		int nearest = 0;
		foreach (npc_1_02_ClammyHand_A hand in UnityEngine.Object.FindObjectsOfType<npc_1_02_ClammyHand_A>())
			if (hand.nearestHand) nearest++;
		Assert.Equal(1, nearest);
	}

	[Fact]
	public void CorridorHandInRangeButNotNearestTurnsBetweenIdleAndAwareWithoutNesting()
	{
		// A kill hand asks for Aware from Idle's Enter and for Idle from Aware's: each Enter starts after the other ends.
		Start("1_02_Corridor2");
		// The hands' range lines at the hands themselves, their attack line out of reach (the builder lays them past the
		// hero's start, where the nearest hand is always the one in range), so the walk back passes a hand in range but
		// not the nearest.
		foreach (npc_1_02_ClammyHand_A hand in UnityEngine.Object.FindObjectsOfType<npc_1_02_ClammyHand_A>())
		{
			foreach (string line in new string[] { "ShowHelper", "HideHelper", "FakeAttackBarrierX" })
				hand.helpers[line].transform.position = hand.transform.position;
			hand.helpers["AttackHelper"].transform.position = new Vector3(-100f, 0f, 0f);
		}
		Do("wait 12", "click 1400 300", "wait 4");
		float x = Globals.bulbBoy.transform.position.x;
		Do("click 600 300", "wait 4");
		Assert.True(Globals.bulbBoy.transform.position.x < x - 5f);
	}

	[Fact]
	public void CorridorKeyGoesToTheInventoryWhenTheHeroReachesIt()
	{
		Start("1_02_Corridor2");
		Assert.True(RunUntil(() => CursorManager.showCursor && Globals.lastSaveName == "AfterStart", 12f));
		Do("click Key");
		Assert.True(RunUntil(() => Globals.lastSaveName == "TakeKey", 8f));
		Assert.Contains(InventoryManager.inventoryItemsList, delegate(InventoryItemData item) { return item.name == "Key"; });
	}
}
