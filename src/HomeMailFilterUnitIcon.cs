/*
 * Filter button for mail unit categories. OnGetBit turns the serialized UnitFilterType into its
 * FilterBitType mask, and OnInitialize sets the button text from that mask.
 */
using UnityEngine;

public class HomeMailFilterUnitIcon : HomeMailFilterIconBase
{
    public enum UnitFilterType
    {
        Unit        ,
        PowerUp     ,
        Evo         ,
        Ability     ,
        Skill       ,
        Boost       ,
    };

    [SerializeField]
    protected UnitFilterType    filterType;

    protected override void OnInitialize()
    {
        m_ButtonText.text = GetFilterName( GetBit() );
    }

    protected override int OnGetBit()
    {
        int bit = 0;

        switch ( filterType )
        {
        // ユニット
        case UnitFilterType.Unit:       bit = (int)HomeMailFilterType.FilterBitType.Unit;              break;

        // パワーアップ
        case UnitFilterType.PowerUp:    bit = (int)HomeMailFilterType.FilterBitType.PowerUp;           break;

        // 通常＆限界進化
        case UnitFilterType.Evo:
            // Evo covers both normal and ultimate evolution, so the mask is 4 + 8 = 12, matching
            // FilterParamType.Evo.
            bit += (int)HomeMailFilterType.FilterBitType.Evo;
            bit += (int)HomeMailFilterType.FilterBitType.UltEvo;
            break;

        // アビリティ
        case UnitFilterType.Ability:    bit = (int)HomeMailFilterType.FilterBitType.Ability;           break;

        // スキル
        case UnitFilterType.Skill:      bit = (int)HomeMailFilterType.FilterBitType.Skill;             break;

        // ブースト
        case UnitFilterType.Boost:      bit = (int)HomeMailFilterType.FilterBitType.Boost;             break;
        }
        
        // Values with no matching case fall back to the Unit bit, so a zero mask is never
        // returned.
        if ( bit == 0 )
		{
			bit = (int)HomeMailFilterType.FilterBitType.Unit ;
		}
		
		return bit;
    }
}
