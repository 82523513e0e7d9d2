/// <summary>
/// Filter name keys numbered 0 (BisciutFilterName_All) to 12 (BisciutFilterName_ParamBoost) in
/// declaration order, with no gaps.
/// </summary>
public enum HomeFilterAlgEnum
{
	BisciutFilterName_All = 0,
	BisciutFilterName_Card,
	BisciutFilterName_Mix,
	BisciutFilterName_Evo,
	BisciutFilterName_SkillUp,
	BisciutFilterName_AbiUp,
	BisciutFilterName_Book,
	BisciutFilterName_Jenny,
	BisciutFilterName_Fp,
	BisciutFilterName_Jewel,
	BisciutFilterName_Limited,
	BisciutFilterName_Sale,
	BisciutFilterName_ParamBoost,
}
