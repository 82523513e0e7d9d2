/// <summary>
/// Purchase keys at 100 and 101, and Mes_AgeLimitButton at 110.
/// </summary>
public enum HomeGemShopEnum
{
	Buy_Android = 100,
	Buy_Iphone = 101,
	Mes_AgeLimitButton = 110,
}
