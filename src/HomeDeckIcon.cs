/*
 * Fills a deck-slot unit icon. OnSetInfo picks the background, frame, rarity and type sprites for
 * a unit, and uses an empty-slot look when _charaType is not positive. Twin units, meaning those
 * with a pair id or flagged as the sub, get a two-colour frame from CreateFrameColor, a double
 * marker, and the partner's type. Other units show their type and attribute sprites. The favourite
 * badge starts hidden and is toggled by SetFavorite.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeDeckIcon : DeckIconBase
{
    public UISprite favoriteIcon;

    // このアイコンが双子のメインであることを示す
    bool _isDoubleCharacter = false;
    protected bool IsDoubleCharacter { get { return _isDoubleCharacter; } set { _isDoubleCharacter = value; } }

    protected override void OnStart()
    {
        if (favoriteIcon)
        {
            favoriteIcon.alpha = 0;
        }
    }

    protected override void OnSetInfo(Unit unit)
    {
        ShowBg();
        if (_charaType <= 0)
        {
            iconBgSprite.spriteName = GetIconBGSpriteName(0);
            iconFrameSprite.spriteName = GetIconFrameSpriteName(0);
            iconFrameSprite.customMesh = null;
            iconRareSprite.spriteName = "IconRare1";
            iconTypeSprite1.alpha = 0;
            iconTypeSprite2.alpha = 0;
            if (iconSubTypeSprite != null)
            {
                iconSubTypeSprite.alpha = 0;
            }
            IsDoubleCharacter = false;
        }
        else
        {
            iconBgSprite.spriteName = GetIconBGSpriteName(unit.type);
            // Rarity 0 or below still shows IconRare1; for example, rare 4 gives IconRare4.
            iconRareSprite.spriteName = "IconRare" + Mathf.Max(1, unit.rare);

            // 双子のメインの場合、サブの属性で色を決める
            int type = unit.type;
            // For a twin main, type becomes the partner's type, so the frame gets the partner's
            // colour on one side and this unit's colour on the other.
            if ( unit.IsDoubleCharacterMain) {
                Unit pair_unit = GlobalObject.instance.GetPairUnit( unit.pairUnitId);
                type = pair_unit.type;
            }
                
            // 双子、の場合はテクスチャを操作して二色にする。
            if (unit.pairUnitId > 0 || _isDoubleCharacterSub)
            {
                iconFrameSprite.spriteName = GetIconDCFrameSpriteName ();
                // For anything other than a twin main, type still equals unit.type, so both halves
                // of the frame get the same colour.
                List<Color32> frameColor = CreateFrameColor(unit.type, type);
                CustomSpriteMesh newMesh = new CustomSpriteMesh(frameColor);
                iconFrameSprite.customMesh = newMesh;
            }
            else
            {
                iconFrameSprite.spriteName = GetIconFrameSpriteName(unit.type);
                iconFrameSprite.customMesh = null;
            }

            if (unit.pairUnitId > 0 || _isDoubleCharacterSub)
            {
                iconTypeSprite1.spriteName = HomeCRL.GetTypeSpriteName(unit.type);
                iconTypeSprite1.enabled = true;
                iconTypeSprite1.alpha = 1;
                iconTypeSprite2.spriteName = HomeCRL.GetDoubleCharacterSpriteName();
                iconTypeSprite2.enabled = true;
                iconTypeSprite2.alpha = 1;

                if (iconSubTypeSprite != null)
                {
                    // 双子はサブタイプがあるなら絶対に双子である
                    int pair_type = go.GetPairUnit( unit.pairUnitId).type;

                    iconSubTypeSprite.enabled = true;
                    iconSubTypeSprite.alpha = 1;
                    // The sub-type slot shows the partner unit's class sprite.
                    iconSubTypeSprite.spriteName = HomeCRL.GetTypeSpriteName(pair_type);
                }
            }
            else
            {
                iconTypeSprite1.spriteName = HomeCRL.GetTypeSpriteName(unit.type);
                iconTypeSprite1.alpha = 1;
                // Non-twins show the attribute sprite in the second slot instead of the double
                // marker.
                iconTypeSprite2.spriteName = HomeCRL.GetNenSpriteName(unit.attr);
                iconTypeSprite2.alpha = 1;

                if (iconSubTypeSprite != null)
                {
                    iconSubTypeSprite.alpha = 0;
                }
            }

            // Only a twin main sets this flag; a sub or a plain unit clears it.
            IsDoubleCharacter = unit.IsDoubleCharacterMain;
        }
    }

    public void ShowBg()
    {
        iconBgSprite.alpha = 1;
        iconFrameSprite.alpha = 1;
    }

    public void HideBg()
    {
        iconBgSprite.alpha = 0;
        iconFrameSprite.alpha = 0;
    }

    public void SetBgColor(Color c)
    {
        iconBgSprite.color = c;
    }

    public void SetFavorite(bool isFavorite)
	{
		if( favoriteIcon)
		{
            // When favoriteIcon is not assigned, this does nothing.
            favoriteIcon.alpha = (isFavorite == false) ? 0 : 1;
        }
	}

    public Color32 GetFrameColor(int unitType)
    {
        return HomePlate.GetFrameSpriteColor(unitType);
    }

    /// <summary>
    /// Passing -1 for unitType2 means unitType1 is used for both halves.
    /// </summary>
    public List<Color32> CreateFrameColor(int unitType1, int unitType2 = -1)
    {
        GlobalObject GO = GlobalObject.instance;
        if (unitType2 == -1)
        {
            unitType2 = unitType1;
        }

        // Both types must lie between 1 and frameColorList.Length - 1; otherwise null is returned
        // and no colours are built.
        if (unitType1 <= 0 || unitType1 >= GO.frameColorList.Length ||
            unitType2 <= 0 || unitType2 >= GO.frameColorList.Length)
        {
            return null;
        }

        // The list order is colour 0, unitType2, colour 0, unitType1. For example,
        // CreateFrameColor(3) gives c0, c3, c0, c3.
        List<Color32> list = new List<Color32>();

        // 枠バックカラー
        list.Add(GetFrameColor(0));

        // 枠左側と枠右側の色
        list.Add(GetFrameColor(unitType2));
        list.Add(GetFrameColor(0));
        list.Add(GetFrameColor(unitType1));

        return list;
    }
}
