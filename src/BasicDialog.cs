/*
 * Lays out a dialog with a title, a framed scrollable info text and one to four buttons, all from
 * a background sprite's height and scale. Setters for button count, scroll bar, title, height,
 * margin and title padding each rerun UpdateLayout. The info text's scroll position is kept inside
 * the clip panel's height, and the scroll bar's start and end are set to match. Awake routes each
 * button's press to OnPressButton, which forwards enabled presses to target by SendMessage. In
 * test mode, buttons are enabled at random and the text scrolls on its own.
 */
using UnityEngine;

public class BasicDialog : MonoBehaviour {
	
	private const float buttonMargin = 20f;
	private const float infoMargin = 20f;
	
	public bool isTest;
	
	public Tween tween;
	public UILabel titleLabel;
	public UILabel infoLabel;
	public UISprite bgSprite;
	public UISprite frameSprite;
	public ScrollBar scrollBar;
	public NormalButton[] normalButtons;
	public UIPanel clipPanel;
	public Transform scrollRoot;
	public BoxCollider scrollCollider;
	public string functionName = "OnPressBasicDialogButton";
	public GameObject target;

#region inspector
	
	[HideInInspector]
	public int _buttonCount = 1;
	
	[HideInInspector]
	public bool _isScroll = false;
	
	[HideInInspector]
	public float _margin = 50;
	
	[HideInInspector]
	public float _titlePadding = 20;

#endregion
	
	private int frame;
	
	private void OnPress(bool isDown)
	{
	}
	
	private void OnDrag(Vector2 delta)
	{
		// Dragging adds the vertical delta to scrollPosition, whose setter clamps it to the
		// scrollable range.
		scrollPosition += delta.y;
	}
	
#region property
	
	public int buttonCount
	{
		get
		{
			return _buttonCount;
		}
		set
		{
			_buttonCount = value;
			UpdateLayout();
		}
	}
	
	public bool isScrollBar
	{
		get
		{
			return _isScroll;
		}
		set
		{
			_isScroll = value;
			UpdateLayout();
		}
	}
	
	public string titleText
	{
		get
		{
			return titleLabel.text;
		}
		set
		{
			titleLabel.text = value;
			UpdateLayout();
		}
	}
	
	public string infoText
	{
		get
		{
			return infoLabel.text;
		}
		set
		{
			infoLabel.text = value;
		}
	}
	
	public float height
	{
		get
		{
			return bgSprite.transform.localScale.y;
		}
		set
		{
			Vector3 scale = bgSprite.transform.localScale;
			scale.y = value;
			bgSprite.transform.localScale = scale;
			UpdateLayout();
		}
	}
		
	public Color bgColor
	{
		get
		{
			return bgSprite.color;
		}
		set
		{
			bgSprite.color = value;
		}
	}
	
	public float margin
	{
		get
		{
			return _margin;
		}
		set
		{
			_margin = value;
			UpdateLayout();
		}
	}
	
	public float titlePadding
	{
		get
		{
			return _titlePadding;
		}
		set
		{
			_titlePadding = value;
			UpdateLayout();
		}
	}
	
