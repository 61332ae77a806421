// Plain stand-in for the Unity engine, written from the game's calls: the base Object (names, destroyed-is-null, Destroy, Instantiate, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId = 1;
		/// <summary>
		/// IDs here count up from 1 in construction order. Unity's instance IDs follow no such
		/// order and can be negative.
		/// </summary>
		int instanceId = nextInstanceId++;
		string m_Name = string.Empty;
		internal bool destroyed;

		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && c.gameObject != null ? c.gameObject.name : m_Name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && c.gameObject != null) c.gameObject.name = value;
				else m_Name = value;
			}
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			// Gives the short type name, as "Cube (GameObject)". Unity gives the full type name,
			// as "Cube (UnityEngine.GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (ReferenceEquals(other, null) || o != null) return this == o;
			return false;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			PlayerLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			PlayerLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.AllLiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] typed = new T[all.Length];
			for (int i = 0; i < all.Length; i++) typed[i] = (T)all[i];
			return typed;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}
	}

	/// Copies a GameObject hierarchy (or a component's GameObject) as Instantiate does: every GameObject and component is
	/// cloned, and references to objects inside the copied hierarchy are pointed at their copies.
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceRoot = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceRoot == null && sourceComponent != null) sourceRoot = sourceComponent.gameObject;
			if (sourceRoot == null)
			{
				// Assets (materials, sprites, ...) are copied member-wise.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				// The copy keeps the original's name and instance ID. Unity appends "(Clone)" to
				// the name and gives the copy an ID of its own.
				copy.destroyed = false;
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			PlayerLoop.BeginDeferAwake();
			GameObject rootCopy;
			try
			{
				rootCopy = CopyTree(sourceRoot, null, map);
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					Component c = pair.Value as Component;
					if (c != null) Remap(c, map);
				}
				rootCopy.name = sourceRoot.name + "(Clone)";
				if (position.HasValue) rootCopy.transform.position = position.Value;
				if (rotation.HasValue) rootCopy.transform.rotation = rotation.Value;
			}
			finally
			{
				PlayerLoop.EndDeferAwake();
			}
			if (sourceComponent != null) return map[sourceComponent];
			return rootCopy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform, parent);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActiveSilently(source.activeSelf);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				// Every field is copied here, including private and unserialized ones. Unity
				// copies only serialized fields and leaves the rest at their initial values.
				Component cc = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
				cc.ResetForClone();
				map[c] = cc;
				copy.AttachClone(cc);
			}
			foreach (Transform child in source.transform.ChildList())
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					object value = f.GetValue(c);
					if (value == null) continue;
					Object o = value as Object;
					if (o != null)
					{
						Object mapped;
						if (map.TryGetValue(o, out mapped)) f.SetValue(c, mapped);
						continue;
					}
					Type ft = f.FieldType;
					// Serialized arrays and lists are copied, so a copy never shares them with its original.
					if (ft.IsArray)
					{
						Array src = (Array)value;
						Array dst = Array.CreateInstance(ft.GetElementType(), src.Length);
						for (int i = 0; i < src.Length; i++) dst.SetValue(Mapped(src.GetValue(i), map), i);
						f.SetValue(c, dst);
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						IList dst = (IList)Activator.CreateInstance(ft);
						foreach (object item in (IList)value) dst.Add(Mapped(item, map));
						f.SetValue(c, dst);
					}
				}
			}
		}

		static object Mapped(object item, Dictionary<Object, Object> map)
		{
			Object e = item as Object;
			Object mapped;
			if (e != null && map.TryGetValue(e, out mapped)) return mapped;
			return item;
		}
	}
}
