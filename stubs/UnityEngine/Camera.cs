// Stand-in for UnityEngine's Camera: view settings held on a component and the plain screen/viewport/world maths (nothing is rendered).
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject != null && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public static Camera current => null;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;
		public float aspect => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f;

		Vector3 Position => transform != null ? transform.position : Vector3.zero;
		Quaternion Rotation => transform != null ? transform.rotation : Quaternion.identity;
		float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

		public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(v.x * r.width + r.x, v.y * r.height + r.y, v.z); }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
			return Position + Rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(Rotation) * (w - Position);
			float h = HalfHeight(local.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3((local.x / (h * aspect) + 1f) * 0.5f, (local.y / h + 1f) * 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
		public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));

		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 dir = orthographic ? Rotation * Vector3.forward : origin - Position;
			return new Ray(origin, dir);
		}

		public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));

		public void Render() { }
	}
}
