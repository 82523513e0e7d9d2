// Stand-in for NGUI's UITexture: a widget showing one texture with a UV rectangle (nothing is drawn).
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	float mHeadAlpha = 1f;
	float mShearTop = 0f;
	float mShearBottom = 0f;

	// Setting a shader gives the texture a material of its own using it.
	public Shader shader
	{
		get { return (mMat != null) ? mMat.shader : null; }
		set
		{
			if (mMat == null) mMat = new Material(value);
			else mMat.shader = value;
			mChanged = true;
		}
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; mChanged = true; }
	}

	// Local additions for slanted shadows: alpha of the top edge and horizontal shear of the top and bottom edges.
	public float headAlpha
	{
		get { return mHeadAlpha; }
		set { mHeadAlpha = value; mChanged = true; }
	}

	public float shearTop
	{
		get { return mShearTop; }
		set { mShearTop = value; mChanged = true; }
	}

	public float shearBottom
	{
		get { return mShearBottom; }
		set { mShearBottom = value; mChanged = true; }
	}

	// Scales the widget to the pixel size of the shown part of its texture.
	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = Mathf.RoundToInt(tex.width * mRect.width);
			scale.y = Mathf.RoundToInt(tex.height * mRect.height);
			scale.z = 1f;
			cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
