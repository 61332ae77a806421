// The start: builds a level's objects when the game loads it, in place of the missing scene file. Everything comes
// from the game's class names (kind_<level>[<room letter>]_<Name>) and from the names the code looks up
// (CodeLookups); nothing here is written per level.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Audio;

namespace GameHost
{
	public static class LevelBuilder
	{
		/// Lookups of the last built level that no built object answers (what its scene file would have held).
		public static readonly List<string> missing = new List<string>();

		static readonly Assembly game = typeof(InitManagers).Assembly;
		const float viewWidth = 7.68f * 16f / 9f * 2f;
		const float viewHeight = 7.68f * 2f;

		/// A level class with its place, read from its name.
		class Placed
		{
			public Type type;
			public char letter;
			public bool glued;
			public string name;
			public GameObject room;
			public readonly List<GameObject> objects = new List<GameObject>();
		}

		/// The level part of a level name: "1_04F" for 1_04F_Picnic, the whole name for Titlescreen.
		public static string CodeOf(string level)
		{
			if (!char.IsDigit(level[0])) return level;
			string[] parts = level.Split('_');
			return parts[0] + "_" + parts[1];
		}

		/// Reads kind_<code>[<letter>]_<Name> for that level code; false when the class is not of that level.
		static bool Parse(string typeName, string code, Placed p)
		{
			string rest;
			if (string.Equals(typeName, code, StringComparison.OrdinalIgnoreCase)) rest = string.Empty;
			else
			{
				Match kind = Regex.Match(typeName, "^[A-Za-z]+_(.*)$");
				if (!kind.Success) return false;
				string body = kind.Groups[1].Value;
				if (char.IsDigit(code[0]))
				{
					// The level is known by its digits; its letter (F, B, C) may follow, then a room letter.
					string digits = code.Substring(0, 4), suffix = code.Substring(4);
					if (!body.StartsWith(digits, StringComparison.Ordinal)) return false;
					rest = body.Substring(4);
					if (suffix.Length > 0 && Regex.IsMatch(rest, "^" + suffix + "($|_|[A-Z]_)")) rest = rest.Substring(suffix.Length);
				}
				else
				{
					if (!body.StartsWith(code, StringComparison.OrdinalIgnoreCase)) return false;
					rest = body.Substring(code.Length);
				}
			}
			Match m;
			if (rest.Length == 0) p.name = string.Empty;
			else if ((m = Regex.Match(rest, "^([A-Z])_(.+)$")).Success)
			{
				p.letter = m.Groups[1].Value[0];
				p.glued = true;
				p.name = m.Groups[2].Value;
			}
			else if ((m = Regex.Match(rest, "^_([A-Z])_(.+)$")).Success)
			{
				p.letter = m.Groups[1].Value[0];
				p.name = m.Groups[2].Value;
			}
			else if ((m = Regex.Match(rest, "^_(.+)$")).Success) p.name = m.Groups[1].Value;
			else return false;
			return true;
		}

		static List<Placed> ClassesOf(string code)
		{
			List<Placed> list = new List<Placed>();
			foreach (Type t in game.GetTypes())
			{
				if (t.IsAbstract || t.IsNested || t.IsGenericTypeDefinition || !typeof(MonoBehaviour).IsAssignableFrom(t)) continue;
				Placed p = new Placed();
				p.type = t;
				if (Parse(t.Name, code, p)) list.Add(p);
			}
			return list;
		}

