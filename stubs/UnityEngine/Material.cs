// Stand-in for UnityEngine's Material (the Unity engine can't be had here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps its shader and its named properties (colours, floats, textures). A new material has
	/// "_Color" (white) and "_MainTex" (none), as the sprite shaders do.
	/// </summary>
	public class Material : Object
	{
		private Dictionary<string, object> _properties = new Dictionary<string, object>();

		public Shader shader { get; set; }

		internal Material() : this((Shader)null) { }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = string.Empty;
			_properties["_Color"] = Color.white;
			_properties["_MainTex"] = null;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			_properties = new Dictionary<string, object>(source._properties);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public bool HasProperty(string propertyName) { return _properties.ContainsKey(propertyName); }

		public void SetColor(string propertyName, Color color) { _properties[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { _properties[propertyName] = value; }
		public void SetTexture(string propertyName, Texture texture) { _properties[propertyName] = texture; }

		public Color GetColor(string propertyName)
		{
			object value;
			return _properties.TryGetValue(propertyName, out value) && value is Color ? (Color)value : new Color(0f, 0f, 0f, 0f);
		}

		public Texture GetTexture(string propertyName)
		{
			object value;
			return _properties.TryGetValue(propertyName, out value) ? value as Texture : null;
		}
	}
}
