// Stand-in for NGUI's UILabel: a text widget holding its text, font and layout settings (nothing is drawn).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineWidth = 0;
	[SerializeField] bool mEncoding = true;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;
	bool mFillSpace = true;

	public UIFont font
	{
		// A label on a scene carries its font; where none was set, a blank one (the font art is missing).
		get { if (mFont == null) mFont = new GameObject("Font").AddComponent<UIFont>(); return mFont; }
		set { mFont = value; mChanged = true; }
	}

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; mChanged = true; }
	}

	public bool supportEncoding
	{
		get { return mEncoding; }
		set { mEncoding = value; mChanged = true; }
	}

	public UIFont.SymbolStyle symbolStyle
	{
		get { return mSymbols; }
		set { mSymbols = value; mChanged = true; }
	}

	public int lineWidth
	{
		get { return mMaxLineWidth; }
		set { mMaxLineWidth = value; mChanged = true; }
	}

	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = Mathf.Max(value, 0); mChanged = true; }
	}

	public bool multiLine
	{
		get { return mMaxLineCount != 1; }
		set { mMaxLineCount = value ? 0 : 1; mChanged = true; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; mChanged = true; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; mChanged = true; }
	}

	// The pixel size of one character: the label's scale, as NGUI 2.x sizes labels by their transform.
	public float charSize
	{
		get { return cachedTransform.localScale.y; }
		set { cachedTransform.localScale = new Vector3(value, value, cachedTransform.localScale.z); mChanged = true; }
	}

	public bool fillSpace { get { return mFillSpace; } }

	public void SetFillSpace(bool fill)
	{
		mFillSpace = fill;
		mChanged = true;
	}

	// The text after wrapping to lineWidth and maxLineCount.
	public string processedText
	{
		get
		{
			float size = charSize;
			if (mMaxLineWidth <= 0 && mMaxLineCount <= 0) return mText;
			float width = (mMaxLineWidth > 0 && size > 0f) ? mMaxLineWidth / size : 100000f;
			return UIFont.Wrap(mText, width, mMaxLineCount, mEncoding);
		}
	}

	// Printed size in character units (width of the longest line, number of lines).
	public override Vector2 relativeSize
	{
		get
		{
			Vector2 v = UIFont.PrintedSize(processedText, mEncoding);
			v.y = Mathf.Max(v.y, 1f);
			v.x = Mathf.Max(v.x, 1f);
			return v;
		}
	}

	public override Material material
	{
		get { return (mFont != null) ? mFont.material : base.material; }
		set { base.material = value; }
	}

	public override void MakePixelPerfect()
	{
		Vector3 scale = cachedTransform.localScale;
		if (mFont != null && mFont.size > 0) scale = new Vector3(mFont.size, mFont.size, 1f);
		cachedTransform.localScale = new Vector3(Mathf.RoundToInt(scale.x), Mathf.RoundToInt(scale.y), 1f);
		Vector3 pos = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.RoundToInt(pos.z));
	}
}
