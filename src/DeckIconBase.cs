/*
 * Base for deck unit icon components. It looks a unit up by a stored key in the global unit table
 * or the pair-unit table, draws that unit's icon from a shared texture atlas, and passes the unit
 * to the subclass through OnSetInfo. Start sets the sizes and positions of the type, rarity and
 * subtype sprites, and swaps Z values so the rarity sprite's Z is not above the icon texture's. It
 * then draws the icon and calls OnStart. Setting charaType redraws only when the key or the pair
 * flag has changed.
 */
using UnityEngine;

public abstract class DeckIconBase : MonoBehaviour 
{
	private const float SIZE_FRAME = 100f;
	private const float SIZE_TYPE_ICON = 35f;
	private const float OFFSET_TYPE_ICON = 32f;
	private const float SIZE_SUBTYPE_ICON = 26f;

	static protected string[] iconBgSpriteNames = new string[]{
		"IconBg0Empty",
		"IconBg1Ky",
		"IconBg3Ho",
		"IconBg2He",
		"IconBg5So",
		"IconBg6To",
		"IconBg7Mu",
		"IconBg8KG",
		"IconBg9UP",
		"IconBg10Ky",
		"IconBg12Sk",
		"IconBg13Ab",
		"IconBg14Pb"
	};

	static protected string[] iconFrameSpriteNames = new string[]{
		"IconFrame0Empty",
		"IconFrame1Ky",
		"IconFrame3Ho",
		"IconFrame2He",
		"IconFrame5So",
		"IconFrame6To",
		"IconFrame7Mu",
		"IconFrame8KG",
		"IconFrame9UP",
		"IconFrame10Ky",
		"IconFrame12Sk",
		"IconFrame13Ab",
		"IconFrame14Pb"
	};

	public GameObject target;
	public UITexture iconTexture;
	public UISprite iconBgSprite;
	public UISprite iconFrameSprite;
	public UISprite iconRareSprite;
	public UISprite iconTypeSprite1;
	public UISprite iconTypeSprite2;
	public UISprite iconSubTypeSprite;
	[SerializeField]
	protected int _charaType = -1;
	protected bool  _isDoubleCharacterSub = false;
	/// <summary>
	/// Pair flag in effect at the last redraw, so the setter can redraw when only
	/// IsDoubleCharacterSub changed.
	/// </summary>
	protected bool  _wasDoubleCharacterSub;
	protected bool	isPair = false;
	public int charaType
	{
		get
		{
			// A key missing from the chosen table, including -1, reads as 0.
			if (_isDoubleCharacterSub)
			{
				if (go.pairUnits.ContainsKey(_charaType))
				{
					return _charaType;
				}
			}
			else
			{
				if (go.units.ContainsKey(_charaType))
				{
					return _charaType;
				}
			}
			return 0;
		}
		set
		{
			// Assigning the same key with the pair flag flipped still runs SetUV and SetInfo.
			if (_charaType != value  || _wasDoubleCharacterSub != _isDoubleCharacterSub)
			{
				_charaType = value;
				_wasDoubleCharacterSub = _isDoubleCharacterSub;
				SetUV();
				SetInfo();
			}
		}
	}

	public bool IsDoubleCharacterSub
	{
		get { return _isDoubleCharacterSub; }
		// Changing this alone does not redraw; the next charaType assignment compares it with
		// _wasDoubleCharacterSub.
		set { _isDoubleCharacterSub = value; }
	}

	public void SetCharaType(bool isSub, int charaType)
	{
		// The flag has to be set before charaType so that the setter's comparison sees the new
		// flag.
		IsDoubleCharacterSub = isSub;
		this.charaType = charaType;
	}

	public void ClearCharaType()
	{
		SetCharaType(false, -1);
	}

	private GlobalObject _go;

	protected GlobalObject go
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

    public Unit GetUnit
	{
		get
		{
			if (_isDoubleCharacterSub)
			{
				// Uses the checked charaType getter, so a key that isn't found looks up key 0
				// instead.
				return go.pairUnits[charaType];
			}
			else
			{
				return go.units[charaType];
			}
		}
	}

	public int GetSelfPairId
	{
		get
		{
			return _isDoubleCharacterSub ? charaType : 0;
		}
	}

	void Start()
	{
		ResetIconScale();
		ResetIconLayer();
		SetUV();

		OnStart();
	}

	int GetIconImageId()
	{
		if (GetUnit == null)
			return 0;

        return GetUnit.iconImageId;
	}

