// Stand-in for NGUI's UICamera: the event camera's shared touch state (no input is read here; nothing raycasts).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject pressed;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool dragStarted = false;
	}

	static List<UICamera> mList = new List<UICamera>();
	static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
	static GameObject mSel;

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
	public static RaycastHit lastHit;

	public LayerMask eventReceiverMask = -1;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	// The camera of the first enabled UICamera.
	public static Camera mainCamera
	{
		get
		{
			for (int i = 0; i < mList.Count; ++i)
			{
				UICamera cam = mList[i];
				if (cam != null && cam.enabled) return cam.cachedCamera;
			}
			return null;
		}
	}

	// Selecting an object sends OnSelect(false) to the old one and OnSelect(true) to the new one.
	public static GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			if (mSel != null) mSel.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			mSel = value;
			if (mSel != null) mSel.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Number of touches currently pressing an object.
	public static int touchCount
	{
		get
		{
			int count = 0;
			foreach (MouseOrTouch t in mTouches.Values) if (t.pressed != null) ++count;
			return count;
		}
	}

	public static void RemoveTouch(int id)
	{
		mTouches.Remove(id);
	}

	// Local addition: forgets every touch.
	public static void RemoveTouch()
	{
		mTouches.Clear();
	}

	void Awake()
	{
		if (!mList.Contains(this)) mList.Add(this);
	}

	void OnDestroy()
	{
		mList.Remove(this);
	}
}
