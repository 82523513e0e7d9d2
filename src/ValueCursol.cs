/*
 * Draggable slider knob for a volume option. Start reads the saved BGM or SE volume and places the
 * knob between the min and max markers. While the knob is pressed, each frame maps the first touch
 * through the UI camera onto a helper object and clamps its local x to that range. Every position
 * becomes a 0 to 1 value for OptionGageManager. A press starts a drag only when the shared
 * CursolActiveManager is not already active.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ValueCursol : MonoBehaviour
{
	[SerializeField]
	private GameObject m_cursol;
	[SerializeField]
	private OptionGageManager m_manager;
	[SerializeField]
	private GameObject m_emurateObject;
	[SerializeField]
	private CursolField m_field = new CursolField();
	[SerializeField]
	private CursolActiveManager m_cursolManager;

	private bool m_isTap;
	public bool isTap { get { return m_isTap; } }

	private Vector3 m_distance;
	private Camera m_cam;

	void Start()
	{
		// The marker range must be read before the knob can be placed.
		m_field.Set();
		var value = 1.0f;
		switch (m_manager.Type)
		{
		case OptionGageManager.OptionType.BGM:
			value = GlobalObject.instance.playerInfo.bgmVolume;
			break;
		case OptionGageManager.OptionType.SE:
			value = GlobalObject.instance.playerInfo.seVolume;
			break;
		}
		var horizon = 0.0f;
		// Example: with a range of (-100, 100) and a saved volume of 0.25, the knob starts at -50.
		horizon = m_field.HorizonField.x + (m_field.HorizonField.y - m_field.HorizonField.x) * value;
		HorizonUpdate(horizon);
		m_cam = UICamera.mainCamera;
	}


	void Update()
	{
		if (!m_isTap)
			return;
		UserActionUpdate();
	}

	private void UserActionUpdate()
	{
		// Only the first touch is read; the helper is placed in world space so its local x can be
		// compared with the marker range.
		m_emurateObject.transform.position = m_cam.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y));
		var horizon = m_emurateObject.transform.localPosition.x;
		HorizonUpdate(horizon);
	}

	private void HorizonUpdate(float x)
	{
		var field = m_field.HorizonField;
		// Clamping keeps the knob between the markers and the derived value between 0 and 1.
		x = Mathf.Clamp(x, field.x, field.y);
		var nPos = m_cursol.transform.localPosition;
		nPos.x = x;
		m_cursol.transform.localPosition = nPos;
		// Example: x = -50 in the range (-100, 100) gives (−50 + 100) / 200 = 0.25.
		m_manager.SetValue((x - field.x) / (field.y - field.x));
	}

	/// <summary>
	/// A press while the manager is active is ignored, so only one knob drags at a time; a release
	/// always clears the tap.
	/// </summary>
	private void OnPress(bool isPressed)
	{
		if (isPressed && !m_cursolManager.isActive)
		{
			m_cursolManager.OnActive();
			m_isTap = true;
		}
		else if (!isPressed)
		{
			m_isTap = false;
		}
	}

	[System.Serializable]
	public class CursolField
	{
		[SerializeField]
		private GameObject m_minPositionTarget;
		[SerializeField]
		private GameObject m_maxPositionTarget;
		
		private bool m_isError;
		
		private Vector2 m_horizonField = new Vector2 ();
		private Vector2 m_verticalField = new Vector2 ();
		private Rect m_moveField = new Rect ();
		
		
		/// <summary>
		/// If either marker is missing, the error flag is set and all three ranges become zero.
		/// Otherwise the horizontal and vertical ranges hold the min and max marker coordinates.
		/// </summary>
		public void Set()
		{
			m_isError = m_minPositionTarget == null || m_maxPositionTarget == null;
			m_horizonField = !m_isError ? new Vector2 (m_minPositionTarget.transform.localPosition.x, m_maxPositionTarget.transform.localPosition.x) : Vector2.zero;
			m_verticalField = !m_isError ? new Vector2 (m_minPositionTarget.transform.localPosition.y, m_maxPositionTarget.transform.localPosition.y) : Vector2.zero;
			m_moveField = !m_isError ? new Rect (m_minPositionTarget.transform.localPosition.x, m_minPositionTarget.transform.localPosition.y, m_maxPositionTarget.transform.localPosition.x, m_maxPositionTarget.transform.localPosition.y) : new Rect (0f, 0f, 0f, 0f);
		}

		public Vector2 HorizonField { get { return m_horizonField; } }
		public Vector2 VerticalField { get { return m_verticalField; } }
		public Rect MoveField { get { return m_moveField; } }
	}
}
