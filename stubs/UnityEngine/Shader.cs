// Stand-in for UnityEngine's Shader: a named shader asset; Find hands out one shared instance per name.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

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

		public static int PropertyToID(string name)
		{
			lock (propertyIds)
			{
				int id;
				if (!propertyIds.TryGetValue(name, out id)) propertyIds[name] = id = propertyIds.Count + 1;
				return id;
			}
		}

		public bool isSupported => true;
		public int renderQueue { get; set; } = 2000;
	}
}