	void SetMaterial()
	{
		iconTexture.material = go.unitTextureCombiner.GetMaterial(GetIconImageId());
	}

	void ResetIconScale()
	{
		if (iconTypeSprite1)
		{
			// Puts the first type sprite at (-32, 32) and the second at (32, -32), both 35 units
			// in size.
			iconTypeSprite1.transform.localScale = Vector2.one * SIZE_TYPE_ICON;
			Vector3 l = iconTypeSprite1.transform.localPosition;
			l.x = -OFFSET_TYPE_ICON;
			l.y = OFFSET_TYPE_ICON;
			iconTypeSprite1.transform.localPosition = l;
		}
		if (iconTypeSprite2)
		{
			iconTypeSprite2.transform.localScale = Vector2.one * SIZE_TYPE_ICON;
			Vector3 l2 = iconTypeSprite2.transform.localPosition;
			l2.x = OFFSET_TYPE_ICON;
			l2.y = -OFFSET_TYPE_ICON;
			iconTypeSprite2.transform.localPosition = l2;
		}
		if (iconRareSprite)
		{
			iconRareSprite.transform.localScale = new Vector3(SIZE_FRAME, SIZE_FRAME, SIZE_FRAME);
		}
		if (iconSubTypeSprite)
		{
			iconSubTypeSprite.transform.localScale = Vector2.one * SIZE_SUBTYPE_ICON;
			Vector3 l3 = iconSubTypeSprite.transform.localPosition;
			// Places the subtype sprite just left of the first type sprite, at x -35 and y 5.
			l3.x = -OFFSET_TYPE_ICON - 3f;
			l3.y = 5f;
			iconSubTypeSprite.transform.localPosition = l3;
		}
	}

	void ResetIconLayer()
	{
		if (iconRareSprite != null)
		{
			if (iconTexture!=null)
			{
				float textureZ, frameZ;
				textureZ = iconTexture.transform.localPosition.z;
				frameZ = iconRareSprite.transform.localPosition.z;
				// A texture at z -1 and a rarity sprite at z 0 are swapped, leaving the rarity
				// sprite at -1 and the texture at 0.
				if (frameZ >= textureZ)
				{
					iconRareSprite.transform.localPosition = Vector3Extensions.SetZ(iconRareSprite.transform.localPosition, textureZ);
					iconTexture.transform.localPosition = Vector3Extensions.SetZ(iconTexture.transform.localPosition, frameZ);
				}
			}
		}
	}

	void SetUV()
	{
		SetMaterial();
		// The material comes from the combiner by image id; without one, the alpha and UV keep
		// their previous values.
		if (iconTexture.material == null)
		{
			return;
		}
		// Checks the raw _charaType, so any non-negative key shows the icon, even one the getter
		// maps to 0.
		iconTexture.alpha = (_charaType >= 0) ? 1f : 0f;
		if (_charaType >= 0)
		{
			Vector2 uV = go.unitTextureCombiner.GetUV(GetIconImageId());
			int unitWidth = go.unitTextureCombiner.unitWidth;
			float atlasInvWidth = go.unitTextureCombiner.atlasInvWidth;
			float atlasInvHeight = go.unitTextureCombiner.atlasInvHeight;
			// The rect is one unit cell in atlas coordinates: unitWidth 128 in an atlas 1024 wide
			// gives a width of 0.125.
			iconTexture.uvRect = new Rect(uV.x, uV.y, unitWidth * atlasInvWidth, unitWidth * atlasInvHeight);
		}
	}

	void SetInfo()
	{
		if (GetUnit != null)
		{
			OnSetInfo(GetUnit);
		}
	}

	protected string GetIconBGSpriteName(int type)
	{
		// Out-of-range types clamp to the ends: a negative type gives "IconBg0Empty", and anything
		// past 12 gives the last entry.
		int num = Mathf.Clamp(type, 0, iconBgSpriteNames.Length - 1);
		return iconBgSpriteNames[num];
	}

    protected string GetIconFrameSpriteName(int type)
    {
        int num = Mathf.Clamp(type, 0, iconFrameSpriteNames.Length - 1);
        return iconFrameSpriteNames[num];
    }

    protected string GetIconDCFrameSpriteName()
    {
		return "IconFrame15double";
	}

	public void ForceSetInfo()
	{
		SetUV();
		SetInfo();
	}

    protected abstract void OnStart();
    protected abstract void OnSetInfo(Unit unit);
}
