// The start: the names the game's code joins at run time, read from its IL, so the level builder can place them too:
// a literal and a counted index ("Gap" + i for i from 1 to 9, "ShockHelper" + Random.Range(1, 9)), a method's string
// parameter given literals by its callers (FlyTo("MothPath1")), strings the code keeps in a collection and looks up
// from it (the Well's rope meshes). Also what a class passes to a method of its own (the method's parameter stands for
// it), the iTween paths asked for by name, and how many of a component the code takes by index from an object's list.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace GameHost
{
	public static partial class CodeLookups
	{
		/// The iTween paths each class asks iTweenPath.GetPath for.
		public static readonly List<KeyValuePair<Type, string>> paths = new List<KeyValuePair<Type, string>>();
		/// Lookups of an object whose list of a component the code indexes (colliders[1]): how many it takes.
		public static readonly List<KeyValuePair<Lookup, int>> counts = new List<KeyValuePair<Lookup, int>>();

		/// What an expression can be, as far as the code says: strings, ints, an array's lengths, a collection's strings.
		class Value
		{
			public List<string> texts;
			public List<int> ints;
			public List<int> lengths;
			public List<string> items;
			/// The instruction where the expression begins.
			public int start;
			/// The local (method token + ":L2") or field ("F" + token) it was read from as it is, and the one it adds a
			/// constant to.
			public string from;
			public string increment;
			public bool constant;
			public bool built;

			public Value Copy(int at)
			{
				Value v = (Value)MemberwiseClone();
				v.start = at;
				v.constant = false;
				v.increment = null;
				return v;
			}
		}

		/// Fields ("F" + token) and parameters ("P" + method token + ":" + argument) with what the code stores in them.
		static readonly Dictionary<string, Value> stored = new Dictionary<string, Value>();
		/// A counter's (local's or field's) highest value by its loop test.
		static readonly Dictionary<string, int> bounds = new Dictionary<string, int>();
		static readonly HashSet<string> counters = new HashSet<string>();
		/// By field: the highest constant index the code takes from the array it holds.
		static readonly Dictionary<string, int> highestIndex = new Dictionary<string, int>();
		/// By method token: the first instruction of a joined name, the last, and the names it stands for.
		static readonly Dictionary<int, Dictionary<int, KeyValuePair<int, string>>> joined = new Dictionary<int, Dictionary<int, KeyValuePair<int, string>>>();
		/// By method token and argument: the objects the class's own callers pass there.
		static readonly Dictionary<string, List<string>> arguments = new Dictionary<string, List<string>>();
		static readonly HashSet<string> joinedNames = new HashSet<string>();
		static bool grew;

		/// Reads the whole code until what the fields and parameters hold stops growing (a value passes one call a time).
		static void ReadValues()
		{
			grew = true;
			for (int pass = 0; pass < 8 && grew; pass++)
			{
				grew = false;
				paths.Clear();
				EachMethod(Interpret);
			}
		}

		/// The code with each joined name read as one literal standing for its names ("{Gap1|Gap2|…}").
		static List<Instruction> Collapse(MethodBase method, List<Instruction> code)
		{
			Dictionary<int, KeyValuePair<int, string>> spans;
			if (!joined.TryGetValue(method.MetadataToken, out spans)) return code;
			List<Instruction> list = new List<Instruction>();
			for (int n = 0; n < code.Count; n++)
			{
				KeyValuePair<int, string> span;
				if (!spans.TryGetValue(n, out span))
				{
					list.Add(code[n]);
					continue;
				}
				Instruction ins = new Instruction();
				ins.op = OpCodes.Ldstr;
				ins.text = span.Value;
				joinedNames.UnionWith(span.Value.Trim('{', '}').Split('|'));
				list.Add(ins);
				n = span.Key;
			}
			return list;
		}

		static int Count(string behaviour)
		{
			if (behaviour == "Pop0" || behaviour == "Push0") return 0;
			return behaviour.Split('_').Length;
		}

		/// The local an ldloc/ldloca/stloc names, the argument an ldarg/ldarga names, or -1.
		static int Slot(Instruction ins, string kind)
		{
			string name = ins.op.Name;
			if (!name.StartsWith(kind)) return -1;
			if (name.Length == kind.Length + 2 && char.IsDigit(name[kind.Length + 1])) return name[kind.Length + 1] - '0';
			return name == kind || name == kind + ".s" || name == kind + "a" || name == kind + "a.s" ? ins.token : -1;
		}

		static void Interpret(Type owner, MethodBase method)
		{
			MethodBody body = method.GetMethodBody();
			if (body == null) return;
			List<Instruction> code = Decode(body.GetILAsByteArray());
			Module module = method.Module;
			Type[] typeArgs = method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericArguments() : null;
			Type[] methodArgs = method.IsGenericMethod ? method.GetGenericArguments() : null;
			Dictionary<int, KeyValuePair<int, string>> spans = new Dictionary<int, KeyValuePair<int, string>>();
			joined[method.MetadataToken] = spans;
			Dictionary<string, Value> locals = new Dictionary<string, Value>();
			List<Value> stack = new List<Value>();
			for (int n = 0; n < code.Count; n++)
			{
				OpCode op = code[n].op;
				string name = op.Name;
				MethodBase m = op.OperandType == OperandType.InlineMethod ? Resolve(module, code[n].token, typeArgs, methodArgs) as MethodBase : null;
				FieldInfo f = op.OperandType == OperandType.InlineField ? Resolve(module, code[n].token, typeArgs, methodArgs) as FieldInfo : null;
				int pops = Count(op.StackBehaviourPop.ToString()), pushes = Count(op.StackBehaviourPush.ToString());
				if (op.StackBehaviourPop == StackBehaviour.Varpop)
				{
					if (m == null || op == OpCodes.Calli || op == OpCodes.Ret)
					{
						stack.Clear();
						continue;
					}
					pops = m.GetParameters().Length + (!m.IsStatic && op != OpCodes.Newobj ? 1 : 0);
				}
				if (op.StackBehaviourPush == StackBehaviour.Varpush)
					pushes = m is MethodInfo && ((MethodInfo)m).ReturnType == typeof(void) ? 0 : 1;
				Value[] args = new Value[pops];
				Value v = new Value();
				v.start = n;
				for (int i = pops - 1; i >= 0; i--)
				{
					args[i] = stack.Count > 0 ? stack[stack.Count - 1] : new Value();
					if (stack.Count > 0) stack.RemoveAt(stack.Count - 1);
					else args[i].start = n;
					v.start = Math.Min(v.start, args[i].start);
				}
				string key = method.MetadataToken + ":";
				int local = Math.Max(Slot(code[n], "ldloc"), Slot(code[n], "stloc"));
				int arg = Slot(code[n], "ldarg");
				if (op == OpCodes.Ldstr) v.texts = new List<string> { module.ResolveString(code[n].token) };
				else if (name.StartsWith("ldc.i4"))
				{
					v.ints = new List<int> { name == "ldc.i4.m1" ? -1 : char.IsDigit(name[name.Length - 1]) ? name[name.Length - 1] - '0' : code[n].token };
					v.constant = true;
				}
				else if (local >= 0 && name.StartsWith("ld"))
				{
					Value held;
					if (locals.TryGetValue(key + "L" + local, out held)) v = held.Copy(n);
					// A local holding a field stands for it (count = this.count; this.count = count + 1).
					v.from = held != null && held.from != null && held.from.StartsWith("F") ? held.from : key + "L" + local;
				}
				else if (local >= 0)
				{
					string slot = key + "L" + local;
					// A counter's step or reset replaces what it held; other stores add to it (amt = time.Length; … amt = 2).
					if (args[0].increment == slot) counters.Add(slot);
					locals[slot] = counters.Contains(slot) || !locals.ContainsKey(slot) ? args[0] : Union(locals[slot], args[0]);
				}
				else if (arg >= 0 && (method.IsStatic || arg > 0))
				{
					Value held;
					if (stored.TryGetValue("P" + key + arg, out held)) v = held.Copy(n);
				}
				else if (f != null && name.StartsWith("ld"))
				{
					Value held;
					if (f.DeclaringType == typeof(string) && f.Name == "Empty") v.texts = new List<string> { string.Empty };
					else if (stored.TryGetValue("F" + f.MetadataToken, out held) && f.Module == module) v = held.Copy(v.start);
					v.from = "F" + f.MetadataToken;
				}
				else if (f != null && f.Module == module && args[pops - 1].increment == "F" + f.MetadataToken) counters.Add("F" + f.MetadataToken);
				else if (f != null && f.Module == module) Store("F" + f.MetadataToken, args[pops - 1]);
				else if (name.StartsWith("add") || name.StartsWith("sub"))
				{
					int sign = name.StartsWith("add") ? 1 : -1;
					if (args[1].ints != null && args[1].ints.Count == 1 && args[0].ints != null)
					{
						v.ints = new List<int>();
						foreach (int i in args[0].ints) v.ints.Add(i + sign * args[1].ints[0]);
						v.increment = args[0].from;
					}
				}
				else if (name.StartsWith("conv") || op == OpCodes.Box || op == OpCodes.Castclass || op == OpCodes.Unbox_Any) v = args[0].Copy(v.start);
				else if (op == OpCodes.Dup) v = args[0];
				else if (op == OpCodes.Newarr) v.lengths = args[0].ints;
				else if (op == OpCodes.Ldlen) v.ints = args[0].lengths;
				else if (name.StartsWith("ldelem") && args[0].from != null && args[0].from.StartsWith("F") && args[1].constant)
				{
					int highest;
					highestIndex.TryGetValue(args[0].from, out highest);
					highestIndex[args[0].from] = Math.Max(highest, args[1].ints[0]);
				}
				else if (Compare(name) != 0 && args[0].from != null && args[1].ints != null && args[1].ints.Count > 0)
				{
					// A loop's test: the counter goes up to the bound (below it for <).
					int bound = Max(args[1].ints) - (Compare(name) < 0 ? 1 : 0), was;
					if (!bounds.TryGetValue(args[0].from, out was) || was < bound)
					{
						bounds[args[0].from] = bound;
						grew = true;
					}
				}
				else if (m != null) Call(owner, module, m, op == OpCodes.Newobj, args, v, locals, spans, n);
				int top;
				if (v.from != null && v.ints != null && v.ints.Count > 0 && counters.Contains(v.from) && bounds.TryGetValue(v.from, out top))
					v.ints = Range(Min(v.ints), top + 1);
				for (int i = 0; i < pushes; i++) stack.Add(v);
				if (op.FlowControl == FlowControl.Branch || op.FlowControl == FlowControl.Return || op.FlowControl == FlowControl.Throw) stack.Clear();
			}
		}

		/// -1 for a test that the counter is below the bound (<), 1 for one that it is at most the bound (<=), else 0.
		static int Compare(string name)
		{
			if (name.StartsWith("clt") || name.StartsWith("blt") || name.StartsWith("bge")) return -1;
			if (name.StartsWith("cgt") || name.StartsWith("ble") || name.StartsWith("bgt")) return 1;
			return 0;
		}

		static void Call(Type owner, Module module, MethodBase m, bool newobj, Value[] args, Value v, Dictionary<string, Value> locals, Dictionary<int, KeyValuePair<int, string>> spans, int n)
		{
			Value last = args.Length > 0 ? args[args.Length - 1] : null;
			if (last != null && last.built && last.texts != null && last.texts.Count > 0 && last.start < n)
				spans[last.start] = new KeyValuePair<int, string>(n - 1, last.texts.Count == 1 ? last.texts[0] : "{" + string.Join("|", last.texts) + "}");
			if (m.DeclaringType == typeof(UnityEngine.Random) && m.Name == "Range" && args[0].ints != null && args[0].ints.Count == 1
				&& args[1].ints != null && args[1].ints.Count == 1)
				v.ints = Range(args[0].ints[0], Math.Max(args[1].ints[0], args[0].ints[0] + 1));
			else if (m.DeclaringType == typeof(int) && m.Name == "ToString" && args.Length == 1 && args[0].ints != null)
			{
				v.texts = Texts(args[0]);
				v.built = true;
			}
			else if (m.DeclaringType == typeof(string) && m.Name == "Concat" && args.Length > 1 && !m.GetParameters()[0].ParameterType.IsArray)
			{
				v.texts = new List<string> { string.Empty };
				foreach (Value part in args)
				{
					List<string> ends = Texts(part);
					if (ends == null || v.texts == null || v.texts.Count * ends.Count > 64)
					{
						v.texts = null;
						break;
					}
					List<string> next = new List<string>();
					foreach (string a in v.texts)
						foreach (string b in ends) next.Add(a + b);
					v.texts = next;
				}
				v.built = true;
			}
			else if (m.Name == "get_Item" && args[0].items != null)
			{
				v.texts = args[0].items;
				v.built = true;
			}
			else if (m.Name == "Add" && m.DeclaringType.Namespace == "System.Collections.Generic" && args.Length > 1 && last.texts != null && args[0].from != null)
			{
				// A collection the code fills with names (ropes.Add(state, "studnia_lina_gora")).
				Value adding = new Value();
				adding.items = last.texts;
				if (args[0].from.StartsWith("F")) Store(args[0].from, adding);
				else locals[args[0].from] = locals.ContainsKey(args[0].from) ? Union(locals[args[0].from], adding) : adding;
			}
			else if (m.DeclaringType == typeof(iTweenPath) && m.Name == "GetPath" && args[0].texts != null)
			{
				foreach (string path in args[0].texts)
				{
					KeyValuePair<Type, string> named = new KeyValuePair<Type, string>(owner, path);
					if (!paths.Contains(named)) paths.Add(named);
				}
			}
			else if (m.Module == module)
				for (int i = 0; i < args.Length; i++) Store("P" + m.MetadataToken + ":" + (i + (newobj ? 1 : 0)), args[i]);
		}

		static List<string> Texts(Value v)
		{
			if (v.texts != null) return v.texts;
			if (v.ints == null) return null;
			List<string> list = new List<string>();
			foreach (int i in v.ints) list.Add(i.ToString());
			return list;
		}

		static void Store(string slot, Value v)
		{
			Value was;
			if (v.texts == null && v.ints == null && v.lengths == null && v.items == null) return;
			Value now = stored.TryGetValue(slot, out was) ? Union(was, v) : v.Copy(0);
			now.from = null;
			now.increment = null;
			if (was == null || Size(now) > Size(was)) grew = true;
			stored[slot] = now;
		}

		static int Size(Value v)
		{
			return (v.texts == null ? 0 : v.texts.Count) + (v.ints == null ? 0 : v.ints.Count) + (v.lengths == null ? 0 : v.lengths.Count) + (v.items == null ? 0 : v.items.Count);
		}

		static Value Union(Value a, Value b)
		{
			Value v = a.Copy(a.start);
			v.texts = Union(a.texts, b.texts);
			v.ints = Union(a.ints, b.ints);
			v.lengths = Union(a.lengths, b.lengths);
			v.items = Union(a.items, b.items);
			v.built = a.built || b.built;
			v.from = b.from;
			return v;
		}

		static List<T> Union<T>(List<T> a, List<T> b)
		{
			if (a == null || b == null) return a ?? b;
			List<T> list = new List<T>(a);
			foreach (T t in b)
				if (!list.Contains(t) && list.Count < 64) list.Add(t);
			return list;
		}

		static List<int> Range(int from, int to)
		{
			List<int> list = new List<int>();
			for (int i = from; i < to && list.Count < 64; i++) list.Add(i);
			return list;
		}

		static int Min(List<int> list)
		{
			int min = list[0];
			foreach (int i in list) min = Math.Min(min, i);
			return min;
		}

		static int Max(List<int> list)
		{
			int max = list[0];
			foreach (int i in list) max = Math.Max(max, i);
			return max;
		}

		/// A joined name whose object the code takes an item from (Larva_4_03B_Chase1 as an item_3_01_Larva), outside a
		/// sub-room's Items/NPCs, is left out: the builder makes no item there, and an object without it would hand the
		/// code a null, where without the object its loop finds none.
		static void LeaveOutItemless()
		{
			List<string> itemless = new List<string>();
			foreach (Lookup l in lookups)
				if (l.component != null && typeof(AItem).IsAssignableFrom(l.component) && joinedNames.Contains(l.path.Substring(l.path.LastIndexOf('/') + 1)))
					itemless.Add(l.path);
			lookups.RemoveAll(delegate(Lookup l) { return itemless.Exists(delegate(string p) { return l.path == p || l.path.StartsWith(p + "/"); }); });
		}

		/// An object the class's code passes as the last argument to a method or constructor of its own class (new
		/// LightObject(items["Window"]...GetComponent<…>())) is what that parameter holds there; a list of a component
		/// (GetComponents) kept in a field the code indexes is noted with how many it takes.
		static bool Argument(Type owner, MethodBase method, List<Instruction> code, int n, Type[] typeArgs, Type[] methodArgs, ref string cur)
		{
			Instruction ins = code[n];
			int arg = Slot(ins, "ldarg");
			List<string> objects;
			if (arg >= 0)
			{
				if ((!method.IsStatic && arg == 0) || !arguments.TryGetValue(method.MetadataToken + ":" + arg, out objects)) return false;
				cur = objects.Count == 1 ? objects[0] : "{" + string.Join("|", objects.ToArray()) + "}";
				return true;
			}
			if (ins.op != OpCodes.Call && ins.op != OpCodes.Callvirt && ins.op != OpCodes.Newobj) return false;
			MethodBase m = Resolve(method.Module, ins.token, typeArgs, methodArgs) as MethodBase;
			if (m == null || cur == null || cur.IndexOf('=') >= 0) return false;
			if (m.Name == "GetComponents" && m.IsGenericMethod && m.GetParameters().Length == 0 && n + 1 < code.Count && code[n + 1].op == OpCodes.Stfld)
			{
				FieldInfo list = Resolve(method.Module, code[n + 1].token, typeArgs, methodArgs) as FieldInfo;
				int highest;
				Type component = ((MethodInfo)m).GetGenericArguments()[0];
				if (list != null && highestIndex.TryGetValue("F" + list.MetadataToken, out highest))
				{
					Add(owner, cur, component);
					Lookup l = lookups[lookups.Count - 1];
					if (!counts.Exists(delegate(KeyValuePair<Lookup, int> c) { return c.Key.owner == owner && c.Key.path == l.path && c.Key.component == component; }))
						counts.Add(new KeyValuePair<Lookup, int>(l, highest + 1));
				}
				cur = null;
				return true;
			}
			Type top = m.DeclaringType;
			while (top != null && top.DeclaringType != null) top = top.DeclaringType;
			ParameterInfo[] parameters = m.GetParameters();
			if (top != owner || parameters.Length == 0) return false;
			Type type = parameters[parameters.Length - 1].ParameterType;
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) return false;
			string slot = m.MetadataToken + ":" + (parameters.Length - (m.IsStatic ? 1 : 0));
			if (!arguments.TryGetValue(slot, out objects)) arguments[slot] = objects = new List<string>();
			if (!objects.Contains(cur)) objects.Add(cur);
			return false;
		}
	}
}
