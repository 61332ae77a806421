// Plain stand-in for the Unity engine, written from the game's calls: Resources (prefabs from the host's table, text assets from shipped files, art as blank placeholders, sounds where a blank file is shipped).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];

		public TextAsset()
		{
		}

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes;
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_Bytes); }
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Action<GameObject>> prefabBuilders = new Dictionary<string, Action<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json" };

		/// The folder the project's Resources files are shipped in (beside the program by default).
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// The host registers how a prefab is built; it is built once, as an inert asset, on its first load.
		public static void RegisterPrefab(string path, Action<GameObject> build)
		{
			prefabBuilders[path] = build;
			prefabs.Remove(path);
		}

		static GameObject Prefab(string path)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(path, out prefab)) return prefab;
			Action<GameObject> build;
			if (!prefabBuilders.TryGetValue(path, out build)) return null;
			int slash = path.LastIndexOf('/');
			prefab = GameObject.BuildAsset(path.Substring(slash + 1), build);
			prefabs[path] = prefab;
			return prefab;
		}

		static TextAsset Text(string path)
		{
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
			}
			return null;
		}

		static Object Placeholder(Type type, string path)
		{
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			Object art = (Object)Activator.CreateInstance(type);
			int slash = path.LastIndexOf('/');
			art.name = path.Substring(slash + 1);
			return art;
		}

		public static Object Load(string path)
		{
			Object found = Prefab(path);
			if (found == null) found = Text(path);
			return found;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(GameObject)) return Prefab(path);
			if (systemTypeInstance == typeof(TextAsset)) return Text(path);
			// A sound is there only where a (blank) file carries its name, so the game's own fallback between
			// folders and its missing-file notice work.
			if (systemTypeInstance == typeof(AudioClip) && !Shipped(path)) return null;
			return Placeholder(systemTypeInstance, path);
		}

		/// A file of that path, with any extension, is shipped.
		static bool Shipped(string path)
		{
			string file = Path.Combine(root, path);
			string folder = Path.GetDirectoryName(file);
			if (!Directory.Exists(folder)) return false;
			foreach (string f in Directory.GetFiles(folder))
			{
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file)) return true;
			}
			return false;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// Every asset in that folder: one blank placeholder for each file shipped there (the art's names).
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string folder = Path.Combine(root, path);
			if (Directory.Exists(folder))
			{
				List<string> files = new List<string>(Directory.GetFiles(folder));
				files.Sort(StringComparer.Ordinal);
				foreach (string file in files)
				{
					T art = Placeholder(typeof(T), Path.GetFileNameWithoutExtension(file)) as T;
					if (art != null) list.Add(art);
				}
			}
			return list.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Done = true;
			return op;
		}
	}
}