	/// <summary>
	/// Needs at least four entries in normalButtons, because both the height lookup and the
	/// visibility loop index them directly. Positions are passed through FlipY before being
	/// assigned.
	/// </summary>
	public void UpdateLayout ()
	{
		// 外枠取得
		Vector3 bgPos = bgSprite.transform.localPosition.FlipY();
		float top = bgPos.y;
		float height = this.height;
		
		// タイトル
		bool hasTitle = titleText != string.Empty;
		// titleHeight is zero when the title text is empty, so the frame grows to use the space.
		float titleHeight = hasTitle ? titleLabel.transform.localScale.y - titlePadding * 2 + margin : 0;
				
		// ボタン
		float fixedButtonHeight = normalButtons[0].bgSprite.transform.localScale.y; // 決め打ちのボタン高さ
		float buttonPos = top + height / 2 - margin - fixedButtonHeight / 2;
		float fixedButtonX = 120;
		
		// タイトルの配置
		titleLabel.transform.localPosition = titleLabel.transform.localPosition.SetY(top - height / 2 + margin - titlePadding).FlipY();
		
		// フレーム
		// -height
		float contentHeight = height
			- titleHeight						// -titleHeight
			- margin * 3						// -margin
			- (buttonCount >= 3 ? fixedButtonHeight * 2 + 20 : fixedButtonHeight) // -buttonsHeight
			;
		// 補正
		contentHeight = Mathf.Max(contentHeight, 22);
		
		frameSprite.transform.localScale = frameSprite.transform.localScale.SetY(contentHeight);
		
		float framePos = top - height / 2 + margin + titleHeight + contentHeight / 2;
		
		frameSprite.transform.localPosition = frameSprite.transform.localPosition.SetY(framePos).FlipY();
		
		// Centre-pivoted labels sit at the frame's centre, while top-pivoted labels start 20 below
		// the frame's top edge. Bottom pivots are not moved.
		if (infoLabel.pivot == UIWidget.Pivot.Center || infoLabel.pivot == UIWidget.Pivot.Left || infoLabel.pivot == UIWidget.Pivot.Right)
		{
			infoLabel.transform.localPosition = infoLabel.transform.localPosition.SetY(framePos).FlipY();
		}
		else if (infoLabel.pivot == UIWidget.Pivot.Top || infoLabel.pivot == UIWidget.Pivot.TopLeft || infoLabel.pivot == UIWidget.Pivot.TopRight)
		{
			float vt = top - height / 2 + margin + titleHeight + 20;
			
			infoLabel.transform.localPosition = infoLabel.transform.localPosition.SetY(vt).FlipY();
		}
		
		// ボタンの表示切り替え
		for (int i = 0; i < 4; ++i)
			normalButtons[i].gameObject.SetActive(i < buttonCount);
		
		// ボタンの位置変更
		switch (buttonCount)
		{
		case 1:
			normalButtons[0].transform.localPosition = new Vector3(320, buttonPos, -1).FlipY();
			break;
		case 2:
			normalButtons[0].transform.localPosition = new Vector3(320 - fixedButtonX, buttonPos, -1).FlipY();
			normalButtons[1].transform.localPosition = new Vector3(320 + fixedButtonX, buttonPos, -1).FlipY();
			break;
		case 3:
			normalButtons[2].transform.localPosition = new Vector3(320, buttonPos, -1).FlipY();
			buttonPos -= fixedButtonHeight + 20;
			normalButtons[0].transform.localPosition = new Vector3(320 - fixedButtonX, buttonPos, -1).FlipY();
			normalButtons[1].transform.localPosition = new Vector3(320 + fixedButtonX, buttonPos, -1).FlipY();
			break;
		case 4:
			normalButtons[2].transform.localPosition = new Vector3(320 - fixedButtonX, buttonPos, -1).FlipY();
			normalButtons[3].transform.localPosition = new Vector3(320 + fixedButtonX, buttonPos, -1).FlipY();
			buttonPos -= fixedButtonHeight + 20;
			normalButtons[0].transform.localPosition = new Vector3(320 - fixedButtonX, buttonPos, -1).FlipY();
			normalButtons[1].transform.localPosition = new Vector3(320 + fixedButtonX, buttonPos, -1).FlipY();
			break;
		}
		
		scrollBar.gameObject.SetActive(isScrollBar);
		scrollBar.transform.localPosition = scrollBar.transform.localPosition.SetY(top - height / 2 + margin + titleHeight).FlipY();
		scrollBar.frameSprite.transform.localScale = scrollBar.frameSprite.transform.localScale.SetY(contentHeight);
		scrollBar.barSprite.transform.localScale = scrollBar.barSprite.transform.localScale.SetY(contentHeight - scrollBar.padding * 2);
		// 初期位置0
		scrollBar.top = -scrollBar.padding;
		scrollBar.height = scrollBar.barSprite.transform.localScale.y;
		// The clip height stored in w is read back by the scrollPosition setter as the visible
		// height.
		clipPanel.clipRange = new Vector4(320, -framePos, 640f, contentHeight - 40 + 6);
		scrollCollider.center = new Vector3(320, frameSprite.transform.localPosition.y, 0);
		scrollCollider.size = new Vector3(frameSprite.transform.localScale.x, frameSprite.transform.localScale.y, 1);
	}
	
	private float GetTextHeight()
	{
		// Label height is its scale times its relative size in lines or units, giving the text's
		// drawn height.
		return infoLabel.transform.localScale.y * infoLabel.relativeSize.y;
	}
	
	public float scrollPosition
	{
		get
		{
			return scrollRoot.localPosition.y;
		}
		set
		{
			// Example: a 300-high text gives textHeight 320; with a clip height of 200, the
			// position clamps to 0–120. At 60 the bar spans 60/320 to 260/320.
			float contentHeight = clipPanel.clipRange.w;
			float textHeight = GetTextHeight() + 20;
			float current = Mathf.Clamp(value, 0, Mathf.Max(0, textHeight - contentHeight));
			scrollRoot.localPosition = scrollRoot.localPosition.SetY(current);
			scrollBar.start = current / textHeight;
			scrollBar.end = Mathf.Min(1f, (current + contentHeight) / textHeight);
		}
	}
#endregion
	
	private void OnPressButton(GameObject obj)
	{
		NormalButton normalButton = obj.GetComponent<NormalButton>();
		if (normalButton.buttonEnabled)
		{
			// Disabled buttons send nothing. An enabled one sends its pressEvent to target's
			// method named by functionName.
			target.SendMessage(functionName, normalButton.pressEvent);
		}
	}
	
	private void Awake()
	{
		foreach (NormalButton b in normalButtons)
		{
			b.target = gameObject;
			// Points every button's press message back at this object's OnPressButton.
			b.trigger = UIButtonMessage.Trigger.OnPress;
			b.functionName = "OnPressButton";
		}
	}
	
	private void Start ()
	{
		if (isTest)
			for (int i = 0; i < buttonCount; ++i)
				normalButtons[i].buttonEnabled = Rnd.value > 0.5f;
		
		scrollBar.start = 0.5f;
		scrollBar.end = 0.75f;
	}
	
	private void Update ()
	{
		if(isTest)
		{
			// Masking with 0x1ff cycles the requested position through 0–511, and the setter
			// clamps it to the scrollable range.
			scrollPosition = frame++ & 0x1ff;
		}
	}
}
