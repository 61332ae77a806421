using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// The play jobs: pointer and clicks, walking, items, inventory, sub-rooms, level exits, cursor and camera.
public class PlayTests : GameTest, IDisposable
{
	public PlayTests()
	{
		SkeletonTable.Clear();
	}

	void IDisposable.Dispose()
	{
		SkeletonTable.Clear();
		Dispose();
	}

	static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	/// The screen point of an item's collider, as the host's click by name takes it.
	static Vector3 ScreenPoint(GameObject go)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(go.GetComponentInChildren<Collider>().bounds.center);
		p.z = 0f;
		return p;
	}

	static Vector3 WorldPoint(float x, float y)
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0f));
	}

	static void BootUntilCursor(string level)
	{
		Boot(level);
		Assert.True(RunUntil(() => CursorManager.showCursor, 15f));
	}

	static bool InRoom(string room)
	{
		return Room == room && CursorManager.showCursor;
	}

	static BulbBoy Hero
	{
		get { return Globals.bulbBoy; }
	}

	/// The Table's stand helpers are GroundStandHelper0, 1, … (a loop joins them until one is missing); the knife stands
	/// the hero on the second while it saves.
	[Fact]
	public void TheKnifeIsTakenFromTheTableAndSaved()
	{
		BootUntilCursor("1_05B_HeadlessChicken");
		Do("click Knife");
		Assert.True(RunUntil(() => Globals.lastSaveName == "knifeTaken" && CursorManager.showCursor, 15f));
	}

	[Fact]
	public void PressOverAnItemHoversItAndItsReleaseClicksIt_AGroundClickAimsAtThePointer()
	{
		BootUntilCursor("1_03_Dayroom2");
		AItem window = Find<item_1_03_Window>("Window");

		Input.SetMousePosition(ScreenPoint(window.gameObject));
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		PlayerLoop.Frame();
		Assert.Same(window, CursorManager.itemOver);
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
		Assert.Same(window, UserInterfaceManager.lastClickedItem);
		Assert.Same(window, Hero.moveSystem.targetItem);

		// Nothing but the floor under the pointer: the hero is sent to the pointer's point, no item is aimed at.
		Vector3 point = WorldPoint(1500f, 800f);
		Do("click 1500 800");
		Assert.Null(UserInterfaceManager.lastClickedItem);
		Assert.Null(Hero.moveSystem.targetItem);
		Assert.Equal(point.x, Hero.moveSystem.targetPosition.x, 2);
		Assert.Equal(point.y, Hero.moveSystem.targetPosition.y, 2);
	}

	[Fact]
	public void AClickOnTheFloorWalksTheHeroThereAndTheCameraFollows()
	{
		BootUntilCursor("1_05B_HeadlessChicken");
		float cameraX = Camera.main.transform.position.x;
		Vector3 point = WorldPoint(1500f, 800f);

		Do("click 1500 800");
		Assert.True(Hero.moveSystem.moving);
		Assert.Equal("walk", Hero.animations.skeletonAnimation.AnimationName);
		Assert.True(RunUntil(() => !Hero.moveSystem.moving, 10f));

		Vector3 at = Hero.transform.position;
		Assert.True(Vector2.Distance(new Vector2(at.x, at.y), new Vector2(point.x, point.y)) < 0.2f);
		Assert.True(string.IsNullOrEmpty(Hero.animations.skeletonAnimation.AnimationName));
		Do("wait 2");
		// Facing the way he walked (right), smaller the higher he stands.
		Assert.True(Hero.transform.localScale.x > 0f);
		Assert.Equal(1.4f - 0.6f * (at.y + 8f) / 7f, Hero.transform.localScale.y, 3);
		Assert.True(Camera.main.transform.position.x > cameraX + 2f);
	}

	[Fact]
	public void ItemsChangeStateWhenTheHeroReachesThem()
	{
		BootUntilCursor("1_03_Dayroom2");
		item_1_03_Aquarium aquarium = Find<item_1_03_Aquarium>("Aquarium");
		npc_1_03_Grandpa grandpa = Find<npc_1_03_Grandpa>("Grandpa");

		Do("click Aquarium");
		Assert.True(RunUntil(() => (item_1_03_Aquarium.State)aquarium.GetState() == item_1_03_Aquarium.State.Carried, 10f));
		Assert.False(aquarium.IsItemEnabled());
		Assert.Equal("walk_quarium", Hero.moveSystem.currentMovingAnimationName);

		Do("click Grandpa");
		Assert.True(RunUntil(() => (npc_1_03_Grandpa.State)grandpa.GetState() == npc_1_03_Grandpa.State.Weird, 20f));
		Assert.Equal(item_1_03_Aquarium.State.Used, (item_1_03_Aquarium.State)aquarium.GetState());
		Assert.Equal("walk", Hero.moveSystem.currentMovingAnimationName);
		// He put it down standing where Grandpa's code sends a hero carrying the aquarium.
		Vector3 stand = grandpa.helpers["StandHelperUseAquarium"].transform.position;
		Assert.True(Vector2.Distance(new Vector2(Hero.transform.position.x, Hero.transform.position.y), new Vector2(stand.x, stand.y)) < 0.2f);
	}

	[Fact]
	public void CollectedItemsArePinnedAndUsed_AnItemNobodyTakesIsRefused()
	{
		SkeletonTable.Define("BulbBoy", "better_not", 0.5f);
		BootUntilCursor("1_05B_HeadlessChicken");
		Do("click Shelf");
		Assert.True(RunUntil(() => InRoom("Subroom_B_Shelf"), 10f));
		Do("click Matches");
		Assert.True(RunUntil(() => InRoom("Subroom_Main"), 10f));
		Do("click Fridge");
		Assert.True(RunUntil(() => InRoom("Subroom_C_Fridge"), 10f));
		Do("click Eggs");
		// Each new item slides the bar out.
		Assert.Equal(1f, InventoryManager.inventoryShowing.GetProgress());
		Do("click ReturnFromFridge");
		Assert.True(RunUntil(() => InRoom("Subroom_Main"), 10f));
		Assert.Equal(new string[] { "Matches", "Eggs" }, Inventory());

		// Eggs on the clock: no onUse takes them, the hero refuses and keeps them.
		InventoryItemData eggs = InventoryManager.inventoryItemsList[1];
		Pin(eggs);
		Do("click Clock");
		Assert.True(RunUntil(() => Hero.animations.skeletonAnimation.AnimationName == "better_not", 10f));
		Assert.Null(CursorManager.pinnedItem);
		Assert.Equal(new string[] { "Matches", "Eggs" }, Inventory());

		// Eggs on the oven: the cake form takes them out of the inventory.
		Do("wait 1");
		Pin(eggs);
		Do("click Oven");
		Assert.True(RunUntil(() => Inventory().Length == 1, 15f));
		Assert.Equal("Matches", Inventory()[0]);
		Assert.Equal("Subroom_D_Oven", Room);
		// The eggs' icon fades out, then the one left slides to the middle of the bar.
		Do("wait 2");
		Assert.True(eggs.inventoryItemGameObject == null);
		Assert.Equal(0f, InventoryManager.inventoryItemsList[0].inventoryItemGameObject.transform.localPosition.x, 3);
		Pin(InventoryManager.inventoryItemsList[0]);
		Assert.False(MenuScene.isVisible);
	}

	[Fact]
	public void TeethPulledFromGrandpaLeaveTheInventoryIntoTheAquarium()
	{
		Boot("0_01_Dayroom1");
		scene_0_01_Main main = GameSceneManager.mainScene.GetComponent<scene_0_01_Main>();
		Assert.True(RunUntil(() => main.startSequenceState == (int)struct_0_01_StartSequence.State.AskGrandpa, 45f));
		Do("click 960 300");
		Assert.True(RunUntil(() => Globals.lastSaveName == "StartPlaying", 5f));
		Do("click Grandpa");
		Assert.True(RunUntil(() => CursorManager.effortCursor, 10f));
		for (int i = 0; i < 60 && Inventory().Length == 0; i++) Do("click 960 540");
		Assert.True(RunUntil(() => Globals.lastSaveName == "RemoveGrandpaTeeth" && CursorManager.showCursor, 10f));
		Pin(InventoryManager.inventoryItemsList[0]);
		Do("click Aquarium");
		Assert.True(RunUntil(() => Globals.lastSaveName == "FinishedTeethQuest", 15f));
		Assert.Empty(Inventory());
		Assert.True(main.grandpaStage.IsFinished);
	}

	static string[] Inventory()
	{
		return InventoryManager.inventoryItemsList.ConvertAll(delegate(InventoryItemData d) { return d.name; }).ToArray();
	}

	/// Opens the bar with its button and clicks the item's icon.
	static void Pin(InventoryItemData item)
	{
		Do("click InventoryButton", "wait 0.5");
		Vector3 icon = Camera.main.WorldToScreenPoint(item.inventoryItemGameObject.transform.position);
		Do("click " + icon.x.ToString(CultureInfo.InvariantCulture) + " " + icon.y.ToString(CultureInfo.InvariantCulture));
		Assert.Same(item, CursorManager.pinnedItem);
	}

	[Fact]
	public void ASubRoomChangeFadesOutToTheRoomAndFadesIn()
	{
		BootUntilCursor("1_05B_HeadlessChicken");
		Do("click Cookbook");
		// The main room fades out (the cursor hidden meanwhile), then the close-up comes in.
		Assert.True(RunUntil(() => FadeManager.fadeSpriteRenderer.color.a > 0.5f, 10f));
		Assert.Equal("Subroom_Main", Room);
		Assert.False(CursorManager.showCursor);

		Assert.True(RunUntil(() => Room == "Subroom_A_Cookbook" && FadeManager.fadeSpriteRenderer.color.a == 0f, 5f));
		SubGameScene cookbook = GameSceneManager.actualSubScene;
		Assert.Equal(cookbook.transform.position.x, Camera.main.transform.position.x);
		Assert.False(cookbook.firstTime);
		Assert.True(CursorManager.showCursor);

		Do("click ReturnFromCookbook");
		Assert.True(RunUntil(() => InRoom("Subroom_Main"), 5f));
		Assert.Equal(0f, FadeManager.fadeSpriteRenderer.color.a);
	}

	[Fact]
	public void ALevelExitLoadsTheNextLevel()
	{
		Boot("4_00C_GlasshouseIntro");
		Assert.True(RunUntil(() => Level == "4_03F_WateringStrawberries", 15f));
	}

	[Fact]
	public void OnceADiaryLevelWasReplayedEveryExitLeadsToTheEpilog()
	{
		PlayerPrefs.SetInt("RepeatLevel", 1);
		Boot("4_00C_GlasshouseIntro");
		Assert.True(RunUntil(() => Level == "6_01_Epilog", 15f));
	}

	[Fact]
	public void TheCursorStaysHiddenWhileASequenceRuns_ClicksMeanwhileAreIgnored()
	{
		SkeletonTable.Define("BulbBoy", "touch_grandpa", 1.5f);
		BootUntilCursor("1_03_Dayroom2");
		Do("click Grandpa");
		Assert.True(RunUntil(() => Hero.animations.skeletonAnimation.AnimationName == "touch_grandpa", 15f));
		Assert.False(CursorManager.showCursor);
		Assert.True(CursorManager.dontTouchSpriteRenderer.enabled);

		Vector3 at = Hero.transform.position;
		Do("click 400 800");
		Assert.False(Hero.moveSystem.moving);
		Assert.Equal(at, Hero.transform.position);

		Assert.True(RunUntil(() => CursorManager.showCursor, 3f));
		PlayerLoop.Frame();
		Assert.False(CursorManager.dontTouchSpriteRenderer.enabled);
		Do("click 400 800");
		Assert.True(Hero.moveSystem.moving);
	}

	[Fact]
	public void TheCameraPansJumpsAndShakes()
	{
		Boot("3_04B_Earthworm");
		CameraMovement camera = Find<CameraMovement>("Subroom_Main");
		// The opening: a jump 19 to the right, then a pan back over 10 s.
		Assert.True(RunUntil(() => Camera.main.transform.position.x > 18.5f, 1f));
		Do("wait 5");
		Assert.InRange(Camera.main.transform.position.x, 5f, 14f);
		Assert.True(RunUntil(() => Mathf.Abs(camera.cameraOffsetMoving.x) < 0.01f && !camera.cameraMoveInProgress, 8f));

		// Then the earth quakes for 1.5 s and the camera comes to rest.
		Assert.True(RunUntil(() => camera.cameraOffsetThrilling != Vector3.zero, 10f));
		Assert.True(camera.cameraOffsetThrilling.magnitude <= 0.07f * 1.5f);
		Assert.True(RunUntil(() => camera.cameraOffsetThrilling == Vector3.zero, 2f));
	}
}
