// Plain stand-in for the Unity engine, written from the game's calls: renderers, Material, Sprite, Texture, Texture2D, GUITexture (hold values, draw nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			floats = new Dictionary<string, float>(source.floats);
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float value;
			floats.TryGetValue(propertyName, out value);
			return value;
		}
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material m_SharedMaterial;
		Material m_Material;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Material != null ? m_Material : m_SharedMaterial; }
			set
			{
				m_SharedMaterial = value;
				m_Material = null;
			}
		}

		/// This renderer's own copy of its material, made on first use.
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
					m_Material.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default-Material") + " (Instance)";
				}
				return m_Material;
			}
			set
			{
				m_SharedMaterial = value;
				m_Material = value;
			}
		}

		internal override void ResetForClone()
		{
			base.ResetForClone();
			// The copy starts from the material the original shows, and makes its own instance when asked.
			if (m_Material != null)
				m_SharedMaterial = m_Material;
			m_Material = null;
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	/// A placeholder sprite: the art is missing, so its bounds are empty.
	public class Sprite : Object
	{
		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, Vector3.zero); }
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class GUITexture : Behaviour
	{
	}
}
