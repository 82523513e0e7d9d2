/*
 * Redraws a vertical scroll bar every frame from public fields that other code sets. start and end
 * are fractions of the track, and top and height place the track. BarActive widens and darkens the
 * bar. A change in the global transit mode resets BarActive.
 */
using UnityEngine;

public class ScrollBar : MonoBehaviour
{
	private const float barExtSize = 10f;

	public UISprite frameSprite;

	public UISprite barSprite;

	public float end = 1f;

	public float start;

	public float height = 1f;

	public float padding = 3f;

	public float top;

	private Vector3 orgBarPosition;

	private Vector3 orgBarScale;

	private Vector3 orgFramePosition;

	private Vector3 orgFrameScale;

	private Color orgBarColor;

	private Color onColor = Color.gray;

	private Color offColor = Color.white;

	private TransitMode _previousTransitMode;

	private GlobalObject _go;

	public bool BarActive { get; set; }

	private TransitMode previousTransitMode
	{
		get
		{
			return _previousTransitMode;
		}
		set
		{
			_previousTransitMode = value;
		}
	}

	private GlobalObject go
	{
		get
		{
			if (_go == null)
			{
				_go = GlobalObject.instance;
			}
			return _go;
		}
	}

	private void Start()
	{
		orgBarPosition = barSprite.transform.localPosition;
		orgBarScale = barSprite.transform.localScale;
		orgFramePosition = frameSprite.transform.localPosition;
		orgFrameScale = frameSprite.transform.localScale;
		orgBarColor = barSprite.color;
	}

	private void Update()
	{
		if (go.transitMode != previousTransitMode)
		{
			previousTransitMode = go.transitMode;
			BarActive = false;
		}
		// start is clamped to 0..1 and measured down from top; with top 0, height 100, start 0.2
		// and end 0.5, the bar sits at y -20 with length 30.
		barSprite.transform.localPosition = new Vector3(orgBarPosition.x - ((!BarActive) ? 0f : 5f), top - height * Mathf.Clamp(start, 0f, 1f), orgBarPosition.z);
		// The length never drops below 1% of height, so the bar never collapses to nothing.
		barSprite.transform.localScale = new Vector3(orgBarScale.x + ((!BarActive) ? 0f : 10f), height * Mathf.Clamp(end - start, 0.01f, 1f), orgBarScale.z);
		frameSprite.transform.localPosition = new Vector3(orgFramePosition.x - ((!BarActive) ? 0f : 5f), top + padding, orgFramePosition.z);
		frameSprite.transform.localScale = new Vector3(orgFrameScale.x + ((!BarActive) ? 0f : 10f), height + padding * 2f, orgFrameScale.z);
		Color color = orgBarColor * ((!BarActive) ? offColor : onColor);
		// Only the tint changes; the bar keeps its current alpha.
		barSprite.color = new Color(color.r, color.g, color.b, barSprite.color.a);
	}
}
