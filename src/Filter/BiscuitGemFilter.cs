/*
 * Biscuit gem filter kinds; All is 0, and Max, 13, counts the filters before it.
 */
namespace Filter
{
	public enum BiscuitGemFilter
	{
		All = 0,
		Card = 1,
		Mix = 2,
		Evo = 3,
		SkillUp = 4,
		AbiUp = 5,
		Book = 6,
		Jenny = 7,
		Fp = 8,
		Jewel = 9,
		Limited = 10, // 0x0000000A
		Sale = 11, // 0x0000000B
		ParamBoost = 12, // 0x0000000C
		Max = 13 // 0x0000000D
	}
}
