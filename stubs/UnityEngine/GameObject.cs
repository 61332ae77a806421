// Plain stand-in for the Unity engine, written from the game's calls: GameObject (components, tags, activation, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		static readonly List<GameObject> live = new List<GameObject>();
		static int buildingAssets;

		internal readonly List<Component> components = new List<Component>();
		readonly Transform m_Transform;
		bool m_Active = true;
		string m_Tag = "Untagged";
		internal bool dontDestroyOnLoad;
		/// Prefab assets (built for Resources) are kept out of the world: no messages, never found.
		internal readonly bool isAsset;

		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, (Transform)null, null)
		{
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, Transform copyFrom, Transform parent)
		{
			this.name = name;
			isAsset = buildingAssets > 0 || (parent != null && parent.gameObject.isAsset);
			m_Transform = new Transform();
			m_Transform.Attach(this);
			components.Add(m_Transform);
			if (copyFrom != null) m_Transform.CopyLocalFrom(copyFrom);
			if (parent != null) m_Transform.SetParentRaw(parent);
			if (!isAsset) live.Add(this);
		}

		/// Every live GameObject, active or not, in creation order.
		public static List<GameObject> AllLiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in live) if (!go.destroyed) list.Add(go);
			return list;
		}

		/// Builds an inert asset (a prefab): GameObjects created inside build are kept out of the world.
		internal static GameObject BuildAsset(string name, Action<GameObject> build)
		{
			buildingAssets++;
			try
			{
				GameObject go = new GameObject(name);
				build(go);
				return go;
			}
			finally
			{
				buildingAssets--;
			}
		}

		internal static void Forget(GameObject go)
		{
			live.Remove(go);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		public bool activeSelf
		{
			get { return m_Active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!m_Active || isAsset) return false;
				Transform p = m_Transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		internal void SetActiveSilently(bool value)
		{
			m_Active = value;
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			List<MonoBehaviour> before = PlayerLoop.BehavioursIn(this, true);
			m_Active = value;
			PlayerLoop.ActivationChanged(before, this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.Attach(this);
			components.Add(c);
			c.OnAddedToGameObject();
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !isAsset) PlayerLoop.Register(mb);
			return c;
		}

		internal void AttachClone(Component c)
		{
			c.Attach(this);
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !isAsset) PlayerLoop.Register(mb);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T) list.Add((T)(object)c);
			foreach (Transform child in go.transform.ChildList())
				CollectInChildren(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			// Parents are walked and inactive GameObjects are not skipped. Unity's
			// GetComponentInParent without includeInactive returns components only from active
			// GameObjects.
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (PlayerLoop.InvokeMessage(mb, methodName, value, true)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			SendMessage(methodName, value, options);
			foreach (Transform child in m_Transform.ChildList())
				child.gameObject.BroadcastMessage(methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				string first = path.Split('/')[0];
				string rest = path.Substring(first.Length).TrimStart('/');
				foreach (GameObject go in live)
				{
					if (go.destroyed || go.transform.parent != null || go.name != first || !go.activeInHierarchy) continue;
					if (rest.Length == 0) return go;
					Transform t = go.transform.Find(rest);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in live)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// Any tag string is accepted here: a tag that is not defined just finds nothing and
			// gives null, unlike Unity, which throws a UnityException.
			foreach (GameObject go in live)
				if (!go.destroyed && go.m_Tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			// A tag that is not defined gives an empty array in this stub, whereas Unity throws.
			foreach (GameObject go in live)
				if (!go.destroyed && go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
