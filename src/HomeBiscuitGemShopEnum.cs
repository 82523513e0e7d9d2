/// <summary>
/// Shop text keys in blocks at 0, 100, 200, 300, 400 and 500; aliases such as Category_Card share
/// their block's first value.
/// </summary>
public enum HomeBiscuitGemShopEnum
{
    Telop,
    Dialog = 100,
	Category_Start = 200,
	Category_Card = Category_Start,
	Category_FP,
	Category_Jenny,
	Category_Jewel,
	Category_AuraBook,
	Attent_Start = 300,
	Attent_None = Attent_Start,
	Attent_Limited,
	Attent_Sale,
	/// <summary>
	/// Weekday keys run from Sunday at 400 to Saturday at 406.
	/// </summary>
	Attent_Sunday = 400,
	Attent_Monday,
	Attent_Tuesday,
	Attent_Wednesday,
	Attent_Thursday,
	Attent_Friday,
	Attent_Saturday,
	
	MaxTrade = 500,
}
