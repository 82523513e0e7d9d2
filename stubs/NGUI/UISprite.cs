// Stand-in for NGUI's UISprite: a widget showing one named sprite of an atlas (nothing is drawn).
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	protected UIAtlas.Sprite mSprite;
	protected Rect mOuterUV = new Rect();
	protected Rect mInnerUV = new Rect();
	Rect mUVRect = new Rect(0f, 0f, 1f, 1f);
	CustomSpriteMesh mCustomMesh;
	bool mUseLocalUV = false;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				mSprite = null;
				mChanged = true;
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName != value)
			{
				mSpriteName = value;
				mSprite = null;
				mChanged = true;
			}
		}
	}

	public UIAtlas.Sprite GetAtlasSprite()
	{
		if (mSprite == null || mSprite.name != mSpriteName)
		{
			mSprite = (mAtlas != null) ? mAtlas.GetSprite(mSpriteName) : null;
			if (mSprite != null) UpdateUVs();
		}
		return mSprite;
	}

	public Rect outerUV { get { GetAtlasSprite(); UpdateUVs(); return mOuterUV; } }

	public Rect innerUV { get { GetAtlasSprite(); UpdateUVs(); return mInnerUV; } }

	// Local addition: the UV rectangle used when isUseLocalUV is on.
	public Rect uvRect
	{
		get { return mUVRect; }
		set { mUVRect = value; mChanged = true; }
	}

	public bool isUseLocalUV
	{
		get { return mUseLocalUV; }
		set { mUseLocalUV = value; mChanged = true; }
	}

	// Local addition: vertex colours replacing the plain sprite mesh; null for the plain mesh.
	public CustomSpriteMesh customMesh
	{
		get { return mCustomMesh; }
		set { mCustomMesh = value; mChanged = true; }
	}

	public override Material material
	{
		get { return (mAtlas != null) ? mAtlas.spriteMaterial : base.material; }
		set { base.material = value; }
	}

	public override Texture mainTexture
	{
		get { return (mAtlas != null) ? mAtlas.texture : base.mainTexture; }
		set { base.mainTexture = value; }
	}

	protected void UpdateUVs()
	{
		Texture tex = mainTexture;
		if (mSprite == null || tex == null || tex.width <= 0 || tex.height <= 0) return;
		// Outer and inner are always treated as pixel rectangles and divided by the texture size;
		// NGUI converts them only for an atlas whose coordinates are in pixels, and uses
		// texture-coordinate rectangles as they are.
		mOuterUV = ToTexCoords(mSprite.outer, tex.width, tex.height);
		mInnerUV = ToTexCoords(mSprite.inner, tex.width, tex.height);
	}

	static Rect ToTexCoords(Rect rect, int width, int height)
	{
		return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
	}

	// Scales the sprite to the pixel size of its atlas entry.
	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = GetAtlasSprite();
		if (sp != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = Mathf.RoundToInt(sp.outer.width + sp.paddingLeft + sp.paddingRight);
			scale.y = Mathf.RoundToInt(sp.outer.height + sp.paddingTop + sp.paddingBottom);
			scale.z = 1f;
			cachedTransform.localScale = scale;
		}
		Vector3 pos = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.RoundToInt(pos.z));
	}

	public override void Update()
	{
		base.Update();
		GetAtlasSprite();
	}
}
