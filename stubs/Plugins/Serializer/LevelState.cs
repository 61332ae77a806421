// Replacement of the UnitySerializer save plug-in, written from the game's calls: writing the live level's state to JSON and restoring it in place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using MonsterLove.StateMachine;
using UnityEngine;

/// <summary>
/// What a save holds: for every live GameObject (by hierarchy path, "[n]" after the name for the n-th same-named
/// sibling) its active flag, local position/rotation/scale, each component's enabled flag, each component's
/// [SerializeThis] members and each state machine's state; and the [SerializeThis] static members of the components'
/// classes.
/// Values: primitives, strings, enums, Vector2/3, Quaternion, Color, lists, arrays and dictionaries of those,
/// GameObjects and components (by path), assets (by name, matched on load against what the member held),
/// and plain classes/structs (public fields unless the class is [DoNotSerializePublic], plus [SerializeThis] members).
/// </summary>
internal static class LevelState
{
	const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	const BindingFlags AllStatic = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	const int MaxDepth = 16;

	static readonly Dictionary<Type, List<MemberInfo>> markedInstance = new Dictionary<Type, List<MemberInfo>>();
	static readonly Dictionary<Type, List<MemberInfo>> markedStatic = new Dictionary<Type, List<MemberInfo>>();
	static readonly Dictionary<Type, List<MemberInfo>> plainMembers = new Dictionary<Type, List<MemberInfo>>();

	// ------------------------------------------------------------------ writing

