using System;
using UnityEngine;

/// <summary>
/// Centres the home banner carousel on one banner, a child of this object. SetCenteredObject
/// scrolls the draggable panel until that banner sits in the middle of the panel's clip area; after
/// the user lets go of a drag, the banner nearest the middle is centred. OnChange is called with
/// the banner as soon as it is chosen, OnFinished once the scroll has arrived.
/// </summary>
public class HomeBannerCentering : MonoBehaviour
{
	[SerializeField] private UIDraggablePanel m_DraggablePanel = null;

	/// <summary>中心に寄せる速さ (大きいほど速い)</summary>
	private const float SPRING_STRENGTH = 8.0f;

	/// <summary>これより近ければ到着とする</summary>
	private const float ARRIVE_DISTANCE = 0.5f;

	public Action<GameObject> OnChange;
	public Action OnFinished;

	public GameObject CenteredObject { get; private set; }

	private bool m_IsMoving;
	private bool m_IsDragging;

	private void Awake ()
	{
		if (m_DraggablePanel == null)
			m_DraggablePanel = GetComponentInParent<UIDraggablePanel>();
	}

	/// <summary>
	/// Centres on target: at once when immediate is true (then OnFinished is not called), otherwise
	/// by scrolling over the next frames.
	/// </summary>
	public void SetCenteredObject (Transform target, bool immediate = false)
	{
		if (target == null)
			return;

		CenteredObject = target.gameObject;
		if (OnChange != null)
			OnChange(CenteredObject);

		if (immediate)
		{
			MovePanel(GetOffset(target));
			m_IsMoving = false;
			return;
		}
		m_IsMoving = true;
	}

	private void Update ()
	{
		// The user's drag (or its momentum) takes over; when it has died down, the nearest banner
		// is centred.
		if (m_DraggablePanel != null && m_DraggablePanel.currentMomentum != Vector3.zero)
		{
			m_IsDragging = true;
			m_IsMoving = false;
			return;
		}
		if (m_IsDragging)
		{
			m_IsDragging = false;
			SetCenteredObject(FindNearestChild());
			return;
		}

		if (!m_IsMoving || CenteredObject == null)
			return;

		Vector3 offset = GetOffset(CenteredObject.transform);
		if (offset.magnitude <= ARRIVE_DISTANCE)
		{
			MovePanel(offset);
			m_IsMoving = false;
			if (OnFinished != null)
				OnFinished();
			return;
		}
		// Each frame covers a share of the remaining way (about 13% at 60 fps), so the scroll slows
		// as it arrives.
		MovePanel(offset * Mathf.Clamp01(SPRING_STRENGTH * Time.deltaTime));
	}

	/// <summary>
	/// How far target is from the middle of the clip area, in the panel's local units.
	/// </summary>
	private Vector3 GetOffset (Transform target)
	{
		UIPanel panel = (m_DraggablePanel != null) ? m_DraggablePanel.GetComponent<UIPanel>() : null;
		if (panel == null)
			return Vector3.zero;

		Vector3 local = panel.transform.InverseTransformPoint(target.position);
		Vector4 clip = panel.clipRange;
		return new Vector3(local.x - clip.x, local.y - clip.y, 0.0f);
	}

	/// <summary>
	/// Scrolls the panel's contents back by offset, so a point that is offset from the middle of
	/// the clip area comes to the middle.
	/// </summary>
	private void MovePanel (Vector3 offset)
	{
		if (m_DraggablePanel != null)
			m_DraggablePanel.MoveRelative(-offset);
	}

	private Transform FindNearestChild ()
	{
		Transform nearest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy)
				continue;

			float distance = GetOffset(child).sqrMagnitude;
			if (distance < min)
			{
				min = distance;
				nearest = child;
			}
		}
		return nearest;
	}
}
