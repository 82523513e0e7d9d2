/*
 * Filter button for mail item categories. OnGetBit maps the serialized ItemFilterType to its
 * HomeMailFilterType.FilterBitType mask, and OnInitialize labels the button from that mask.
 */
using UnityEngine;

public class HomeMailFilterItemIcon : HomeMailFilterIconBase
{
    public enum ItemFilterType
    {
        Jewel,
        Jenny,
        Fp,
        BiscuitGem,
    };

    [SerializeField]
    protected ItemFilterType    filterType;

    protected override void OnInitialize()
    {
        m_ButtonText.text = GetFilterName( GetBit() );
    }

    protected override int OnGetBit()
    {
        int bit = 0;

        switch ( filterType )
        {
        // 精晶
        case ItemFilterType.Jewel:          bit = (int)HomeMailFilterType.FilterBitType.Jewel;              break;

        // ジェニー
        case ItemFilterType.Jenny:          bit = (int)HomeMailFilterType.FilterBitType.Jenny;              break;

        // FP
        case ItemFilterType.Fp:             bit = (int)HomeMailFilterType.FilterBitType.Fp;                 break;

        // ビスケット&ジェム
        case ItemFilterType.BiscuitGem:
            // Adding distinct single-bit flags equals OR-ing them: 1024 + 2048 + 4096 gives 7168,
            // the same as FilterParamType.BiscuitGem.
            bit += (int)HomeMailFilterType.FilterBitType.GemNormal;
            bit += (int)HomeMailFilterType.FilterBitType.GemRare;
            bit += (int)HomeMailFilterType.FilterBitType.GemSpecial;
            break;
        }

		// Any filterType with no matching case, such as a value outside the enum, falls back to
		// the Jewel bit, so the result is never zero.
		if ( bit == 0 )
		{
			bit = (int)HomeMailFilterType.FilterBitType.Jewel ;
		}
		
        return bit;
    }
}
