// Stand-in for UnityEngine's Camera: view settings held on a component and the plain screen/viewport/world maths (nothing is rendered).
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
		}

		public float aspect => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f;

		Vector3 Position => transform != null ? transform.position : Vector3.zero;
		Quaternion Rotation => transform != null ? transform.rotation : Quaternion.identity;
		float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

		// Camera space: x right, y up, z along the view; the screen spans pixelRect.
		Vector3 ViewportToWorldPoint(float vx, float vy, float z)
		{
			float h = HalfHeight(z);
			return Position + Rotation * new Vector3((vx * 2f - 1f) * h * aspect, (vy * 2f - 1f) * h, z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(Rotation) * (w - Position);
			float h = HalfHeight(local.z);
			float vx = h == 0f ? 0.5f : (local.x / (h * aspect) + 1f) * 0.5f, vy = h == 0f ? 0.5f : (local.y / h + 1f) * 0.5f;
			Rect r = pixelRect;
			return new Vector3(vx * r.width + r.x, vy * r.height + r.y, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(origin, orthographic ? Rotation * Vector3.forward : origin - Position);
		}
	}
}
