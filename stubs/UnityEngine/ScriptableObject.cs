// Stand-in for UnityEngine's ScriptableObject: a data object that lives outside the scene.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			SceneData.Fill(so, null, SceneData.DataOnly);
			so.name = "";
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
