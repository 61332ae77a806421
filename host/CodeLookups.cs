// The start: what the game's own code looks up by name, read from the compiled scripts (their IL), so the level
// builder can place the named objects, children and components the missing scene files held.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace GameHost
{
	/// One lookup in a class's code: the object it reaches (an expression such as "this/Helpers:StandHelper",
	/// "main/Items:TV_Set", "find:image_0_00C/Mesh") and the component type it asks that object for, if any.
	public class Lookup
	{
		public Type owner;
		public string path;
		public Type component;
	}

	/// Reads every method of the Game assembly once and keeps the string literals and the lookups. The object
	/// expressions start with: this (the object carrying the class), hero (Globals.bulbBoy), mothdog
	/// (Globals.mothdog), main (Subroom_Main), room (the item's own sub-room), scene:NAME (GetSceneWithName),
	/// find:NAME (GameObject.Find) or class:TYPE; then ".." (parent), "Items:K"/"NPCs:K" (a sub-room's
	/// dictionaries), "Helpers:K"/"Mesh:K"/"Collider:K"/"GlobalHelpers:K" (an item's or sub-room's dictionaries)
	/// or a child name (Transform.FindChild/Find). "this=NAME" and "hero=NAME" record that the code compares
	/// that object's name with NAME. Locals are followed within one method body, the class's own fields across its methods.
	public static partial class CodeLookups
	{
		public static readonly HashSet<string> strings = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public static readonly List<Lookup> lookups = new List<Lookup>();
		/// The sub-room names ("Subroom_D_Final") each class's code spells.
		public static readonly List<KeyValuePair<Type, string>> roomNames = new List<KeyValuePair<Type, string>>();
		/// The move classes a class's code casts a body's move to ("hero", "mothdog" or a body found by name, as path),
		/// where the method has not set that move type itself before.
		public static readonly List<Lookup> moveCasts = new List<Lookup>();
		/// The string fields the code passes as a level's name (GameSceneManager.StartExitToLevel(goToScene)).
		public static readonly HashSet<FieldInfo> levelFields = new HashSet<FieldInfo>();
		/// An item's helpers whose x the code compares the hero's x with (the lines of its range), as path "<Key" when
		/// the check is the hero's x below the line's, ">Key" when above.
		public static readonly List<Lookup> heroLines = new List<Lookup>();
		/// What a class measures its own object's distance to (Vector3.Distance(..., transform.position) < 4.5f): the hero
		/// or a helper, as path, with the distance.
		public static readonly List<KeyValuePair<Lookup, float>> reaches = new List<KeyValuePair<Lookup, float>>();
		/// The fields the code stores in ("Class.field").
		public static readonly HashSet<string> storedFields = new HashSet<string>();
		/// A helper of a class's own whose distance the code measures to another item (the Rope's BasketCenterHelper to
		/// ball.getPosition()), as path, with that item's path.
		public static readonly List<KeyValuePair<Lookup, string>> meets = new List<KeyValuePair<Lookup, string>>();
		static readonly Dictionary<string, string> folders = new Dictionary<string, string>();
		/// What a class's own field holds, from the first method that stores an object expression in it.
		static readonly Dictionary<FieldInfo, string> classFields = new Dictionary<FieldInfo, string>();
		static readonly OpCode[] oneByte = new OpCode[256];
		static readonly OpCode[] twoByte = new OpCode[256];
		static bool read;

		static CodeLookups()
		{
			folders["items"] = "Items";
			folders["npcs"] = "NPCs";
			folders["globalHelpers"] = "GlobalHelpers";
			folders["helpers"] = "Helpers";
			folders["meshes"] = "Mesh";
			folders["colliders"] = "Collider";
			foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				OpCode op = (OpCode)f.GetValue(null);
				ushort v = (ushort)op.Value;
				if (op.Size == 1) oneByte[v] = op;
				else twoByte[v & 0xff] = op;
			}
		}

		/// The string literal spelled like s (any letter case) in the game's code, or null.
		public static string Literal(string s)
		{
			Read();
			string found;
			return strings.TryGetValue(s, out found) ? found : null;
		}

		public static void Read()
		{
			if (read) return;
			read = true;
			ReadValues();
			// Twice: the first reading learns what the classes' own fields hold (eelpout = npcs["Eelpout"]... in Start),
			// so the second follows them in the other methods too.
			for (int pass = 0; pass < 2; pass++)
			{
				lookups.Clear();
				roomNames.Clear();
				moveCasts.Clear();
				heroLines.Clear();
				reaches.Clear();
				meets.Clear();
				EachMethod(ReadMethod);
			}
			LeaveOutItemless();
		}

		/// Reads every method and constructor of the Game assembly with its outermost class.
		static void EachMethod(Action<Type, MethodBase> read)
		{
			foreach (Type t in typeof(InitManagers).Assembly.GetTypes())
			{
				Type owner = t;
				while (owner.DeclaringType != null) owner = owner.DeclaringType;
				BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				foreach (MethodBase m in t.GetMethods(all)) read(owner, m);
				foreach (MethodBase m in t.GetConstructors(all)) read(owner, m);
			}
		}

		struct Instruction
		{
			public OpCode op;
			public int token;
			/// The names a joined string stands for, in place of the instructions that join it (see Collapse).
			public string text;
		}

		/// The local variable an ldloc/stloc instruction names, or -1.
		static int Local(Instruction ins, bool store)
		{
			short v = ins.op.Value;
			if (store)
			{
				if (v >= OpCodes.Stloc_0.Value && v <= OpCodes.Stloc_3.Value) return v - OpCodes.Stloc_0.Value;
				if (ins.op == OpCodes.Stloc_S || ins.op == OpCodes.Stloc) return ins.token;
			}
			else
			{
				if (v >= OpCodes.Ldloc_0.Value && v <= OpCodes.Ldloc_3.Value) return v - OpCodes.Ldloc_0.Value;
				if (ins.op == OpCodes.Ldloc_S || ins.op == OpCodes.Ldloc) return ins.token;
			}
			return -1;
		}

		static List<Instruction> Decode(byte[] il)
		{
			List<Instruction> list = new List<Instruction>();
			int i = 0;
			while (i < il.Length)
			{
				OpCode op = il[i] == 0xFE ? twoByte[il[i + 1]] : oneByte[il[i]];
				i += op.Size;
				Instruction ins = new Instruction();
				ins.op = op;
				switch (op.OperandType)
				{
					case OperandType.InlineNone: break;
					case OperandType.ShortInlineBrTarget:
					case OperandType.ShortInlineI:
						ins.token = (sbyte)il[i];
						i += 1;
						break;
					case OperandType.ShortInlineVar:
						ins.token = il[i];
						i += 1;
						break;
					case OperandType.InlineVar:
						ins.token = BitConverter.ToUInt16(il, i);
						i += 2;
						break;
					case OperandType.InlineI8:
					case OperandType.InlineR: i += 8; break;
					case OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
					default:
						ins.token = BitConverter.ToInt32(il, i);
						i += 4;
						break;
				}
				list.Add(ins);
			}
			return list;
		}

		static void ReadMethod(Type owner, MethodBase method)
		{
			MethodBody body = method.GetMethodBody();
			if (body == null) return;
			List<Instruction> code = Collapse(method, Decode(body.GetILAsByteArray()));
			Module module = method.Module;
			Type[] typeArgs = method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericArguments() : null;
			Type[] methodArgs = method.IsGenericMethod ? method.GetGenericArguments() : null;
			ReadMoveCasts(owner, code, module, typeArgs, methodArgs);
			ReadLevelFields(code, module, typeArgs, methodArgs);
			ReadHeroLines(owner, code, module, typeArgs, methodArgs);
			string cur = null;
			string text = null;
			// The item class of the array just loaded (hands in hands[i]), kept over the index.
			Type element = null;
			// The objects whose positions the method has read, in order.
			List<string> positions = new List<string>();
			// What a local variable or field holds, as long as this method body goes (locals of coroutines are fields).
			Dictionary<string, string> held = new Dictionary<string, string>();
			for (int n = 0; n < code.Count; n++)
			{
				OpCode op = code[n].op;
				string lastText = text;
				text = null;
				Type array = element;
				element = null;
				if (array != null && (Local(code[n], false) >= 0 || op.Name.StartsWith("ldc.i4"))) element = array;
				if (array != null && (op == OpCodes.Ldelem_Ref || op == OpCodes.Ldelem))
				{
					// An element of an array of the level's items (hands[i]): an object of that class, not known which.
					cur = "class:" + array.Name;
					continue;
				}
				int local = Local(code[n], true);
				if (local >= 0 || op == OpCodes.Stfld)
				{
					string slot = local >= 0 ? "L" + local : "F" + code[n].token;
					FieldInfo stored = local < 0 ? Resolve(module, code[n].token, typeArgs, methodArgs) as FieldInfo : null;
					if (stored != null) storedFields.Add(stored.DeclaringType.Name + "." + stored.Name);
					if (stored != null && cur != null && cur.IndexOf('=') < 0 && stored.DeclaringType == owner && !classFields.ContainsKey(stored)) classFields[stored] = cur;
					if (cur != null && cur.IndexOf('=') < 0) held[slot] = cur;
					else held.Remove(slot);
					cur = null;
					continue;
				}
				if (op == OpCodes.Stsfld)
				{
					FieldInfo stored = Resolve(module, code[n].token, typeArgs, methodArgs) as FieldInfo;
					if (stored != null && stored.DeclaringType == owner && cur != null && cur.IndexOf('=') < 0 && !classFields.ContainsKey(stored)) classFields[stored] = cur;
					cur = null;
					continue;
				}
				local = Local(code[n], false);
				if (local >= 0)
				{
					held.TryGetValue("L" + local, out cur);
					continue;
				}
				if (Argument(owner, method, code, n, typeArgs, methodArgs, ref cur)) continue;
				if (op == OpCodes.Ldstr)
				{
					text = code[n].text ?? module.ResolveString(code[n].token);
					strings.Add(text);
					if (text.StartsWith("Subroom_")) roomNames.Add(new KeyValuePair<Type, string>(owner, text));
					continue;
				}
				if (op == OpCodes.Ldarg_0 && !method.IsStatic)
				{
					cur = "this";
					continue;
				}
				if (op == OpCodes.Ldfld || op == OpCodes.Ldsfld)
				{
					FieldInfo f = Resolve(module, code[n].token, typeArgs, methodArgs) as FieldInfo;
					string folder;
					if (f == null) cur = null;
					else if (f.Name == "<>4__this" && cur == "this") { }
					else if (op == OpCodes.Ldfld && held.ContainsKey("F" + code[n].token)) cur = held["F" + code[n].token];
					else if (f.DeclaringType == typeof(Globals) && f.Name == "bulbBoy") cur = "hero";
					else if (f.DeclaringType == typeof(Globals) && f.Name == "mothdog")
					{
						cur = "mothdog";
						Add(owner, cur, null);
					}
					else if (f.DeclaringType == typeof(GameSceneManager) && f.Name == "mainScene") cur = "main";
					else if (f.DeclaringType == typeof(AItem) && f.Name == "scene" && cur == "this") cur = "room";
					else if (f.DeclaringType == typeof(AItem) && f.Name == "lightManager" && cur != null)
					{
						// AItem.Awake fills lightManager from the item's Light child.
						cur = cur + "/Light";
						Add(owner, cur, typeof(LightManager));
					}
					else if (f.DeclaringType == typeof(SubGameScene) && f.Name.StartsWith("camera") && cur != null && typeof(Component).IsAssignableFrom(f.FieldType))
						Add(owner, cur, f.FieldType); // SubGameScene.Awake fills its camera fields from its own components.
					else if (cur != null && folders.TryGetValue(f.Name, out folder) && n + 2 < code.Count && code[n + 1].op == OpCodes.Ldstr)
					{
						MethodBase get = Resolve(module, code[n + 2].token, typeArgs, methodArgs) as MethodBase;
						// A joined name's probe (helpers.ContainsKey(name + i)) names it too: the loop reads on while it is there.
						if (get == null || (get.Name != "get_Item" && (get.Name != "ContainsKey" || code[n + 1].text == null))) cur = null;
						else
						{
							string key = code[n + 1].text ?? module.ResolveString(code[n + 1].token);
							strings.Add(key);
							cur = cur + "/" + folder + ":" + key;
							Add(owner, cur, null);
							n += 2;
						}
					}
					else if ((op == OpCodes.Ldsfld || cur == "this") && f.DeclaringType == owner && classFields.ContainsKey(f)) cur = classFields[f];
					// Another class's static register of its own object (mono_2_04_PoopessBone2.registeredBone = gameObject).
					else if (op == OpCodes.Ldsfld && classFields.ContainsKey(f) && classFields[f].StartsWith("this"))
						cur = "class:" + f.DeclaringType.Name + classFields[f].Substring(4);
					else if (f.FieldType.IsArray && typeof(AItem).IsAssignableFrom(f.FieldType.GetElementType()))
					{
						cur = null;
						element = f.FieldType.GetElementType();
					}
					else if (op == OpCodes.Ldsfld && Register(f) != null && n + 2 < code.Count && code[n + 1].op == OpCodes.Ldstr
						&& Resolve(module, code[n + 2].token, typeArgs, methodArgs) is MethodBase
						&& ((MethodBase)Resolve(module, code[n + 2].token, typeArgs, methodArgs)).Name == "get_Item")
					{
						// A class's static register of its objects by name (mono_2_04A_PipeThrilling.pipeDictionary["image_2_04_A_rura7"]):
						// the object of that name carries the class.
						string key = module.ResolveString(code[n + 1].token);
						strings.Add(key);
						cur = "find:" + key;
						Add(owner, cur, Register(f));
						n += 2;
					}
					else cur = null;
					continue;
				}
				if (op == OpCodes.Call || op == OpCodes.Callvirt)
				{
					MethodBase m = Resolve(module, code[n].token, typeArgs, methodArgs) as MethodBase;
					if (m == null) cur = null;
					else if (m.Name == "get_transform" || m.Name == "get_gameObject") { }
					else if (m.Name == "get_parent" && cur != null) cur = cur + "/..";
					else if ((m.Name == "get_position" || m.Name == "getPosition") && cur != null && cur.IndexOf('=') < 0)
					{
						positions.Add(cur);
						cur = null;
					}
					else if (m.Name == "Distance" && (m.DeclaringType == typeof(Vector3) || m.DeclaringType == typeof(Vector2)) && positions.Count > 1)
					{
						string a = positions[positions.Count - 2], b = positions[positions.Count - 1];
						Lookup l = new Lookup();
						l.owner = owner;
						if (m.DeclaringType == typeof(Vector3) && n + 1 < code.Count && code[n + 1].op == OpCodes.Ldc_R4)
						{
							// Its own object to something, against a constant distance.
							l.path = a == "this" ? b : b == "this" ? a : null;
							if (l.path != null && l.path != "this") reaches.Add(new KeyValuePair<Lookup, float>(l, BitConverter.Int32BitsToSingle(code[n + 1].token)));
						}
						else
						{
							// One of its helpers to another item (the Rope's BasketCenterHelper to ball.getPosition()).
							l.path = a.StartsWith("this/Helpers:") ? a : b.StartsWith("this/Helpers:") ? b : null;
							string other = l.path == a ? b : a;
							if (l.path != null && (other.Contains("/Items:") || other.Contains("/NPCs:"))) meets.Add(new KeyValuePair<Lookup, string>(l, other));
						}
						cur = null;
					}
					else if (m.Name == "get_name" && (cur == "this" || cur == "hero")) cur = cur + "=";
					else if (m.Name == "op_Equality" && lastText != null && cur != null && cur.EndsWith("="))
					{
						// gameObject.name == "ButtonTop": the class's objects bear that name (one each).
						Add(owner, cur + lastText, null);
						cur = null;
					}
					else if ((m.Name == "FindChild" || m.Name == "Find") && m.DeclaringType == typeof(Transform) && lastText != null && cur != null)
					{
						cur = cur + "/" + lastText;
						Add(owner, cur, null);
					}
					else if (m.Name == "Find" && m.DeclaringType == typeof(GameObject) && lastText != null)
					{
						cur = "find:" + lastText;
						Add(owner, cur, null);
					}
					else if (m.Name == "GetSceneWithName" && lastText != null) cur = "scene:" + lastText;
					else if (m.Name == "GetComponent" && m.IsGenericMethod && m.GetParameters().Length == 0)
					{
						Type wanted = ((MethodInfo)m).GetGenericArguments()[0];
						if (cur == null && (typeof(AItem).IsAssignableFrom(wanted) || typeof(SubGameScene).IsAssignableFrom(wanted))) cur = "class:" + wanted.Name;
						else if (cur != null) Add(owner, cur, wanted);
					}
					else cur = null;
					continue;
				}
				cur = null;
			}
		}

		/// (MoveFlyComponent)Globals.mothdog.moveSystem: the body's move type is Fly, unless the method sets a move type
		/// itself (item_4_04B_Ground switches between walking and spider crawling).
		static void ReadMoveCasts(Type owner, List<Instruction> code, Module module, Type[] typeArgs, Type[] methodArgs)
		{
			List<Lookup> casts = new List<Lookup>();
			for (int n = 2; n < code.Count; n++)
			{
				FieldInfo f = code[n].op == OpCodes.Stfld ? Resolve(module, code[n].token, typeArgs, methodArgs) as FieldInfo : null;
				if (f != null && f.Name == "moveTypeEnum") return;
				Type cast = code[n].op == OpCodes.Castclass ? Resolve(module, code[n].token, typeArgs, methodArgs) as Type : null;
				MethodBase get = cast != null && typeof(AMoveComponent).IsAssignableFrom(cast) ? Resolve(module, code[n - 1].token, typeArgs, methodArgs) as MethodBase : null;
				FieldInfo from = get != null && get.Name == "get_moveSystem" ? Resolve(module, code[n - 2].token, typeArgs, methodArgs) as FieldInfo : null;
				if (from == null) continue;
				Lookup l = new Lookup();
				l.owner = owner;
				if (from.DeclaringType == typeof(Globals)) l.path = from.Name == "bulbBoy" ? "hero" : from.Name == "mothdog" ? "mothdog" : null;
				else if (classFields.ContainsKey(from)) l.path = classFields[from];
				l.component = cast;
				if (l.path != null) casts.Add(l);
			}
			moveCasts.AddRange(casts);
		}

		/// A string field loaded just before a call whose name says it takes a level (StartExitToLevel, DeleteSaveGamesFromLevel).
		static void ReadLevelFields(List<Instruction> code, Module module, Type[] typeArgs, Type[] methodArgs)
		{
			for (int n = 1; n < code.Count; n++)
			{
				MethodBase m = code[n].op == OpCodes.Call || code[n].op == OpCodes.Callvirt ? Resolve(module, code[n].token, typeArgs, methodArgs) as MethodBase : null;
				FieldInfo f = m != null && m.Name.Contains("Level") && code[n - 1].op == OpCodes.Ldfld ? Resolve(module, code[n - 1].token, typeArgs, methodArgs) as FieldInfo : null;
				if (f != null && f.FieldType == typeof(string)) levelFields.Add(f);
			}
		}

		/// Globals.bulbBoy.transform.position.x < helpers["ShowHelper"].transform.position.x (either way round).
		static void ReadHeroLines(Type owner, List<Instruction> code, Module module, Type[] typeArgs, Type[] methodArgs)
		{
			for (int n = 2; n < code.Count; n++)
			{
				bool less = code[n].op == OpCodes.Clt || code[n].op == OpCodes.Clt_Un;
				if ((!less && code[n].op != OpCodes.Cgt && code[n].op != OpCodes.Cgt_Un) || !IsX(code[n - 1], module)) continue;
				int a = n - 2;
				while (a > 0 && !IsX(code[a], module)) a--;
				string left = Operand(code, a, module, typeArgs, methodArgs), right = Operand(code, n - 1, module, typeArgs, methodArgs);
				Lookup l = new Lookup();
				l.owner = owner;
				if (left == "hero" && right != null && right != "hero") l.path = (less ? "<" : ">") + right;
				else if (right == "hero" && left != null && left != "hero") l.path = (less ? ">" : "<") + left;
				if (l.path != null) heroLines.Add(l);
			}
		}

		static bool IsX(Instruction ins, Module module)
		{
			FieldInfo f = ins.op == OpCodes.Ldfld ? Resolve(module, ins.token, null, null) as FieldInfo : null;
			return f != null && f.Name == "x" && f.DeclaringType == typeof(Vector3);
		}

		/// What the operand ending at that instruction reads: "hero" (Globals.bulbBoy), a helper's key (helpers["K"]) or null.
		static string Operand(List<Instruction> code, int end, Module module, Type[] typeArgs, Type[] methodArgs)
		{
			for (int i = end - 1; i >= 0; i--)
			{
				string name = code[i].op.Name;
				if (name == "nop" || name.StartsWith("st") || name.StartsWith("br") || name == "pop" || IsX(code[i], module)) return null;
				FieldInfo f = name == "ldsfld" || name == "ldfld" ? Resolve(module, code[i].token, typeArgs, methodArgs) as FieldInfo : null;
				if (f != null && f.DeclaringType == typeof(Globals) && f.Name == "bulbBoy") return "hero";
				if (f != null && f.DeclaringType == typeof(AItem) && f.Name == "helpers" && code[i + 1].op == OpCodes.Ldstr) return module.ResolveString(code[i + 1].token);
			}
			return null;
		}

		/// The component class a static Dictionary<string, T> field registers by name, or null.
		static Type Register(FieldInfo f)
		{
			Type t = f.FieldType;
			if (!t.IsGenericType || t.GetGenericTypeDefinition() != typeof(Dictionary<,>) || t.GetGenericArguments()[0] != typeof(string)) return null;
			return typeof(Component).IsAssignableFrom(t.GetGenericArguments()[1]) ? t.GetGenericArguments()[1] : null;
		}

		static MemberInfo Resolve(Module module, int token, Type[] typeArgs, Type[] methodArgs)
		{
			try
			{
				return module.ResolveMember(token, typeArgs, methodArgs);
			}
			catch (Exception)
			{
				return null;
			}
		}

		static void Add(Type owner, string path, Type component)
		{
			int open = path.IndexOf('{');
			if (open >= 0)
			{
				// A name the code joins at run time: one lookup for each name it stands for.
				int close = path.IndexOf('}', open);
				foreach (string one in path.Substring(open + 1, close - open - 1).Split('|'))
					Add(owner, path.Substring(0, open) + one + path.Substring(close + 1), component);
				return;
			}
			Lookup l = new Lookup();
			l.owner = owner;
			l.path = path;
			l.component = component;
			lookups.Add(l);
		}
	}
}