		/// A sub-room's GameObject name as the code spells it: scene_1_02_A_Window is "Subroom_A_Window",
		/// scene_0_01A_TV is "Subroom_TV", scene_X_Main(_A) is "Subroom_Main".
		static string RoomName(Placed p, string code, out bool spelled)
		{
			spelled = true;
			if (p.name.Length == 0 || p.name == "Main" || p.name.StartsWith("Main_")) return "Subroom_Main";
			List<string> candidates = new List<string>();
			if (p.type.Name.StartsWith("intro_", StringComparison.OrdinalIgnoreCase)) candidates.Add("Subroom_Main_" + code.Substring(0, Math.Min(4, code.Length)));
			if (p.letter != 0 && !p.glued) candidates.Add("Subroom_" + p.letter + "_" + p.name);
			candidates.Add("Subroom_" + p.name);
			if (p.letter != 0 && p.glued) candidates.Add("Subroom_" + p.letter + "_" + p.name);
			foreach (string c in candidates)
			{
				string literal = CodeLookups.Literal(c);
				if (literal != null) return literal;
			}
			spelled = false;
			if (p.type.Name.StartsWith("intro_", StringComparison.OrdinalIgnoreCase)) return "Subroom_Main";
			return candidates[candidates.Count - 1];
		}

		/// The level loader registered with Application.SetLevels.
		public static void Build(string level)
		{
			CodeLookups.Read();
			missing.Clear();
			roomCount = 0;
			bool playable = char.IsDigit(level[0]);

			// The managers come first, so InitManagers wakes before every other object of the level.
			InitManagers managers = new GameObject("Managers").AddComponent<InitManagers>();
			AudioMixer mixer = Resources.Load<AudioMixer>("MasterMixer");
			managers.defaultSnapshot = mixer.FindSnapshot("default");
			managers.gameOverSnapshot = mixer.FindSnapshot("gameOver");
			// The scene camera only names the look InitManagers picks (Dark, not Flashback); the game's own camera,
			// instantiated from the prefab, replaces it at the end of the first frame.
			GameObject sceneCamera = new GameObject("MainCamera");
			sceneCamera.tag = "MainCamera";
			sceneCamera.AddComponent<Camera>().orthographicSize = 7.68f;
			sceneCamera.transform.position = new Vector3(0f, 0f, -10f);
			UnityEngine.Object.Destroy(sceneCamera);

			List<Placed> classes = ClassesOf(CodeOf(level));
			List<Placed> rooms = BuildRooms(classes, CodeOf(level), playable);
			if (FindRoom(rooms, "Subroom_Main") == null && rooms.Exists(delegate(Placed r) { return r.type.Name.StartsWith("intro_", StringComparison.OrdinalIgnoreCase); }))
			{
				// A level with no main room of its own (the prologue's intro) runs into the next level's rooms.
				int next = Array.IndexOf(Host.Levels, level) + 1;
				List<Placed> more = ClassesOf(CodeOf(Host.Levels[next]));
				rooms.AddRange(BuildRooms(more, CodeOf(Host.Levels[next]), playable));
				classes.AddRange(more);
			}
			GameObject main = FindRoom(rooms, "Subroom_Main");
			if (main == null) main = rooms[0].objects[0];

			if (playable)
			{
				BuildHero(main.transform);
				GameObject nav = new GameObject("@PolyNav2D");
				nav.AddComponent<PolygonCollider2D>();
				nav.AddComponent<PolyNav2D>();
			}

			Dictionary<Type, List<string>> names = BoundNames();
			HashSet<Type> placedByLookups = ComponentsNamedByLookups(classes);
			foreach (Placed p in classes)
			{
				if (typeof(SubGameScene).IsAssignableFrom(p.type)) continue;
				p.room = RoomOf(rooms, p.letter, main);
				if (typeof(AItem).IsAssignableFrom(p.type))
				{
					List<string> itemNames;
					if (!names.TryGetValue(p.type, out itemNames)) itemNames = new List<string>(new string[] { p.name });
					string folder = p.type.Name.StartsWith("npc_", StringComparison.OrdinalIgnoreCase) ? "NPCs" : "Items";
					foreach (string n in itemNames) p.objects.Add(BuildItem(p.type, n, Child(p.room.transform, folder)));
				}
				else if (!placedByLookups.Contains(p.type))
				{
					GameObject mono = new GameObject(p.name.Length > 0 ? p.name : p.type.Name);
					mono.transform.SetParent(Child(p.room.transform, "Mono"), false);
					AddWithNeeds(mono, p.type);
					p.objects.Add(mono);
				}
			}
			levelClasses = new Dictionary<Type, Placed>();
			foreach (Placed p in classes) levelClasses[p.type] = p;
			mainRoom = main;
			done.Clear();
			foreach (Placed p in classes)
				foreach (GameObject self in p.objects.ToArray()) ApplyOwn(p.type, self, p.room);
		}

