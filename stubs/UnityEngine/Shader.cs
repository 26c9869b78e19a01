// Stand-in for UnityEngine's Shader (the Unity engine can't be had here).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shader known by name only; nothing is drawn.</summary>
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

		private Shader(string shaderName) { name = shaderName; }

		public static Shader Find(string name)
		{
			Shader shader;
			if (!_shaders.TryGetValue(name, out shader))
			{
				shader = new Shader(name);
				_shaders[name] = shader;
			}
			return shader;
		}
	}
}
