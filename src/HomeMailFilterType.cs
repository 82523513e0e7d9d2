/// <summary>
/// Defines the mail filter flags. Each FilterBitType member is a single bit, from 1 &lt;&lt; 0 to 1
/// &lt;&lt; 13, and FilterParamType groups them into the categories the filter icons expose. Evo
/// joins Evo and UltEvo (4 | 8 = 12), and BiscuitGem joins the three gem bits (1024 | 2048 | 4096 =
/// 7168); the other groups map one to one. All ORs every group, so it sets all fourteen bits,
/// giving 16383. A new bit must be placed in a group that All includes before the full filter
/// covers it.
/// </summary>
public class HomeMailFilterType
{
    public enum FilterBitType
    {
        Unit                  = 1 << 0  ,
        PowerUp               = 1 << 1  ,
        Evo                   = 1 << 2  ,
        UltEvo                = 1 << 3  ,
        Ability               = 1 << 4  ,
        Skill                 = 1 << 5  ,
        Boost                 = 1 << 6  ,

        Jewel                 = 1 << 7  ,
        Jenny                 = 1 << 8  ,
        Fp                    = 1 << 9  ,
        GemNormal             = 1 << 10 ,
        GemRare               = 1 << 11 ,
        GemSpecial            = 1 << 12 ,

        AuraBook              = 1 << 13 ,
    }

    public enum FilterParamType
    {
        Unit                  = FilterBitType.Unit                                                   ,
        PowerUp               = FilterBitType.PowerUp                                                ,
        Evo                   = FilterBitType.Evo | FilterBitType.UltEvo                            ,
        Ability               = FilterBitType.Ability                                                ,
        Skill                 = FilterBitType.Skill                                                  ,
        Boost                 = FilterBitType.Boost                                                  ,

        Jewel                 = FilterBitType.Jewel                                                  ,
        Jenny                 = FilterBitType.Jenny                                                  ,
        Fp                    = FilterBitType.Fp                                                     ,
        BiscuitGem            = FilterBitType.GemNormal | FilterBitType.GemRare |FilterBitType.GemSpecial ,

        AuraBook              = FilterBitType.AuraBook                                               ,



        All                   = Unit | PowerUp | Evo | Ability | Skill | Boost | Jewel | Jenny | Fp | BiscuitGem | AuraBook ,
    }
}