		static Dictionary<Type, Placed> levelClasses;
		static GameObject mainRoom;
		static readonly HashSet<string> done = new HashSet<string>();
		static int roomCount;

		static List<Placed> BuildRooms(List<Placed> classes, string code, bool playable)
		{
			List<Placed> rooms = new List<Placed>();
			Placed unspelled = null;
			foreach (Placed p in classes)
			{
				if (!typeof(SubGameScene).IsAssignableFrom(p.type)) continue;
				bool spelled;
				string name = RoomName(p, code, out spelled);
				GameObject room = new GameObject(name);
				room.tag = "GameScene";
				room.transform.position = new Vector3(name == "Subroom_Main" ? 0f : 100f * ++roomCount, 0f, 0f);
				Child(room.transform, "Items");
				Child(room.transform, "NPCs");
				Child(room.transform, "GlobalHelpers");
				if (playable)
				{
					// The floor the pointer walks the hero on.
					GameObject ground = Child(room.transform, "GroundCollider").gameObject;
					ground.tag = "GroundCollider";
					ground.transform.localPosition = new Vector3(0f, 0f, 1f);
					ground.AddComponent<BoxCollider>().size = new Vector3(viewWidth, viewHeight, 0.1f);
				}
				SubGameScene scene = (SubGameScene)AddWithNeeds(room, p.type);
				// Only the main room (and the walkable inside of 5_05B, which the pointer code names) moves the hero;
				// close-ups and the screens without a hero do not.
				scene.movingScene = playable && (name == "Subroom_Main" || name == "Subroom_A_Inside");
				p.room = room;
				p.objects.Add(room);
				if (!spelled && p.letter == 0) unspelled = p;
				rooms.Add(p);
			}
			if (FindRoom(rooms, "Subroom_Main") == null && unspelled != null)
			{
				// A room the code never names, without a room letter, is the level's main room (scene_4_04B_Skullberry).
				unspelled.objects[0].name = "Subroom_Main";
				unspelled.objects[0].transform.position = Vector3.zero;
				((SubGameScene)unspelled.objects[0].GetComponent(unspelled.type)).movingScene = playable;
			}
			return rooms;
		}

		static GameObject FindRoom(List<Placed> rooms, string name)
		{
			foreach (Placed r in rooms)
				if (r.objects[0].name == name) return r.objects[0];
			return null;
		}

		static GameObject RoomOf(List<Placed> rooms, char letter, GameObject main)
		{
			if (letter != 0)
				foreach (Placed r in rooms)
					if (r.letter == letter) return r.objects[0];
			return main;
		}

		/// The names callers give an item class: items["TV_Set"].GetComponent<item_0_01_TV>() names it TV_Set.
		static Dictionary<Type, List<string>> BoundNames()
		{
			Dictionary<Type, List<string>> names = new Dictionary<Type, List<string>>();
			foreach (Lookup l in CodeLookups.lookups)
			{
				if (l.component == null || !typeof(AItem).IsAssignableFrom(l.component)) continue;
				Match m = Regex.Match(l.path, "/(Items|NPCs):([^/]+)$");
				if (!m.Success) continue;
				List<string> list;
				if (!names.TryGetValue(l.component, out list)) names[l.component] = list = new List<string>();
				if (!list.Contains(m.Groups[2].Value)) list.Add(m.Groups[2].Value);
			}
			return names;
		}

