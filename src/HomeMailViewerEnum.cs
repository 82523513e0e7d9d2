/// <summary>
/// Mail viewer text keys in blocks: Telop 0, senders from 99, totals from 200, filter warnings from
/// 300, filter icons 400–410, filter buttons from 450, filter dialog labels from 460.
/// </summary>
public enum HomeMailViewerEnum
{
	Telop = 0,
	
	Sender_AllReceive = 99,	
	Sender_Hunter = 100,
	Sender_Biscuit,
	Sender_HxM,
	
	Mes_NumMail = 200,
	Mes_SumJewel,
	Mes_SumMoney,
	Mes_SumFp,
	Mes_SumUnit,
	Mes_SumNormalJewel,
	Mes_SumRareJewel,
	Mes_SumSpJewel,
	Mes_SumAuraBook,

	Mes_WarningDialog_DisableFilter = 300,
	Mes_WarningDialog_EnableFilter,
	
	
	FilterIcon_Jewel = 400,
	FilterIcon_Jenny,
	FilterIcon_Fp,
	FilterIcon_BiscuitGem,
	FilterIcon_Unit,
	FilterIcon_PowerUp,
	FilterIcon_Evo,
	FilterIcon_Ability,
	FilterIcon_Skill,
	FilterIcon_Boost,
	FilterIcon_AuraBook,
	
	FilterButton_FilterOn = 450,
	FilterButton_FilterOff,
	
	FilterDialog_TitleLabel = 460,
	FilterDialog_EnterButton,
	FilterDialog_AllFilterOnButton,
	FilterDialog_AllFilterOffButton,
}
