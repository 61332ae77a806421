// The start: the prefabs the scripts load with Resources, each a GameObject with the game's components and the named
// children the scripts look up (art stays blank).
using System;
using UnityEngine;

namespace GameHost
{
	public static class Prefabs
	{
		/// Registers every prefab with the engine stand-in's Resources.
		public static void Register()
		{
			Resources.RegisterPrefab("Prefabs/MainCameraDark_IOS", BuildCamera);
			Resources.RegisterPrefab("Prefabs/MainCameraFlashback_IOS", BuildCamera);
			Resources.RegisterPrefab("Prefabs/Subroom_Menu", delegate(GameObject go)
			{
				go.tag = "GameScene";
				LevelBuilder.Child(go.transform, "Items");
				LevelBuilder.Child(go.transform, "NPCs");
				LevelBuilder.Child(go.transform, "GlobalHelpers");
				LevelBuilder.BuildOwn(go, typeof(MenuScene));
			});
			Resources.RegisterPrefab("Prefabs/MenuBar", delegate(GameObject go)
			{
				// The menu button at the bar's right end, clear of the icons (it reacts to the pointer within 1.15 of it).
				GameObject menu = Button(go.transform, "MenuButton");
				menu.transform.localPosition = new Vector3(11f, 0f, 0f);
				// The bar's other button, named after the bar: the dream hint (left of the menu button).
				GameObject hint = LevelBuilder.Child(go.transform, "DreamHint").gameObject;
				hint.transform.localPosition = new Vector3(-2f, 0f, 0f);
				hint.AddComponent<BoxCollider>();
				LevelBuilder.BuildOwn(hint, typeof(MenuBar_DreamHint));
				// The icons' row, in front of the camera (where the pointer's ray reaches them).
				LevelBuilder.Child(go.transform, "InventoryItemsHelper").localPosition = new Vector3(0f, -1f, 1f);
				LevelBuilder.BuildOwn(go, typeof(InventoryShowing));
				go.GetComponent<InventoryShowing>().menuButton = menu.GetComponent<MainMenu_Button>();
			});
			Resources.RegisterPrefab("Prefabs/InventoryItem", delegate(GameObject go)
			{
				GameObject mesh = LevelBuilder.Child(go.transform, "Mesh").gameObject;
				GameObject background = LevelBuilder.Child(go.transform, "Background").gameObject;
				go.AddComponent<BoxCollider>().size = new Vector3(InventoryItem.width, InventoryItem.width, 0.1f);
				// InventoryItem first: its Start places the icon on the row, then InventoryItemsPositioning slides it.
				LevelBuilder.BuildOwn(go, typeof(InventoryItem));
				LevelBuilder.BuildOwn(go, typeof(InventoryItemsPositioning));
				InventoryItem item = go.GetComponent<InventoryItem>();
				item.inventoryItemMeshObject = mesh;
				item.itemRenderer = mesh.AddComponent<SpriteRenderer>();
				item.bgRenderer = background.AddComponent<SpriteRenderer>();
			});
			Resources.RegisterPrefab("Prefabs/SavingIcon", delegate(GameObject go) { LevelBuilder.BuildOwn(go, typeof(AnimationsFramework)); });
			Resources.RegisterPrefab("Prefabs/Highlight", delegate(GameObject go)
			{
				go.AddComponent<SpriteRenderer>();
				LevelBuilder.BuildOwn(go, typeof(HighlightScript));
			});
			Resources.RegisterPrefab("Prefabs/FadePrefab", delegate(GameObject go) { go.AddComponent<SpriteRenderer>(); });
			Resources.RegisterPrefab("Prefabs/EffortCursor", delegate(GameObject go)
			{
				LevelBuilder.Child(go.transform, "cursor_push1").gameObject.AddComponent<SpriteRenderer>();
				LevelBuilder.Child(go.transform, "cursor_push2").gameObject.AddComponent<SpriteRenderer>();
			});
			Resources.RegisterPrefab("Prefabs/TouchIOSAim", delegate(GameObject go)
			{
				LevelBuilder.Child(go.transform, "pinnedSprite").gameObject.AddComponent<SpriteRenderer>();
				LevelBuilder.BuildOwn(LevelBuilder.Child(go.transform, "spine_ios_aim").gameObject, typeof(AnimationsFramework));
			});
			Resources.RegisterPrefab("Prefabs/Common/Bubble", delegate(GameObject go)
			{
				LevelBuilder.BuildOwn(go, typeof(AnimationsFramework));
				GameObject hint = LevelBuilder.Child(go.transform, "Mesh/hint").gameObject;
				LevelBuilder.BuildOwn(hint, typeof(FadeObject));
				hint.AddComponent<BoneFollower>().skeletonRenderer = go.GetComponent<SkeletonAnimation>();
			});
			Resources.RegisterPrefab("Prefabs/Common/AirBubble", delegate(GameObject go)
			{
				LevelBuilder.BuildOwn(LevelBuilder.Child(go.transform, "spine_3_00C_air_bubble").gameObject, typeof(AnimationsFramework));
				LevelBuilder.BuildOwn(go, typeof(AirBubble));
			});
			Resources.RegisterPrefab("Prefabs/DustPrefab", delegate(GameObject go) { });
			Resources.RegisterPrefab("Prefabs/TilesPrefab", delegate(GameObject go) { });

			// The levels' own prefabs: each is its script (a spine_ one its animated skeleton) with what the script looks up.
			Level("0_00C_PrologueIntro/LeafFly", typeof(LeafFly));
			Level("0_00C_PrologueIntro/SmokeIntro", typeof(SmokeIntro));
			Level("1_04F_Picnic/DandelionFly", typeof(DandelionFly));
			Level("1_05B_HeadlessChicken/Blood", typeof(mono_3_03F_Blood));
			Level("3_01_SewersLabyrinth/spine_3_01_shock", typeof(AnimationsFramework));
			Level("3_03F_Fishing/Urine", typeof(mono_3_03F_Urine));
			Level("3_03F_Fishing/spine_3_03F_water_light", typeof(AnimationsFramework));
			Level("3_04B_Earthworm/ExplosionsParticle", typeof(mono_3_04B_ExplosionsParticle));
			Level("3_04B_Earthworm/BurpAttack", typeof(mono_3_04B_BurpAttack));
			Level("5_05B_PossessedGrandpa/AcidBubble", typeof(mono_5_05B_A_AcidBubble));
			Level("5_05B_PossessedGrandpa/AcidMiniBubble", typeof(mono_5_05B_A_AcidMiniBubble));
			Level("5_05B_PossessedGrandpa/BloodDropPrefab", typeof(mono_5_05B_A_BloodDropParticle));
			Level("5_05B_PossessedGrandpa/GasParticle", typeof(mono_5_05B_A_GasParticle));
			Level("5_05B_PossessedGrandpa/MemoryBubble", typeof(mono_5_05B_A_MemoryBubble));
			Level("5_05B_PossessedGrandpa/BloodParticle", typeof(mono_5_05B_BloodParticle));
			Level("5_05B_PossessedGrandpa/MeatParticle", typeof(mono_5_05B_C_MeatParticle));
			Level("5_05B_PossessedGrandpa/SpitParticle", typeof(mono_5_05B_C_SpitParticle));
			Level("5_05B_PossessedGrandpa/FireballParticle", typeof(mono_5_05B_FireballParticle));
		}

