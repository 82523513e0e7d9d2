/*
 * Base class for aura book icons. Assigning AuraBookId drives everything. When the id changes,
 * SetUV picks the atlas material and the UV rectangle, then SetInfo fills the rarity label, rarity
 * color, range sprite and attribute sprite before calling the subclass hook OnSetInfo. Ids below
 * START_ID_AURABOOK count as invalid. For these, the texture's alpha is set to 0 when a material
 * is found, and SetIcon resets the overlays. Reads of AuraBookId substitute START_ID_AURABOOK for
 * ids missing from the book table. The GlobalObject instance is fetched on first use and cached in
 * m_Go.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class AuraBookIconBase : MonoBehaviour
{
	[SerializeField]
	protected UITexture m_IconTexture;
	[SerializeField]
	protected UISprite m_RareBgSprite;
	[SerializeField]
	protected UILabel m_RareLabel;
	[SerializeField]
	protected UISprite m_BgSprite;
	[SerializeField]
	protected UISprite m_RangeSprite;
	[SerializeField]
	protected UISprite m_AttrSprite;
	/// <summary>
	/// The raw id as assigned, which may not exist in Go.auraBooks. IsValid tests this value.
	/// </summary>
	protected int m_Id = 0;
	protected int m_Rare = 0;
	
	protected GlobalObject m_Go = null;

	/// <summary>
	/// Rarity background colors chosen by GetRareBgColor.
	/// </summary>
	private static readonly Color GREEN = new Color(0,1,0,1);	// 00ff00 
	private static readonly Color BLUE = new Color(0.05098039f,0.8509804f,1,1);
	private static readonly Color YELLOW = new Color(1,1,0,1);
	private static readonly Color RED = new Color(1,0.1686275f,0.2274510f,1);

	public void SetIconGround( UISprite uiSprite )
	{
		m_BgSprite = uiSprite;
	}

	public void SetIconTexture(UITexture uiTexture)
	{
		m_IconTexture = uiTexture;
	}

	private void SetMaterial()
	{
		// Reads through AuraBookId, so an id missing from the table resolves to the
		// START_ID_AURABOOK entry.
		AuraBook.IAuraBookData data = Go.GetAuraBook( AuraBookId );

		m_IconTexture.material = Go.auraBookTextureCombiner.GetMaterial( data.GetIconID() );
	}

	private void SetUV()
	{
		SetMaterial();

		// Without a material, the method returns before touching alpha or UVs, so the previous
		// alpha stays.
		if( m_IconTexture.material == null )
		{
			return;
		}

		// An invalid id hides the texture. The material has already been assigned at this point.
		m_IconTexture.alpha = IsValid() ? 1 : 0;
		if(!IsValid())
		{
			return;
		}

		Vector2 uv = Go.auraBookTextureCombiner.GetUV( Go.auraBooks[ m_Id ].GetIconID() );

		// アイコンのサイズを 100 x 100 とする
		int ICON_SIZE = 100;
		float inv_width = Go.auraBookTextureCombiner.atlasInvWidth;
		float inv_height = Go.auraBookTextureCombiner.atlasInvHeight;
		// The UV size is 100 pixels times the inverse atlas size. For example, in a 1024-wide
		// atlas the width is 100/1024, or about 0.098.
		m_IconTexture.uvRect = new Rect( uv.x, uv.y, ICON_SIZE * inv_width, ICON_SIZE * inv_height );
	}

	private void SetIcon(AuraBook.IAuraBookData auraBook)
	{
		// The background is shown even for invalid or unknown ids.
		ShowBg();

		if(!IsValid())
		{
			ResetIcon();
			return;
		}
		int id = auraBook.GetSkillID();
		// When the book's skill doesn't exist, the overlays are hidden just as for an invalid id.
		if(!Go.IsExistSkill(id))
		{
			ResetIcon();
			return;
		}
		m_Rare = auraBook.GetRare();
		// Rarity is shown as a level. For example, rarity 7 displays "Lv.7" and gets a yellow
		// background.
		m_RareLabel.text = string.Format("Lv.{0}",auraBook.GetRare());
		m_RareLabel.alpha = 1;
		SetRareBgSprite(m_Rare);
		Skill skillData = Go.GetSkill(id);
		// The range sprite appears only for skills whose isAllType is set.
		m_RangeSprite.alpha = (skillData.isAllType) ? 1 : 0;

		string attrIconSpriteName = AuraBook.Config.GetAttrIconSpriteName((AuraBook.Config.Attr)auraBook.GetAttr());
		// Attr.None maps to an empty name, which hides the attribute sprite.
		if(string.IsNullOrEmpty(attrIconSpriteName))
		{
			m_AttrSprite.alpha = 0;
		}
		else
		{
			m_AttrSprite.alpha = 1;
			m_AttrSprite.spriteName = attrIconSpriteName;
		}
	}

	private void ResetIcon()
	{
		m_RareLabel.alpha = 0;
		m_RareBgSprite.alpha = 0;
		m_RangeSprite.alpha = 0;
		m_AttrSprite.alpha = 0;
	}

	protected void SetRareBgSprite(int level)
	{
		m_RareBgSprite.color = GetRareBgColor( level );
	}

	protected Color GetRareBgColor( int level )
	{
		// Levels 1 to 3 are green, 4 to 6 blue, 7 to 9 yellow, and 10 or more red. Zero or
		// negative levels also give green.
		if( level >= 10 )
		{
			return RED;
		}
		if( level >= 7 )
		{
			return YELLOW;
		}
		if( level >= 4 )
		{
			return BLUE;
		}
		return GREEN;
	}

	public void ShowBg()
	{
	    m_BgSprite.alpha = 1;
	}

	public void HideBg()
	{
		m_BgSprite.alpha = 0;
	}

	private void SetInfo()
	{
		AuraBook.IAuraBookData auraBook = Go.GetAuraBook(AuraBookId);
		SetIcon(auraBook);
		OnSetInfo(auraBook);
	}

	protected bool IsValid()
	{
		return m_Id >= AuraBook.Config.START_ID_AURABOOK;
	}

	public int AuraBookId
	{
		get
		{
			// An id missing from the table falls back to START_ID_AURABOOK, so data lookups use
			// that entry instead.
			return Go.auraBooks.ContainsKey(m_Id) ? m_Id : AuraBook.Config.START_ID_AURABOOK;
		}
		set
		{
			// The refresh runs only when the id changes. m_Id starts at 0, so assigning 0 first
			// does nothing, and assigning -1 twice redraws only once.
			if (m_Id != value)
			{
				m_Id = value;
				SetUV();
				SetInfo();
			}
		}
	}

	protected GlobalObject Go
	{
		get
		{
            if (m_Go == null)
            {
                m_Go = GlobalObject.instance;
            }
			return m_Go;
		}
	}

	/// <summary>
	/// Called last in SetInfo, with the data looked up through AuraBookId.
	/// </summary>
	protected abstract void OnSetInfo(AuraBook.IAuraBookData auraBookData);
}