		/// Level classes the level's code asks some named object for (they are placed there, not on their own).
		static HashSet<Type> ComponentsNamedByLookups(List<Placed> classes)
		{
			HashSet<Type> owners = new HashSet<Type>();
			foreach (Placed p in classes) owners.Add(p.type);
			HashSet<Type> set = new HashSet<Type>();
			foreach (Lookup l in CodeLookups.lookups)
				if (l.component != null && owners.Contains(l.owner)) set.Add(l.component);
			return set;
		}

		static GameObject BuildItem(Type type, string name, Transform folder)
		{
			int k = folder.parent.Find("Items").childCount + folder.parent.Find("NPCs").childCount;
			GameObject item = new GameObject(name);
			item.transform.SetParent(folder, false);
			item.transform.localPosition = new Vector3(-11f + (k % 9) * 2.75f, -4f + (k / 9) * 2.6f, 0f);
			Child(item.transform, "Mesh");
			GameObject collider = Child(item.transform, "Collider").gameObject;
			collider.tag = "ItemCollider";
			collider.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
			Child(item.transform, "Helpers/StandHelper").localPosition = new Vector3(0f, -1f, 0f);
			Child(item.transform, "Helpers/CenterBubbleHelper").localPosition = new Vector3(0f, 1.5f, 0f);
			AddWithNeeds(item, typeof(AnimationsFramework));
			AddWithNeeds(item, type);
			return item;
		}

		/// The hero: BulbBoy with its agent, animations, dream hints and body, the Mesh, Helpers/HeadHelper and the
		/// BulbBoyLight children the shared scripts look up.
		static void BuildHero(Transform main)
		{
			GameObject hero = new GameObject("BulbBoy");
			hero.tag = "BulbBoy";
			hero.transform.SetParent(main, false);
			hero.transform.localPosition = new Vector3(-12.5f, -5f, 0f);
			Child(hero.transform, "Mesh");
			Child(hero.transform, "Helpers/HeadHelper").localPosition = new Vector3(0f, 2.5f, 0f);
			GameObject light = Child(hero.transform, "BulbBoyLight").gameObject;
			light.AddComponent<MeshRenderer>();
			AddWithNeeds(light, typeof(LightManager));
			AddWithNeeds(hero, typeof(Rigidbody2D));
			AddWithNeeds(hero, typeof(CustomPolyNavAgent));
			AddWithNeeds(hero, typeof(AnimationsFramework));
			AddWithNeeds(hero, typeof(DreamHintManager));
			AddWithNeeds(hero, typeof(BulbBoy));
		}

		/// Builds the objects, children and components a placed class's own code looks up from that object; a
		/// level class added on the way has its own lookups built in turn. Lookups naming a component come first.
		static void ApplyOwn(Type type, GameObject self, GameObject room)
		{
			if (!done.Add(type.FullName + "@" + self.GetInstanceID())) return;
			for (int pass = 0; pass < 2; pass++)
				foreach (Lookup l in CodeLookups.lookups.ToArray())
				{
					if (l.owner != type || (l.component != null) != (pass == 0) || l.path == "this") continue;
					if (room == null && !l.path.StartsWith("this")) continue;
					GameObject target = Resolve(l, self, room);
					if (target == null)
					{
						string note = l.owner.Name + ": " + l.path + (l.component != null ? " <" + l.component.Name + ">" : "");
						if (!missing.Contains(note)) missing.Add(note);
						continue;
					}
					if (Addable(l.component) && target.GetComponent(l.component) == null) AddWithNeeds(target, l.component);
					if (l.component != null && levelClasses != null && levelClasses.ContainsKey(l.component))
						ApplyOwn(l.component, target, room == null ? null : RoomAbove(target));
				}
		}

		/// A prefab's root: the class with the children and components its own code looks up from it.
		public static void BuildOwn(GameObject go, Type type)
		{
			CodeLookups.Read();
			AddWithNeeds(go, type);
			ApplyOwn(type, go, null);
		}