		static void Level(string path, Type type)
		{
			Resources.RegisterPrefab("Prefabs/" + path, delegate(GameObject go) { LevelBuilder.BuildOwn(go, type); });
		}

		/// The game's camera: the colour effects InitManagers and the gamma screen read, and the children
		/// InventoryParent, DontTouch, InventoryButton and InterfaceCamera the interface scripts look up.
		static void BuildCamera(GameObject go)
		{
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0f, 0f, -10f);
			go.AddComponent<Camera>().orthographicSize = 7.68f;
			go.AddComponent<CC_BrightnessContrastGamma>();
			go.AddComponent<CC_HueSaturationValue>();
			LevelBuilder.Child(go.transform, "InventoryParent");
			LevelBuilder.Child(go.transform, "DontTouch").gameObject.AddComponent<SpriteRenderer>();
			Button(go.transform, "InventoryButton");
			GameObject ui = LevelBuilder.Child(go.transform, "InterfaceCamera").gameObject;
			ui.AddComponent<Camera>().orthographicSize = 7.68f;
			ui.AddComponent<CC_HueSaturationValue>();
		}

		static GameObject Button(Transform parent, string name)
		{
			GameObject button = LevelBuilder.Child(parent, name).gameObject;
			button.AddComponent<BoxCollider>();
			LevelBuilder.BuildOwn(button, typeof(MainMenu_Button));
			return button;
		}
	}
}
