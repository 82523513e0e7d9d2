/*
 * Accessors for one aura book record; every one returns an int except GetName, which returns a
 * string.
 */
namespace AuraBook
{
	public interface IAuraBookData
	{
		int GetSeqID();

		int GetNo();

		string GetName();

		int GetCategory();

		int GetSubCategory();

		int GetAttr();

		int GetRare();

		int GetMaxPossess();

		int GetSell();

		int GetIconID();

		int GetSkillID();
	}
}
