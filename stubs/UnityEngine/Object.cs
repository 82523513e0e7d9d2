// Stand-in for UnityEngine's Object: name, the rule that a destroyed object equals null, Destroy, Instantiate and the object queries.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			copy.name = name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj) { PlayerLoop.QueueDestroy(obj); }
		public static void DestroyObject(Object obj) { PlayerLoop.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { PlayerLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			// Only a root object is kept (with what hangs under it); on a child object Unity ignores the call.
			if (go != null && go.transform.parentT == null) go.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return SceneData.Instantiate(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)SceneData.Instantiate(original); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in PlayerLoop.FindAll(type)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		// As the engine does, the array is of the type asked for, so a caller may cast it to that type's array.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>(PlayerLoop.FindAll(type));
			var array = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(array);
			return array;
		}
	}
}
