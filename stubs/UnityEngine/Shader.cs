// Stand-in for UnityEngine's Shader: a named shader asset; Find hands out one shared instance per name.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public Shader() { }

		public static Shader Find(string name)
		{
			if (name == null) return null;
			lock (shaders)
			{
				Shader s;
				if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
				return s;
			}
		}
	}
}
