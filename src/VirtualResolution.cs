using UnityEngine;

/// <summary>
/// Maps the screen onto a fixed virtual screen of virtualWidth x (headerHeight + virtualHeight)
/// units, the same sizes GlobalObject holds (640 x 1136 under a 40 header). The virtual screen is
/// fitted into the viewport at the largest scale that shows all of it, centred. Virtual points have
/// their origin at the top-left corner, x to the right and y upward, so everything below the top
/// edge has a negative y; callers flip y (FlipY) to get a downward-growing position.
/// </summary>
public class VirtualResolution : MonoBehaviour, IVirtualResolution
{
	public float virtualWidth = 640f;
	public float virtualHeight = 1136f;
	public float headerHeight = 40f;

	/// <summary>
	/// Part of the screen this camera draws into, in 0..1 of the screen (like Camera.rect).
	/// Refresh applies it.
	/// </summary>
	public Rect viewport = new Rect(0f, 0f, 1f, 1f);

	private Camera m_Camera;
	private float m_Scale = 1f;			// スクリーンピクセル / 仮想単位
	private Vector2 m_TopLeft;			// 仮想画面の左上 (スクリーンピクセル)
	private Vector2 m_Center;			// ビューポートの中心 (スクリーンピクセル)
	private int m_ScreenWidth;
	private int m_ScreenHeight;

	private float totalHeight
	{
		get { return headerHeight + virtualHeight; }
	}

	void Awake()
	{
		m_Camera = GetComponent<Camera>();
		Refresh();
	}

	void Update()
	{
		// A rotated or resized screen is fitted again.
		if (m_ScreenWidth != Screen.width || m_ScreenHeight != Screen.height)
		{
			Refresh();
		}
	}

	/// <summary>
	/// Fits the virtual screen into the viewport again and applies the viewport to the camera. For
	/// example, a 1080 x 1920 screen gives a scale of min(1080 / 640, 1920 / 1176) = 1.633, so the
	/// virtual screen is 1045 pixels wide with about 17 pixels left free on each side.
	/// </summary>
	public void Refresh()
	{
		m_ScreenWidth = Screen.width;
		m_ScreenHeight = Screen.height;

		float x = viewport.x * m_ScreenWidth;
		float y = viewport.y * m_ScreenHeight;
		float width = viewport.width * m_ScreenWidth;
		float height = viewport.height * m_ScreenHeight;

		m_Scale = Mathf.Min(width / virtualWidth, height / totalHeight);
		if (m_Scale <= 0f)
		{
			// No screen yet: one pixel per unit until a real size is known.
			m_Scale = 1f;
		}

		m_Center = new Vector2(x + width * 0.5f, y + height * 0.5f);
		m_TopLeft = new Vector2(m_Center.x - virtualWidth * m_Scale * 0.5f, m_Center.y + totalHeight * m_Scale * 0.5f);

		if (m_Camera != null)
		{
			m_Camera.rect = viewport;
			if (m_Camera.orthographic)
			{
				// One world unit of the camera is one virtual unit.
				m_Camera.orthographicSize = height / m_Scale * 0.5f;
			}
		}
	}

	/// <summary>
	/// Screen position (pixels, origin bottom-left, as Input.mousePosition) to a virtual position.
	/// </summary>
	public Vector3 GetMousePosition(Vector3 mousePosition)
	{
		return new Vector3(
			(mousePosition.x - m_TopLeft.x) / m_Scale,
			(mousePosition.y - m_TopLeft.y) / m_Scale,
			mousePosition.z);
	}

	/// <summary>
	/// World position to a virtual position. The virtual screen is centred on this object and one
	/// unit under it is one virtual unit, so its centre maps to (virtualWidth / 2, -totalHeight / 2).
	/// </summary>
	public Vector3 TransformToVirtual(Vector3 gp)
	{
		Vector3 local = transform.InverseTransformPoint(gp);
		return new Vector3(local.x + virtualWidth * 0.5f, local.y - totalHeight * 0.5f, local.z);
	}
}