		static GameObject RoomAbove(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.gameObject.tag == "GameScene") return t.gameObject;
			return mainRoom;
		}

		static GameObject Resolve(Lookup l, GameObject self, GameObject room)
		{
			string[] steps = l.path.Split('/');
			Transform t = null;
			string first = steps[0];
			if (first == "this") t = self.transform;
			else if (first == "room") t = room.transform;
			else if (first == "main") t = mainRoom.transform;
			else if (first == "hero")
			{
				GameObject hero = GameObject.FindGameObjectWithTag("BulbBoy");
				if (hero != null) t = hero.transform;
			}
			else if (first.StartsWith("scene:"))
			{
				GameObject r = GameObject.Find(first.Substring(6));
				if (r != null && r.tag == "GameScene") t = r.transform;
			}
			else if (first.StartsWith("class:"))
			{
				foreach (KeyValuePair<Type, Placed> pair in levelClasses)
					if (pair.Key.Name == first.Substring(6) && pair.Value.objects.Count > 0) t = pair.Value.objects[0].transform;
			}
			else if (first.StartsWith("find:"))
			{
				string name = first.Substring(5);
				GameObject found = GameObject.Find(name);
				if (found == null && name.IndexOf('/') < 0) found = Child(room.transform, name).gameObject;
				if (found != null) t = found.transform;
			}
			for (int i = 1; i < steps.Length && t != null; i++)
			{
				string step = steps[i];
				int colon = step.IndexOf(':');
				if (step == "..") t = t.parent;
				else if (colon < 0) t = Child(t, step);
				else
				{
					string folder = step.Substring(0, colon), key = step.Substring(colon + 1);
					if (folder == "Items" || folder == "NPCs")
					{
						Transform f = t.Find(folder);
						Transform item = f == null ? null : f.Find(key);
						// An entry of a sub-room asked for a plain component (items["Slider"] as MainMenu_SliderStub).
						if (item == null && f != null && i == steps.Length - 1 && Addable(l.component))
						{
							item = Child(f, key);
							item.localPosition = new Vector3(-11f + f.childCount * 2.75f, 0f, 0f);
						}
						t = item;
					}
					else t = Child(t, folder + "/" + key);
				}
			}
			return t == null ? null : t.gameObject;
		}

		static bool Addable(Type t)
		{
			return t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Transform)
				&& !typeof(AItem).IsAssignableFrom(t) && !typeof(SubGameScene).IsAssignableFrom(t);
		}

		/// The child at that path, made when missing.
		public static Transform Child(Transform parent, string path)
		{
			Transform t = parent;
			foreach (string name in path.Split('/'))
			{
				Transform next = t.Find(name);
				if (next == null)
				{
					next = new GameObject(name).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t;
		}

		/// Adds the component and what its own code asks its GameObject for: the engine's and the plug-ins'
		/// components for every class, the game's own ones too for a level's classes. A skeleton comes with its
		/// MeshRenderer; a body rests (gravityScale 0) until the game moves it, as there are no floors to land on.
		public static Component AddWithNeeds(GameObject go, Type type)
		{
			Component added = go.AddComponent(type);
			if (typeof(SkeletonRenderer).IsAssignableFrom(type) && go.GetComponent<MeshRenderer>() == null) go.AddComponent<MeshRenderer>();
			if (type == typeof(Rigidbody2D)) ((Rigidbody2D)added).gravityScale = 0f;
			foreach (Lookup l in CodeLookups.lookups)
			{
				if (l.path != "this" || !Addable(l.component) || !l.owner.IsAssignableFrom(type)) continue;
				if (l.component.Assembly == game && !Regex.IsMatch(l.owner.Name, "^[A-Za-z]+_[0-9]")) continue;
				if (go.GetComponent(l.component) == null) AddWithNeeds(go, l.component);
			}
			return added;
		}
	}
}
