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
	public static partial class LevelBuilder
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

		static List<Placed> rooms;
		static List<Placed> placed;
		static GameObject mainRoom;
		static readonly Dictionary<char, GameObject> letterRooms = new Dictionary<char, GameObject>();
		static readonly HashSet<string> done = new HashSet<string>();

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

		static bool IsRoom(Placed p)
		{
			return typeof(SubGameScene).IsAssignableFrom(p.type);
		}

		static bool IsIntro(Placed p)
		{
			return p.type.Name.StartsWith("intro_", StringComparison.OrdinalIgnoreCase);
		}

		static bool IsLevelClass(Type t)
		{
			return t.Assembly == game && Regex.IsMatch(t.Name, "^[A-Za-z]+_[0-9]");
		}

		/// A sub-room's GameObject name as the code spells it: scene_1_02_A_Window is "Subroom_A_Window",
		/// scene_0_01A_TV is "Subroom_TV", scene_X_Main(_A) is "Subroom_Main", intro_0_00C_PrologueIntro is
		/// "Subroom_Main_0_00". Unspelled: a name the code never uses.
		static string RoomName(Placed p, string code, out bool spelled)
		{
			spelled = true;
			if (p.name.Length == 0 || p.name == "Main" || p.name.StartsWith("Main_")) return "Subroom_Main";
			string asked = RoomAskedFor(p.type);
			if (asked != null) return asked;
			List<string> candidates = new List<string>();
			if (IsIntro(p)) candidates.Add("Subroom_Main_" + code.Substring(0, 4));
			if (p.letter != 0 && !p.glued) candidates.Add("Subroom_" + p.letter + "_" + p.name);
			candidates.Add("Subroom_" + p.name);
			if (p.letter != 0 && p.glued) candidates.Add("Subroom_" + p.letter + "_" + p.name);
			foreach (string c in candidates)
			{
				string literal = CodeLookups.Literal(c);
				if (literal != null) return literal;
			}
			spelled = false;
			return IsIntro(p) ? "Subroom_Main" : candidates[candidates.Count - 1];
		}

		/// The sub-room the code asks for that room class (GetSceneWithName("Subroom_C_Tongue").GetComponent<scene_5_05B_C_Tongue2>()),
		/// or, given a sub-room name, the class asked of it; null when the code asks none.
		static string RoomAskedFor(object roomOrClass)
		{
			foreach (Lookup l in CodeLookups.lookups)
				if (l.path.StartsWith("scene:") && l.component != null && typeof(SubGameScene).IsAssignableFrom(l.component))
				{
					if (l.component == roomOrClass as Type) return l.path.Substring(6);
					if (l.path.Substring(6) == roomOrClass as string) return l.component.Name;
				}
			return null;
		}

		/// The level loader registered with Application.SetLevels.
		public static void Build(string level)
		{
			CodeLookups.Read();
			missing.Clear();
			done.Clear();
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
			rooms = new List<Placed>();
			rooms.AddRange(BuildRooms(classes, CodeOf(level)));
			if (FindRoom("Subroom_Main") == null && rooms.Exists(IsIntro))
			{
				// A level with no main room of its own (the prologue's intro) runs into the next level's rooms.
				string next = Host.Levels[Array.IndexOf(Host.Levels, level) + 1];
				List<Placed> more = ClassesOf(CodeOf(next));
				rooms.AddRange(BuildRooms(more, CodeOf(next)));
				classes.AddRange(more);
			}
			// A sub-room the level's code names that no class of the level is, and whose class no code of its own level
			// names, is that class (6_01 starts Subroom_D_Final, whose class kept the name scene_5_05B_D_Final).
			foreach (KeyValuePair<Type, string> named in CodeLookups.roomNames)
			{
				if (!playable || FindRoom(named.Value) != null || !classes.Exists(delegate(Placed p) { return p.type == named.Key; })) continue;
				foreach (string other in Host.Levels)
				{
					if (other == level || !char.IsDigit(other[0])) continue;
					List<Placed> theirs = ClassesOf(CodeOf(other));
					foreach (Placed p in theirs)
					{
						bool spelled;
						if (!IsRoom(p) || RoomName(p, CodeOf(other), out spelled) != named.Value || !spelled) continue;
						if (CodeLookups.roomNames.Exists(delegate(KeyValuePair<Type, string> r) { return r.Value == named.Value && theirs.Exists(delegate(Placed c) { return c.type == r.Key; }); })) continue;
						rooms.AddRange(BuildRooms(new List<Placed> { p }, CodeOf(other)));
						classes.Add(p);
					}
				}
			}
			mainRoom = FindRoom("Subroom_Main");
			if (mainRoom == null) mainRoom = rooms[0].objects[0];

			if (playable) BuildBodies(classes);
			BuildObjects(classes);
			foreach (Placed p in classes)
				foreach (GameObject self in p.objects)
				{
					// The shared SubGameScene.MoveCamera moves every playable room's camera through its CameraMovement.
					if (IsRoom(p) && playable) Place(self, typeof(CameraMovement), self);
					if (typeof(AItem).IsAssignableFrom(p.type)) Place(self, typeof(AnimationsFramework), RoomAbove(self));
					Place(self, p.type, RoomAbove(self));
					// Only the main room (and the walkable inside of 5_05B, which the pointer code names) moves the hero.
					if (IsRoom(p)) ((SubGameScene)self.GetComponent(p.type)).movingScene = playable && (self.name == "Subroom_Main" || self.name == "Subroom_A_Inside");
				}
			// The hero's parts the level's code made (Mesh/spine_3_01_bulbboy_fish2) carry what the shared scripts ask them for.
			GameObject hero = GameObject.FindGameObjectWithTag("BulbBoy");
			foreach (Lookup l in CodeLookups.lookups)
			{
				if (IsLevelClass(l.owner) || !l.path.StartsWith("hero/") || !Addable(l.component) || hero == null) continue;
				Transform part = hero.transform;
				string[] steps = l.path.Split('/');
				for (int i = 1; i < steps.Length && part != null; i++) part = part.Find(steps[i]);
				if (part != null) Place(part.gameObject, l.component, null);
			}
			BuildPlaceholders(classes);
			if (playable) GiveMoveTypes(classes);
			GiveLevels(classes);
			if (playable) LayLines(classes);
		}

		/// A fresh start is out of every item's range: a line the code compares the hero's x with (CodeLookups.heroLines)
		/// lies a unit past the hero on the side where the check fails (a kill hand's ShowHelper, the hero below it in x, to
		/// his left); a helper named for running away from an item (RunAwayHelper) lies at the room's far end from it; the
		/// stand helpers of an item that acts within a distance of the hero (CodeLookups.reaches) lie past it; a helper the
		/// code measures another item's distance to (CodeLookups.meets) lies where that item starts.
		static void LayLines(List<Placed> classes)
		{
			GameObject hero = GameObject.FindGameObjectWithTag("BulbBoy");
			foreach (Lookup l in CodeLookups.heroLines)
			{
				if (hero == null || !classes.Exists(delegate(Placed p) { return p.type == l.owner; })) continue;
				foreach (Placed p in classes)
					foreach (GameObject o in p.objects)
					{
						Transform line = o.transform.Find("Helpers/" + l.path.Substring(1));
						if (line != null) line.position = new Vector3(hero.transform.position.x + (l.path[0] == '<' ? -1f : 1f), line.position.y, line.position.z);
					}
			}
			// An item that acts when the hero comes within a distance of it (the Spider's fear): where he stands to use it
			// lies past that distance, toward the room's middle.
			foreach (KeyValuePair<Lookup, float> near in CodeLookups.reaches)
				foreach (Placed p in classes)
				{
					if (p.type != near.Key.owner || near.Key.path != "hero") continue;
					foreach (GameObject o in p.objects)
					{
						float side = o.transform.position.x > RoomAbove(o).transform.position.x ? -1f : 1f;
						Transform helpers = o.transform.Find("Helpers");
						if (helpers == null) continue;
						foreach (Transform stand in helpers)
							if (stand.name.StartsWith("StandHelper"))
								stand.position = new Vector3(o.transform.position.x + side * (near.Value + 0.5f), stand.position.y, stand.position.z);
					}
				}
			foreach (Lookup l in CodeLookups.lookups)
			{
				Match m = Regex.Match(l.path, "^(this|room)/(Helpers|GlobalHelpers):(RunAway[^/]*)$");
				Placed owner = m.Success ? classes.Find(delegate(Placed p) { return p.type == l.owner && p.objects.Count > 0; }) : null;
				if (owner == null) continue;
				GameObject from = owner.objects[0];
				Transform away = (m.Groups[1].Value == "this" ? from.transform : RoomAbove(from).transform).Find(m.Groups[2].Value + "/" + m.Groups[3].Value);
				float middle = RoomAbove(from).transform.position.x;
				float far = middle + (from.transform.position.x > middle ? -1f : 1f) * (viewWidth / 2f - 1.5f);
				if (away != null) away.position = new Vector3(far, away.position.y, away.position.z);
			}
			// The Rope catches the Ball near its BasketCenterHelper, and the Ball bounces around where it starts.
			foreach (KeyValuePair<Lookup, string> meet in CodeLookups.meets)
				foreach (Placed p in classes)
				{
					if (p.type != meet.Key.owner) continue;
					Lookup to = new Lookup();
					to.path = meet.Value;
					foreach (GameObject o in p.objects)
					{
						GameObject helper = Resolve(meet.Key, o, RoomAbove(o)), other = Resolve(to, o, RoomAbove(o));
						if (helper != null && other != null) helper.transform.position = new Vector3(other.transform.position.x, other.transform.position.y, helper.transform.position.z);
					}
				}
		}

		/// An object named after a level (items["3_03F_Fishing"], or by its code: "2_04_Poopess") whose class passes a
		/// string field of its own as a level name: the field names that level.
		static void GiveLevels(List<Placed> classes)
		{
			foreach (Placed p in classes)
				foreach (GameObject o in p.objects)
				{
					string level = Array.Find(Host.Levels, delegate(string l) { return l == o.name || char.IsDigit(o.name[0]) && o.name.Contains("_") && CodeOf(l) == CodeOf(o.name); });
					Component c = o.GetComponent(p.type);
					foreach (FieldInfo f in p.type.GetFields())
						if (level != null && c != null && CodeLookups.levelFields.Contains(f) && string.IsNullOrEmpty((string)f.GetValue(c))) f.SetValue(c, level);
				}
		}

		/// Each body's move type as the level's code casts its move (CodeLookups.moveCasts); the hero of a class with a
		/// room letter is the body of that letter where there is one (BulbBoyRollInside_A_5_05B for mono_5_05B_A_Teeth).
		static void GiveMoveTypes(List<Placed> classes)
		{
			foreach (Lookup l in CodeLookups.moveCasts)
			{
				Placed owner = classes.Find(delegate(Placed p) { return p.type == l.owner; });
				if (owner == null || l.component == typeof(MoveWalkComponent)) continue;
				GameObject body = null;
				if (l.path == "hero" && owner.letter != 0)
					foreach (BulbBoy b in UnityEngine.Object.FindObjectsOfType<BulbBoy>())
						if (b.name.Contains("_" + owner.letter + "_")) body = b.gameObject;
				if (body == null) body = l.path == "hero" ? GameObject.FindGameObjectWithTag("BulbBoy") : l.path == "mothdog" ? GameObject.FindGameObjectWithTag("Mothdog")
					: l.path.StartsWith("find:") ? GameObject.Find(l.path.Substring(5)) : null;
				if (body != null && body.GetComponent<BulbBoy>() != null)
					body.GetComponent<BulbBoy>().moveTypeEnum = (ABulbBoy.MoveTypeEnum)Enum.Parse(typeof(ABulbBoy.MoveTypeEnum), l.component.Name.Substring(4, l.component.Name.Length - 13));
			}
		}

		/// The hero (and the Mothdog where the level's code uses it) and the navigation map they walk on.
		static void BuildBodies(List<Placed> classes)
		{
			BuildBody(HeroName(classes), "BulbBoy", new Vector3(-12.5f, -5f, 0f));
			foreach (Lookup l in CodeLookups.lookups)
				if (l.path == "mothdog" && classes.Exists(delegate(Placed p) { return p.type == l.owner; }))
				{
					BuildBody("Mothdog", "Mothdog", new Vector3(-10f, -5f, 0f));
					break;
				}
			GameObject nav = new GameObject("@PolyNav2D");
			// The walkable area: the main room's view (the level's own polygon is missing).
			PolygonCollider2D area = nav.AddComponent<PolygonCollider2D>();
			area.isTrigger = true;
			area.points = new Vector2[]
			{
				new Vector2(-viewWidth / 2f, -viewHeight / 2f), new Vector2(viewWidth / 2f, -viewHeight / 2f),
				new Vector2(viewWidth / 2f, viewHeight / 2f), new Vector2(-viewWidth / 2f, viewHeight / 2f)
			};
			nav.AddComponent<PolyNav2D>();
		}

		/// The items' and monos' GameObjects, before any component, so the lookups of one class find the objects of
		/// the others.
		static void BuildObjects(List<Placed> classes)
		{
			placed = classes;
			Dictionary<Type, List<string[]>> entries = ItemEntries();
			LearnLetters(classes, entries);
			HashSet<Type> placedByLookups = ComponentsNamedByLookups(classes);
			foreach (Placed p in classes)
			{
				if (IsRoom(p)) continue;
				p.room = RoomOf(p.letter);
				if (typeof(AItem).IsAssignableFrom(p.type))
				{
					string folder = p.type.Name.StartsWith("npc_", StringComparison.OrdinalIgnoreCase) ? "NPCs" : "Items";
					List<string[]> list;
					if (!entries.TryGetValue(p.type, out list)) list = new List<string[]>();
					if (list.Count == 0) list.Add(new string[] { p.name, null });
					foreach (string[] e in list)
					{
						GameObject room = e[1] != null ? FindRoom(e[1]) : null;
						if (room == null && list.Exists(delegate(string[] o) { return o[0] == e[0] && o[1] != null && FindRoom(o[1]) != null; })) continue;
						if (room == null) room = p.room;
						if (Child(room.transform, folder).Find(e[0]) == null) p.objects.Add(BuildItem(e[0], Child(room.transform, folder)));
					}
				}
				else if (!placedByLookups.Contains(p.type) && Carrier(p) == null
					&& !CodeLookups.lookups.Exists(delegate(Lookup l) { return l.owner == p.type && ChildItem(l) != null; }))
				{
					GameObject mono = new GameObject(p.name.Length > 0 ? p.name : p.type.Name);
					mono.transform.SetParent(Child(p.room.transform, "Mono"), false);
					p.objects.Add(mono);
				}
			}
			foreach (Placed p in classes)
			{
				Placed carrier = placedByLookups.Contains(p.type) ? null : Carrier(p);
				if (carrier != null && carrier.objects.Count > 0) p.objects.Add(carrier.objects[0]);
				GameObject folder = placedByLookups.Contains(p.type) || carrier != null ? null : ItemsFolder(p);
				if (folder != null) p.objects.Add(folder);
			}
		}

		/// The level's item that a mono's own code asks its own object for (mono_3_01_DreamHintForget4 sits on an
		/// npc_3_01_Anemone), or null.
		static Placed Carrier(Placed p)
		{
			if (IsRoom(p) || typeof(AItem).IsAssignableFrom(p.type)) return null;
			foreach (Lookup l in CodeLookups.lookups)
				if (l.owner == p.type && l.path == "this" && l.component != null && typeof(AItem).IsAssignableFrom(l.component))
					foreach (Placed item in placed)
						if (item.type == l.component) return item;
			return null;
		}

		static List<Placed> BuildRooms(List<Placed> classes, string code)
		{
			List<Placed> list = new List<Placed>();
			Placed unspelled = null;
			foreach (Placed p in classes)
			{
				if (!IsRoom(p)) continue;
				bool spelled;
				// A room the code asks for another room class of the level is that one's (Subroom_C_Tongue: scene_5_05B_C_Tongue2,
				// not scene_5_05B_C_Tongue).
				string asked = RoomAskedFor(RoomName(p, code, out spelled));
				if (asked != null && asked != p.type.Name && classes.Exists(delegate(Placed c) { return c.type.Name == asked; })) continue;
				GameObject room = new GameObject(RoomName(p, code, out spelled));
				room.tag = "GameScene";
				Child(room.transform, "Items");
				Child(room.transform, "NPCs");
				Child(room.transform, "GlobalHelpers");
				if (char.IsDigit(code[0]))
				{
					// The floor the pointer walks the hero on.
					GameObject ground = Child(room.transform, "GroundCollider").gameObject;
					ground.tag = "GroundCollider";
					ground.transform.localPosition = new Vector3(0f, 0f, 1f);
					ground.AddComponent<BoxCollider>().size = new Vector3(viewWidth, viewHeight, 0.1f);
				}
				p.room = room;
				p.objects.Add(room);
				if (!spelled && p.letter == 0) unspelled = p;
				list.Add(p);
			}
			// A room the code never names, without a room letter, is the level's main room (scene_4_04B_Skullberry).
			if (!list.Exists(delegate(Placed r) { return r.objects[0].name == "Subroom_Main"; }) && unspelled != null)
				unspelled.objects[0].name = "Subroom_Main";
			// Main room at the origin, the others apart from it (only the camera goes there).
			foreach (Placed r in list)
				if (r.objects[0].name != "Subroom_Main") r.objects[0].transform.position = new Vector3(100f * (rooms.Count + list.IndexOf(r) + 1), 0f, 0f);
			return list;
		}

		/// The sub-room of that GameObject name, or of that scene class ("class:scene_1_04F_Intro").
		static GameObject FindRoom(string name)
		{
			foreach (Placed r in rooms)
				if (r.objects[0].name == name || name == "class:" + r.type.Name) return r.objects[0];
			return null;
		}

		static GameObject RoomOf(char letter)
		{
			if (letter != 0)
				foreach (Placed r in rooms)
					if (r.letter == letter) return r.objects[0];
			GameObject learnt;
			if (letterRooms.TryGetValue(letter, out learnt)) return learnt;
			return mainRoom;
		}

		/// The objects of each item class as { name, sub-room or null }: items["TV_Set"].GetComponent<item_0_01_TV>()
		/// names one TV_Set (in the sub-room whose dictionary is used, when the code says which); a class comparing its
		/// own name with "ButtonTop", "ButtonMiddle" and "ButtonDown" has three objects.
		static Dictionary<Type, List<string[]>> ItemEntries()
		{
			Dictionary<Type, List<string[]>> entries = new Dictionary<Type, List<string[]>>();
			foreach (Lookup l in CodeLookups.lookups)
			{
				Type item;
				string name, room = null;
				Match m = Regex.Match(l.path, "^(this|main|scene:[^/]+)?.*/(Items|NPCs):([^/]+)$");
				if (l.path.StartsWith("this="))
				{
					item = l.owner;
					name = l.path.Substring(5);
				}
				else if (m.Success && l.component != null)
				{
					item = l.component;
					name = m.Groups[3].Value;
					string from = m.Groups[1].Value;
					if (from == "this" && typeof(SubGameScene).IsAssignableFrom(l.owner)) room = "class:" + l.owner.Name;
					else if (from == "main") room = "Subroom_Main";
					else if (from.StartsWith("scene:")) room = from.Substring(6);
				}
				else continue;
				if (!typeof(AItem).IsAssignableFrom(item)) continue;
				List<string[]> list;
				if (!entries.TryGetValue(item, out list)) entries[item] = list = new List<string[]>();
				if (!list.Exists(delegate(string[] e) { return e[0] == name && e[1] == room; })) list.Add(new string[] { name, room });
			}
			// A manager that finds items as its own children (mono_1_02_ChandelierManager: Chandelier1..6) names those
			// no other lookup names.
			foreach (Lookup l in CodeLookups.lookups)
			{
				string child = ChildItem(l);
				if (child == null) continue;
				bool named = false;
				foreach (List<string[]> list in entries.Values)
					if (list.Exists(delegate(string[] e) { return e[0] == child; })) named = true;
				if (named) continue;
				if (!entries.ContainsKey(l.component)) entries[l.component] = new List<string[]>();
				entries[l.component].Add(new string[] { child, null });
			}
			return entries;
		}

		/// The item a mono's lookup finds as the mono's own child ("this/ClammyHand1" asked for npc_1_02_ClammyHand_A), or null.
		static string ChildItem(Lookup l)
		{
			if (l.component == null || !typeof(AItem).IsAssignableFrom(l.component) || typeof(AItem).IsAssignableFrom(l.owner)) return null;
			Match m = Regex.Match(l.path, "^this/([^/:.]+)$");
			return m.Success ? m.Groups[1].Value : null;
		}

		/// The folder of the items a mono finds as its own children (mono_1_02_ClammyHandsManager is the NPCs folder of the
		/// clammy hands), or null.
		static GameObject ItemsFolder(Placed p)
		{
			foreach (Lookup l in CodeLookups.lookups)
			{
				string child = l.owner == p.type ? ChildItem(l) : null;
				if (child == null) continue;
				foreach (Placed item in placed)
					foreach (GameObject o in item.objects)
						if (o.name == child && typeof(AItem).IsAssignableFrom(item.type)) return o.transform.parent.gameObject;
			}
			return null;
		}

		/// A room letter no scene class carries (1_04F, 6_01) is the room where the code puts an item of that letter.
		static void LearnLetters(List<Placed> classes, Dictionary<Type, List<string[]>> entries)
		{
			letterRooms.Clear();
			foreach (Placed p in classes)
			{
				List<string[]> list;
				if (p.letter == 0 || IsRoom(p) || RoomOf(p.letter) != mainRoom || !entries.TryGetValue(p.type, out list)) continue;
				foreach (string[] e in list)
				{
					GameObject room = e[1] != null ? FindRoom(e[1]) : null;
					if (room != null && room != mainRoom && !letterRooms.ContainsKey(p.letter)) letterRooms[p.letter] = room;
				}
			}
		}

		/// Level classes the level's code asks some object for (they are placed there, not on their own).
		static HashSet<Type> ComponentsNamedByLookups(List<Placed> classes)
		{
			HashSet<Type> owners = new HashSet<Type>();
			foreach (Placed p in classes) owners.Add(p.type);
			HashSet<Type> set = new HashSet<Type>();
			foreach (Lookup l in CodeLookups.lookups)
				if (l.component != null && owners.Contains(l.owner)) set.Add(l.component);
			return set;
		}

		/// An item or NPC: its Mesh, Collider (the pointer's ItemCollider) and Helpers (StandHelper, CenterBubbleHelper)
		/// children, laid out in a row in its sub-room.
		static GameObject BuildItem(string name, Transform folder)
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
			return item;
		}

		static string HeroName(List<Placed> classes)
		{
			foreach (Placed p in classes)
				foreach (Lookup l in CodeLookups.lookups)
					if (l.owner == p.type && l.path.StartsWith("hero=")) return l.path.Substring(5);
			return "BulbBoy";
		}

		/// A body the player drives (the hero, or the Mothdog where the level's code uses it): BulbBoy with its
		/// agent, animations, dream hints and rigid body, and the Mesh, Helpers/HeadHelper and BulbBoyLight children
		/// the shared scripts look up. It stands in the main room.
		static void BuildBody(string name, string tag, Vector3 position)
		{
			GameObject body = new GameObject(name);
			body.tag = tag;
			body.transform.SetParent(mainRoom.transform, false);
			body.transform.localPosition = position;
			Place(body, typeof(BulbBoy), null);
		}

		/// What every body has besides its BulbBoy (also a body the code finds by name, BulbBoyMothdog_5_05B).
		static void BuildBodyParts(GameObject body)
		{
			Child(body.transform, "Mesh");
			Child(body.transform, "Helpers/HeadHelper").localPosition = new Vector3(0f, 2.5f, 0f);
			Place(Child(body.transform, "BulbBoyLight").gameObject, typeof(LightManager), null);
			// The light's 2DVLS light and its shadow (named as in 0_04's rooms), inspector links the levels switch.
			LightManager light = body.transform.Find("BulbBoyLight").GetComponent<LightManager>();
			light.vLight = Child(light.transform, "Light2DVLS").gameObject.AddComponent<VLight2D>();
			light.vShadow = Child(light.transform, "Light2DVLS/Shadow2DVLS").gameObject.AddComponent<VLight2D>();
			Place(body, typeof(Rigidbody2D), null);
			Place(body, typeof(CustomPolyNavAgent), null);
			Place(body, typeof(AnimationsFramework), null);
			Place(body, typeof(DreamHintManager), null);
		}

		/// A prefab's root: the class with the children and components its own code looks up from it.
		public static void BuildOwn(GameObject go, Type type)
		{
			CodeLookups.Read();
			Place(go, type, null);
		}

		/// Adds a component to an object after what it needs: the objects, children and components its own code
		/// looks up (a game class's), then what its code asks its own GameObject for (the engine's and the plug-ins'
		/// components; the game's own ones too for a level's classes). A skeleton or a light sprite comes with its
		/// MeshRenderer; a body rests (gravityScale 0) until the game moves it, as there are no floors to land on.
		/// Then, as the editor does when a component is added, its Reset runs. room is null when building a prefab: only lookups from the object itself are built then.
		public static void Place(GameObject go, Type type, GameObject room)
		{
			if (go.GetComponent(type) != null) return;
			if (type == typeof(BulbBoy)) BuildBodyParts(go);
			if (type.Assembly == game) ApplyOwn(type, go, room);
			foreach (Lookup l in CodeLookups.lookups)
			{
				if (l.path != "this" || !Addable(l.component) || !l.owner.IsAssignableFrom(type)) continue;
				if (l.component.Assembly == game && !IsLevelClass(l.owner)) continue;
				Place(go, l.component, room);
			}
			if (go.GetComponent(type) != null) return;
			Component added = go.AddComponent(type);
			if ((typeof(SkeletonRenderer).IsAssignableFrom(type) || type == typeof(Light2D.LightSprite)) && go.GetComponent<MeshRenderer>() == null)
				go.AddComponent<MeshRenderer>();
			if (type == typeof(Rigidbody2D)) ((Rigidbody2D)added).gravityScale = 0f;
			// The editor calls Reset when a component is added to a scene object; some scripts fill inspector values
			// there (item_0_01A_Button names its movie after its object). An exception there stays in the editor.
			MethodInfo reset = type.GetMethod("Reset", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (reset != null && added is MonoBehaviour)
			{
				try
				{
					reset.Invoke(added, null);
				}
				catch (TargetInvocationException)
				{
				}
			}
		}

		/// Builds what a class's own code looks up from that object: lookups naming a component first. What a level
		/// class's lookup cannot reach is noted in missing.
		static void ApplyOwn(Type type, GameObject self, GameObject room)
		{
			if (!done.Add(type.FullName + "@" + self.GetInstanceID())) return;
			for (int pass = 0; pass < 2; pass++)
				foreach (Lookup l in CodeLookups.lookups.ToArray())
				{
					if (l.owner != type || (l.component != null) != (pass == 0) || l.path == "this" || l.path.IndexOf('=') >= 0) continue;
					// A shared script's lookups are built only on its own object (the host builds the rest).
					if ((room == null || !IsLevelClass(type)) && !l.path.StartsWith("this")) continue;
					GameObject target = Resolve(l, self, room);
					// An object of a class, not known which (hands[i].helpers["FakeAttackBarrierX"]): the path is built on each.
					int slash = l.path.IndexOf('/');
					if (l.path.StartsWith("class:") && slash > 0)
						foreach (Placed p in placed)
							if (p.type.Name == l.path.Substring(6, slash - 6))
								foreach (GameObject other in p.objects)
								{
									Lookup each = new Lookup();
									each.owner = l.owner;
									each.component = l.component;
									each.path = "this" + l.path.Substring(slash);
									GameObject part = Resolve(each, other, room);
									if (part != null && Addable(l.component)) Place(part, l.component, RoomAbove(part));
								}
					if (target == null && IsLevelClass(type))
					{
						string note = l.owner.Name + ": " + l.path + (l.component != null ? " <" + l.component.Name + ">" : "");
						if (!missing.Contains(note)) missing.Add(note);
					}
					else if (Addable(l.component)) Place(target, l.component, room == null ? null : RoomAbove(target));
				}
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
			else if (first == "hero" || first == "mothdog")
			{
				GameObject body = GameObject.FindGameObjectWithTag(first == "hero" ? "BulbBoy" : "Mothdog");
				if (body != null) t = body.transform;
			}
			else if (first.StartsWith("scene:"))
			{
				GameObject r = GameObject.Find(first.Substring(6));
				if (r != null && r.tag == "GameScene") t = r.transform;
			}
			else if (first.StartsWith("class:"))
			{
				foreach (Placed p in placed)
					if (p.type.Name == first.Substring(6) && p.objects.Count > 0) t = p.objects[0].transform;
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
					else if (folder == "GlobalHelpers" && t.Find(step.Replace(':', '/')) == null)
					{
						// A new sub-room helper stands on the floor, in a row: the code takes a helper at the room's
						// origin for one never placed (BulbBoy.StartMoveSequenceCoroutine does not walk there). The row starts
						// again past x 9, so a room with many helpers keeps them all on its walkable floor.
						t = Child(t, folder + "/" + key);
						t.localPosition = new Vector3(-9f + (t.parent.childCount - 1) % 13 * 1.5f, -5f, 0f);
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
	}
}