	internal static string Write()
	{
		// Every live GameObject is saved here, keyed by its hierarchy path; UnitySerializer
		// instead saves only GameObjects that carry a UniqueIdentifier (or StoreInformation)
		// component, and it keys each of them by that component's id.
		List<GameObject> all = GameObject.AllLiveObjects();
		Paths paths = new Paths(all);
		JsonArray objects = new JsonArray();
		JsonObject statics = new JsonObject();
		HashSet<Type> staticsDone = new HashSet<Type>();

		foreach (GameObject go in all)
		{
			JsonObject o = new JsonObject();
			o["path"] = paths.PathOf(go);
			o["active"] = go.activeSelf;
			o["position"] = WriteValue(go.transform.localPosition, paths, 0);
			o["rotation"] = WriteValue(go.transform.localRotation, paths, 0);
			o["scale"] = WriteValue(go.transform.localScale, paths, 0);
			JsonArray components = new JsonArray();
			Dictionary<Type, int> counts = new Dictionary<Type, int>();
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c is Transform)
				{
					continue;
				}
				Type type = c.GetType();
				int index;
				counts.TryGetValue(type, out index);
				counts[type] = index + 1;

				JsonObject co = new JsonObject();
				co["type"] = type.FullName;
				co["index"] = index;
				PropertyInfo enabled = EnabledProperty(type);
				if (enabled != null)
				{
					co["enabled"] = (bool)enabled.GetValue(c, null);
				}
				co["members"] = WriteMembers(c, Marked(type, markedInstance, AllInstance), paths, go.name + "." + type.Name);
				MonsterStateMachineBehaviour machine = c as MonsterStateMachineBehaviour;
				if (machine != null && machine.engine != null && machine.engine.stateType != null)
				{
					co["state"] = machine.engine.currentState.ToString();
				}
				components.Add(co);

				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				{
					if (staticsDone.Add(t) && Marked(t, markedStatic, AllStatic).Count > 0)
					{
						statics[t.FullName] = WriteMembers(null, Marked(t, markedStatic, AllStatic), paths, t.Name);
					}
				}
			}
			o["components"] = components;
			objects.Add(o);
		}

		JsonObject root = new JsonObject();
		root["objects"] = objects;
		root["statics"] = statics;
		return root.ToJsonString();
	}

	static JsonObject WriteMembers(object target, List<MemberInfo> members, Paths paths, string where)
	{
		JsonObject result = new JsonObject();
		foreach (MemberInfo m in members)
		{
			try
			{
				result[Key(m)] = WriteValue(GetMember(m, target), paths, 0);
			}
			catch (Exception e)
			{
				Debug.Log("LevelSerializer: " + where + "." + m.Name + " not saved: " + (e.InnerException ?? e).Message);
			}
		}
		return result;
	}

	static JsonNode WriteValue(object value, Paths paths, int depth)
	{
		if (depth > MaxDepth)
		{
			throw new NotSupportedException("nested too deep");
		}
		if (value == null)
		{
			return null;
		}
		Type type = value.GetType();
		if (value is bool)
		{
			return JsonValue.Create((bool)value);
		}
		if (value is string)
		{
			return JsonValue.Create((string)value);
		}
		if (type.IsEnum)
		{
			return JsonValue.Create(value.ToString());
		}
		if (type.IsPrimitive)
		{
			return Number(Convert.ToDouble(value, CultureInfo.InvariantCulture));
		}
		if (value is Vector2)
		{
			Vector2 v = (Vector2)value;
			return Numbers(v.x, v.y);
		}
		if (value is Vector3)
		{
			Vector3 v = (Vector3)value;
			return Numbers(v.x, v.y, v.z);
		}
		if (value is Quaternion)
		{
			Quaternion q = (Quaternion)value;
			return Numbers(q.x, q.y, q.z, q.w);
		}
		if (value is Color)
		{
			Color c = (Color)value;
			return Numbers(c.r, c.g, c.b, c.a);
		}
		UnityEngine.Object unityObject = value as UnityEngine.Object;
		if (!ReferenceEquals(unityObject, null))
		{
			return WriteReference(unityObject, paths);
		}
		if (value is Delegate)
		{
			throw new NotSupportedException("a delegate cannot be saved");
		}
		IDictionary dictionary = value as IDictionary;
		if (dictionary != null)
		{
			JsonArray pairs = new JsonArray();
			foreach (DictionaryEntry pair in dictionary)
			{
				JsonArray p = new JsonArray();
				p.Add(WriteValue(pair.Key, paths, depth + 1));
				p.Add(WriteValue(pair.Value, paths, depth + 1));
				pairs.Add(p);
			}
			return pairs;
		}
		IList list = value as IList;
		if (list != null)
		{
			JsonArray items = new JsonArray();
			foreach (object item in list)
			{
				items.Add(WriteValue(item, paths, depth + 1));
			}
			return items;
		}
		if (value is IEnumerable || type.IsPointer)
		{
			throw new NotSupportedException("a " + type.Name + " cannot be saved");
		}
		JsonObject fields = new JsonObject();
		foreach (MemberInfo m in PlainMembers(type))
		{
			fields[Key(m)] = WriteValue(GetMember(m, value), paths, depth + 1);
		}
		return fields;
	}

	static JsonNode WriteReference(UnityEngine.Object value, Paths paths)
	{
		if (value == null)
		{
			return null;
		}
		JsonObject reference = new JsonObject();
		Component component = value as Component;
		GameObject go = component != null ? component.gameObject : value as GameObject;
		string path = go == null ? null : paths.PathOf(go);
		if (path == null)
		{
			reference["asset"] = value.name;
			return reference;
		}
		reference["gameObject"] = path;
		if (component != null)
		{
			reference["component"] = component.GetType().FullName;
			reference["index"] = IndexOf(component);
		}
		return reference;
	}

	static JsonArray Numbers(params float[] values)
	{
		JsonArray array = new JsonArray();
		foreach (float f in values)
		{
			array.Add(Number(f));
		}
		return array;
	}

	/// A number; NaN and the infinities (which JSON has no number for) as their names.
	static JsonNode Number(double d)
	{
		if (double.IsNaN(d) || double.IsInfinity(d))
		{
			return JsonValue.Create(d.ToString(CultureInfo.InvariantCulture));
		}
		return JsonValue.Create(d);
	}

	static double ReadNumber(JsonNode node)
	{
		JsonValue value = node.AsValue();
		string text;
		if (value.TryGetValue<string>(out text))
		{
			return double.Parse(text, CultureInfo.InvariantCulture);
		}
		return value.GetValue<double>();
	}

	// ------------------------------------------------------------------ reading

	/// <summary>
	/// Restores the save into the live objects; returns the state machines put back in a saved state, not yet entered.
	/// </summary>
	internal static List<StateEngine> Read(string data)
	{
		JsonObject root = JsonNode.Parse(data).AsObject();
		Paths paths = new Paths(GameObject.AllLiveObjects());
		JsonArray objects = root["objects"].AsArray();

		// Activation first, so behaviours woken by it get the saved values afterwards.
		foreach (JsonNode o in objects)
		{
			GameObject go = paths.Find((string)o["path"]);
			if (go != null && go.activeSelf != (bool)o["active"])
			{
				go.SetActive((bool)o["active"]);
			}
		}

		Dictionary<string, Type> types = new Dictionary<string, Type>();
		List<StateEngine> restored = new List<StateEngine>();
		foreach (JsonNode o in objects)
		{
			GameObject go = paths.Find((string)o["path"]);
			if (go == null)
			{
				continue;
			}
			go.transform.localPosition = (Vector3)ReadValue(o["position"], typeof(Vector3), null, paths, 0);
			go.transform.localRotation = (Quaternion)ReadValue(o["rotation"], typeof(Quaternion), null, paths, 0);
			go.transform.localScale = (Vector3)ReadValue(o["scale"], typeof(Vector3), null, paths, 0);

			foreach (JsonNode co in o["components"].AsArray())
			{
				Component c = FindComponent(go, (string)co["type"], (int)co["index"]);
				if (c == null)
				{
					continue;
				}
				Type type = c.GetType();
				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				{
					types[t.FullName] = t;
				}
				PropertyInfo enabled = EnabledProperty(type);
				if (enabled != null && co["enabled"] != null)
				{
					enabled.SetValue(c, (bool)co["enabled"], null);
				}
				ReadMembers(c, Marked(type, markedInstance, AllInstance), co["members"].AsObject(), paths, go.name + "." + type.Name);
				MonsterStateMachineBehaviour machine = c as MonsterStateMachineBehaviour;
				if (machine != null && machine.engine != null && machine.engine.stateType != null && co["state"] != null
					&& machine.engine.Restore((string)co["state"]))
				{
					restored.Add(machine.engine);
				}
			}
		}

		foreach (KeyValuePair<string, JsonNode> pair in root["statics"].AsObject())
		{
			Type type;
			if (types.TryGetValue(pair.Key, out type))
			{
				ReadMembers(null, Marked(type, markedStatic, AllStatic), pair.Value.AsObject(), paths, type.Name);
			}
		}
		return restored;
	}

	static void ReadMembers(object target, List<MemberInfo> members, JsonObject saved, Paths paths, string where)
	{
		foreach (MemberInfo m in members)
		{
			JsonNode node;
			if (!saved.TryGetPropertyValue(Key(m), out node))
			{
				continue;
			}
			try
			{
				object old = GetMember(m, target);
				SetMember(m, target, ReadValue(node, MemberType(m), old, paths, 0));
			}
			catch (Exception e)
			{
				Debug.Log("LevelSerializer: " + where + "." + m.Name + " not restored: " + (e.InnerException ?? e).Message);
			}
		}
	}

	/// <summary>
	/// The value of the declared type from its saved form. old is what the member holds now: assets are matched by
	/// name against it (or, for collections, against its elements).
	/// </summary>
	static object ReadValue(JsonNode node, Type type, object old, Paths paths, int depth)
	{
		if (node == null)
		{
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
		if (type == typeof(bool))
		{
			return node.GetValue<bool>();
		}
		if (type == typeof(string))
		{
			return node.GetValue<string>();
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, node.GetValue<string>());
		}
		if (type.IsPrimitive)
		{
			return Convert.ChangeType(ReadNumber(node), type, CultureInfo.InvariantCulture);
		}
		if (type == typeof(Vector2))
		{
			float[] f = Floats(node);
			return new Vector2(f[0], f[1]);
		}
		if (type == typeof(Vector3))
		{
			float[] f = Floats(node);
			return new Vector3(f[0], f[1], f[2]);
		}
		if (type == typeof(Quaternion))
		{
			float[] f = Floats(node);
			return new Quaternion(f[0], f[1], f[2], f[3]);
		}
		if (type == typeof(Color))
		{
			float[] f = Floats(node);
			return new Color(f[0], f[1], f[2], f[3]);
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			return ReadReference(node.AsObject(), type, old, paths);
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
		{
			Type[] args = type.GetGenericArguments();
			IDictionary result = (IDictionary)Activator.CreateInstance(type);
			IDictionary oldDictionary = old as IDictionary;
			foreach (JsonNode pair in node.AsArray())
			{
				object key = ReadValue(pair[0], args[0], null, paths, depth + 1);
				result[key] = ReadValue(pair[1], args[1], oldDictionary == null ? null : oldDictionary.Values, paths, depth + 1);
			}
			return result;
		}
		if (type.IsArray)
		{
			JsonArray items = node.AsArray();
			Array result = Array.CreateInstance(type.GetElementType(), items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				result.SetValue(ReadValue(items[i], type.GetElementType(), old, paths, depth + 1), i);
			}
			return result;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			Type element = type.GetGenericArguments()[0];
			IList result = (IList)Activator.CreateInstance(type);
			foreach (JsonNode item in node.AsArray())
			{
				result.Add(ReadValue(item, element, old, paths, depth + 1));
			}
			return result;
		}
		if (depth > MaxDepth)
		{
			throw new NotSupportedException("nested too deep");
		}
		object plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(type, true)
			: RuntimeHelpers.GetUninitializedObject(type);
		JsonObject fields = node.AsObject();
		foreach (MemberInfo m in PlainMembers(type))
		{
			JsonNode value;
			if (fields.TryGetPropertyValue(Key(m), out value))
			{
				SetMember(m, plain, ReadValue(value, MemberType(m), null, paths, depth + 1));
			}
		}
		return plain;
	}

	static object ReadReference(JsonObject reference, Type type, object old, Paths paths)
	{
		if (reference.ContainsKey("asset"))
		{
			string name = (string)reference["asset"];
			IEnumerable pool = old is UnityEngine.Object ? new object[] { old } : old as IEnumerable;
			if (pool != null)
			{
				foreach (object candidate in pool)
				{
					UnityEngine.Object asset = candidate as UnityEngine.Object;
					if (asset != null && asset.name == name && type.IsInstanceOfType(asset))
					{
						return asset;
					}
				}
			}
			Debug.Log("LevelSerializer: asset '" + name + "' not found on load");
			return null;
		}
		GameObject go = paths.Find((string)reference["gameObject"]);
		if (go == null || !reference.ContainsKey("component"))
		{
			return go;
		}
		return FindComponent(go, (string)reference["component"], (int)reference["index"]);
	}

	static float[] Floats(JsonNode node)
	{
		JsonArray array = node.AsArray();
		float[] result = new float[array.Count];
		for (int i = 0; i < array.Count; i++)
		{
			result[i] = (float)ReadNumber(array[i]);
		}
		return result;
	}

	// ------------------------------------------------------------------ members and components

	static PropertyInfo EnabledProperty(Type type)
	{
		PropertyInfo p = type.GetProperty("enabled", BindingFlags.Instance | BindingFlags.Public);
		return p != null && p.PropertyType == typeof(bool) && p.CanRead && p.CanWrite ? p : null;
	}

	static int IndexOf(Component component)
	{
		int index = 0;
		foreach (Component c in component.gameObject.GetComponents<Component>())
		{
			if (ReferenceEquals(c, component))
			{
				return index;
			}
			if (c.GetType() == component.GetType())
			{
				index++;
			}
		}
		return index;
	}

	static Component FindComponent(GameObject go, string typeName, int index)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c.GetType().FullName == typeName)
			{
				if (index == 0)
				{
					return c;
				}
				index--;
			}
		}
		return null;
	}

	/// <summary>
	/// The [SerializeThis] fields and properties (with getter and setter) declared on the type and its bases below
	/// Component, for the given binding (instance or static declared-only).
	/// </summary>
	static List<MemberInfo> Marked(Type type, Dictionary<Type, List<MemberInfo>> cache, BindingFlags flags)
	{
		List<MemberInfo> members;
		if (cache.TryGetValue(type, out members))
		{
			return members;
		}
		members = new List<MemberInfo>();
		bool staticOnly = (flags & BindingFlags.Static) != 0;
		for (Type t = type; t != null && t != typeof(Component); t = staticOnly ? null : t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(flags))
			{
				if (f.IsDefined(typeof(SerializeThisAttribute), true) && !f.IsInitOnly && !f.IsLiteral)
				{
					members.Add(f);
				}
			}
			foreach (PropertyInfo p in t.GetProperties(flags))
			{
				if (p.IsDefined(typeof(SerializeThisAttribute), true) && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
				{
					members.Add(p);
				}
			}
		}
		cache[type] = members;
		return members;
	}

	/// <summary>
	/// The members saved of a plain class or struct: public instance fields (none when the class is
	/// [DoNotSerializePublic], never those marked [DoNotSerialize]) and [SerializeThis] instance members.
	/// </summary>
	static List<MemberInfo> PlainMembers(Type type)
	{
		List<MemberInfo> members;
		if (plainMembers.TryGetValue(type, out members))
		{
			return members;
		}
		members = new List<MemberInfo>();
		bool publics = !type.IsDefined(typeof(DoNotSerializePublicAttribute), true);
		for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(AllInstance))
			{
				bool marked = f.IsDefined(typeof(SerializeThisAttribute), true);
				bool publicField = publics && f.IsPublic && !f.IsDefined(typeof(DoNotSerializeAttribute), true);
				if ((marked || publicField) && !f.IsInitOnly)
				{
					members.Add(f);
				}
			}
			foreach (PropertyInfo p in t.GetProperties(AllInstance))
			{
				if (p.IsDefined(typeof(SerializeThisAttribute), true) && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
				{
					members.Add(p);
				}
			}
		}
		plainMembers[type] = members;
		return members;
	}

	static string Key(MemberInfo m)
	{
		return m.DeclaringType.Name + "." + m.Name;
	}

	static Type MemberType(MemberInfo m)
	{
		FieldInfo f = m as FieldInfo;
		return f != null ? f.FieldType : ((PropertyInfo)m).PropertyType;
	}

	static object GetMember(MemberInfo m, object target)
	{
		FieldInfo f = m as FieldInfo;
		return f != null ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target, null);
	}

	static void SetMember(MemberInfo m, object target, object value)
	{
		FieldInfo f = m as FieldInfo;
		if (f != null)
		{
			f.SetValue(target, value);
		}
		else
		{
			((PropertyInfo)m).SetValue(target, value, null);
		}
	}

	/// <summary>
	/// Hierarchy paths of the live GameObjects: root name, then child names joined by '/'; the n-th (n &gt; 0)
	/// same-named sibling (roots in creation order, children in transform order) gets "[n]" after its name.
	/// </summary>
	sealed class Paths
	{
		readonly Dictionary<GameObject, string> pathOf = new Dictionary<GameObject, string>(ReferenceEqualityComparer.Instance);
		readonly Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();

		/// <summary>
		/// Paths are rebuilt from the live objects both on Write and on Read, so a saved entry
		/// matches on load only if the object keeps the same chain of names and the same rank among
		/// same-named siblings. For example, the second live root named "Enemy" is saved as
		/// "Enemy[1]", and on load that path maps to whatever object is then the second live root
		/// named "Enemy". A path with no match makes Find return null, and Read skips that entry.
		/// UnitySerializer matches objects by their stored unique id, not by names.
		/// </summary>
		internal Paths(List<GameObject> all)
		{
			Dictionary<string, int> seen = new Dictionary<string, int>();
			foreach (GameObject go in all)
			{
				if (go.transform.parent == null)
				{
					Add(go, Segment(go.name, seen));
				}
			}
		}

		void Add(GameObject go, string path)
		{
			pathOf[go] = path;
			byPath[path] = go;
			Dictionary<string, int> seen = new Dictionary<string, int>();
			Transform t = go.transform;
			for (int i = 0; i < t.childCount; i++)
			{
				GameObject child = t.GetChild(i).gameObject;
				Add(child, path + "/" + Segment(child.name, seen));
			}
		}

		static string Segment(string name, Dictionary<string, int> seen)
		{
			int n;
			seen.TryGetValue(name, out n);
			seen[name] = n + 1;
			return n == 0 ? name : name + "[" + n + "]";
		}

		internal string PathOf(GameObject go)
		{
			string path;
			return pathOf.TryGetValue(go, out path) ? path : null;
		}

		internal GameObject Find(string path)
		{
			GameObject go;
			return path != null && byPath.TryGetValue(path, out go) ? go : null;
		}
	}
}
