/*
 * Wraps a clipped panel whose visibility follows a Tween. Each UpdateEnable call brings the panel
 * in line with the tween's state. It either toggles the whole object or, with onlyHide, disables
 * the panel and its widgets while the object stays active. Awake records the starting clip range
 * and position, which the clip and scroll-view helpers offset from.
 */
using UnityEngine;

public class ScrollPanel : MonoBehaviour
{
	public UIPanel panel;

	public Tween tween;

	public Transform scrollRoot;

	public Transform objectRoot;

	public bool atOnceSort;

	public bool onlyHide;

	private Vector4 clipRange;

	private Vector3 panelPosition;

	public BetterList<UIWidget> widgetsList = new BetterList<UIWidget>();

	private bool IsEnable
	{
		get
		{
			if (onlyHide)
			{
				return panel.enabled;
			}
			return base.gameObject.activeSelf;
		}
	}

	private bool IsOn { get; set; }

	private bool IsInit { get; set; }

	private void Awake()
	{
		objectRoot.gameObject.SetActive(true);
		clipRange = panel.clipRange;
		panelPosition = panel.transform.localPosition;
	}

	private void SetEnable(Tween tween)
	{
		bool isAlive = tween.isAlive;
		bool isActive = tween.IsActive;
		// When the tween starts a new in or out phase, widgets are made non-static, and a one-shot
		// handler is queued for the end of that phase.
		if (isActive && IsOn != tween.isOn)
		{
			IsOn = tween.isOn;
			if (tween.isOn)
			{
				panel.widgetsAreStatic = false;
				if (atOnceSort)
				{
					panel.isSort = true;
				}
				tween.callWhenTweenIn += OnTweenIn;
			}
			else
			{
				panel.widgetsAreStatic = false;
				tween.callWhenTweenOut += OnTweenOut;
			}
		}
		// Nothing changes while visibility already matches the tween's alive state.
		if (IsEnable == isAlive)
		{
			return;
		}
		if (onlyHide)
		{
			// The widget list is captured once, after a Refresh, and reused for every later hide
			// or show.
			if (!IsInit)
			{
				IsInit = true;
				panel.Refresh();
				foreach (UIWidget widget in panel.widgets)
				{
					widgetsList.Add(widget);
				}
			}
			panel.enabled = isAlive;
			panel.alpha = ((!isAlive) ? 0f : 1f);
			foreach (UIWidget widgets in widgetsList)
			{
				widgets.enabled = isAlive;
			}
		}
		else
		{
			base.gameObject.SetActive(isAlive);
		}
	}

	private void OnTweenIn()
	{
		if (atOnceSort)
		{
			panel.isSort = false;
		}
		// Unsubscribes itself, so it runs once per tween-in.
		tween.callWhenTweenIn -= OnTweenIn;
	}

	private void OnTweenOut()
	{
		panel.widgetsAreStatic = true;
		tween.callWhenTweenOut -= OnTweenOut;
	}

	public void UpdateEnable()
	{
		SetEnable(tween);
	}

	public void SetOffset(Vector2 offset)
	{
		panel.clipRange = new Vector4(clipRange.x + offset.x, clipRange.y + offset.y, clipRange.z, clipRange.w);
	}

	public void SetClipRange(ScrollView scrollView)
	{
		// Centres the clip so its top edge lands on the view's top.
		panel.clipRange = new Vector4(clipRange.x, scrollView.viewTop - scrollView.viewHeight / 2f - panelPosition.y - panel.transform.localPosition.y, clipRange.z, scrollView.viewHeight);
	}

	public void ResetClipRange()
	{
		panel.clipRange = clipRange;
		panel.transform.localPosition = panelPosition;
	}

	public ScrollView CreateScrollView()
	{
		// Top edge of the view: with clip y -50, clip height 200 and scroll root y 10, this is -50
		// + 100 + 10 = 60.
		float num = clipRange.y + clipRange.w / 2f + scrollRoot.localPosition.y;
		float height = clipRange.w;
		return new ScrollView(panel.transform, num, height);
	}

	public ScrollView CreateScrollView(int deltaViewTop, int deltaViewHeight)
	{
		float num = clipRange.y + clipRange.w / 2f + scrollRoot.localPosition.y;
		float height = clipRange.w;
		return new ScrollView(panel.transform, num + (float)deltaViewTop, height + (float)deltaViewHeight);
	}

	public ScrollView CreateScrollView(int scrollHeight)
	{
		float num = clipRange.y + clipRange.w / 2f + scrollRoot.localPosition.y;
		float height = clipRange.w;
		// Passes how far scrollHeight exceeds the visible height; 500 with a height of 200 gives
		// 300.
		return new ScrollView(panel.transform, num, height, (float)scrollHeight - height);
	}
}
