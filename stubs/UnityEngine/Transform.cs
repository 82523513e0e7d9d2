// Stand-in for UnityEngine's Transform: the object tree and local/world position, rotation, scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.TransformPoint(lp); }
			set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lr * Vector3.Scale(ls, p) + lp;
			return parentT == null ? v : parentT.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(lr) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT)) return;
			for (Transform t = p; t != null; t = t.parentT)
			{
				if (ReferenceEquals(t, this)) { Debug.LogError("SetParent would make " + name + " its own ancestor"); return; }
			}
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				lp = p == null ? wp : p.InverseTransformPoint(wp);
				lr = p == null ? wr : Quaternion.Inverse(p.rotation) * wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			if (was != go.activeInHierarchy) PlayerLoop.ActiveChanged(go, !was);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentT != null) t = t.parentT;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
				// Under a blank object of the scene the child asked for is there, blank too.
				if (next == null && t.go.sceneBlank && !t.go.destroyed)
				{
					// Unity's Find never creates objects and returns null when no child has the
					// name asked for.
					next = new GameObject(part, t.go.isAsset) { sceneBlank = true, layer = t.go.layer }.transform;
					next.SetParent(t, false);
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.parent = null; }

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentT) if (ReferenceEquals(t, p)) return true;
			return false;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
