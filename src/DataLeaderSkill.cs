/*
 * Turns a tab-separated leader skill table into LeaderSkill records and parses each skill script
 * into LeaderSkillAssist effects. A script is split on '/' into assists. Each assist is split on a
 * quote into a type/attribute filter and a status list. The status list is split on '&' into
 * parameter/value pairs, held in the parallel lists listParam and listValue. The assists drive the
 * Japanese explanation text, the value labels and IsAssistable, which tests a unit against the
 * filter bit masks and any partner or group condition. The lookup tables are indexed by Param,
 * Condition and Limited values, so their order must match those enums.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リーダースキル定義データ(アセットを直接操作)
/// </summary>
[System.Serializable]
public class LeaderSkillList : MonoBehaviour
{
	/// <summary>
	/// Public field, so Unity serializes the list with this component.
	/// </summary>
	public List<LeaderSkill> leaderSkills;

	/// <summary>
	/// TSVをインポート
	/// </summary>
	public static List<LeaderSkill> Import( string serial )
	{
		// Both globals are read up front because the explanation column is compared with a default
		// text built from them.
		PlayerParamInfo playerParamInfo = GlobalObject.instance.playerParamInfo;
		Dictionary<int, Unit> dicUnit = GlobalObject.instance.units;
		List<LeaderSkill> leaderSkills = new List<LeaderSkill>();
		// Carriage returns are stripped so CRLF files split cleanly. Row 0 is the header, and its
		// column names decide which field each cell fills.
		string[] line = serial.Replace("\r",string.Empty).Split('\n');
		if ( line.Length > 0 )
		{
			string[] keys = line[0].Split('\t');
			for ( int y = 1; y < line.Length; y++ )
			{
				// Blank rows, such as the one after a trailing newline, are skipped instead of
				// adding an empty record.
				if ( line[y] == string.Empty ) continue;
				string[] data = line[y].Split('\t');
				LeaderSkill lp = new LeaderSkill();
				for ( int x = 0; x < data.Length; x++ )
				{
					// Cells beyond the header width are ignored. Missing trailing cells leave
					// their fields at defaults.
					if ( x >= keys.Length ) break;
					string strData = data[x];
					int numData = 0;
					// A non-numeric cell leaves numData at 0, while text fields still take
					// strData.
					try{ numData = int.Parse(strData); }catch{}
					string strCaption;
					switch ( keys[x] )
					{
					case "id": lp.id = numData; break;
					case "series": lp.series = numData; break;
					case "nameJP": lp.nameJP = strData; break;
					case "nameUS": lp.nameUS = strData; break;
					case "script": lp.script = strData; break;
					case "explanation":
						// The default text uses script, condition, condition params and limited as
						// set so far. Those columns must therefore come before explanation in the
						// header, or the comparison uses default values.
						strCaption = LeaderSkill.GetLeaderSkillDefaultExplanation(lp.script,lp.condition,lp.conditionParam,lp.conditionParam2,lp.limited,playerParamInfo,dicUnit);
						// An explanation equal to the generated default is stored empty, so only
						// differing hand-written text is kept.
						lp.explanation = ( strData == strCaption ) ? string.Empty : strData;
						break;
					case "condition": lp.condition = numData; break;
					case "conditionParam": lp.conditionParam = numData; break;
					case "conditionParam2": lp.conditionParam2 = numData; break;
					case "limited": lp.limited = numData; break;
					}
				}
				leaderSkills.Add(lp);
			}
		}
		return leaderSkills;
	}

	public static string GetAssetPath()
	{
		return "Assets/SourceResources/UnitData/LeaderSkillList.prefab";
	}
	
	public static string GetBinName()
	{
		return "&UnitDataBin/LeaderSkillList";
	}
}

/// <summary>
/// リーダースキル効果定義データ
/// </summary>
public class LeaderSkillAssist
{
	/// <summary>
	/// Set at the end of a full parse, or at once for an empty script. It stays false when a status
	/// name is unknown.
	/// </summary>
	public bool enabled;
	/// <summary>
	/// Bit n+1 is set for the nth letter of the filter: 'A' sets bit 1, 'B' sets bit 2. A value of
	/// -1 means every type. IsAssistable tests it against 1 &lt;&lt; unit.type.
	/// </summary>
	public int typeMask;
	/// <summary>
	/// The digit d in the filter sets bit d, so '1' sets bit 1 and '9' sets bit 9. A value of -1
	/// means every attribute.
	/// </summary>
	public int attrMask;
	/// <summary>
	/// Parallel to listValue: entry i of both lists forms one status effect.
	/// </summary>
	public List<Param> listParam = new List<Param>();
	public List<float> listValue = new List<float>();
	public Condition condition;
	public int conditionParam;
	public int conditionParam2;
	public Limited limited;

	/// <summary>
	/// The table stores these as ints that are cast here. conditionNameTable follows this order.
	/// </summary>
	public enum Condition
	{
		None,			//なし
		SelfHpOver,		//自HPが～%以上
		SelfHpUnder,	//自HPが～%以下
		PartnerHpOver,	//他HPが～%以上
		PartnerHpUnder,	//他HPが～%以下
		AttackerCount,	//攻撃者が～体
		DefenderCount,	//防御者が～体
		MapTime,		//マップ開始経過時間が～秒以下
		Partner,		//前衛が
		Group,			//グループが
	}
	public enum Limited
	{
		None,			//限定なし
		ToBoss,			//ボスに対して
		MapHeal,		//マップ中回復無効
	}

	/// <summary>
	/// The order must match paramKeys, paramNames and spriteNames, which are indexed by these
	/// values. Every entry after Msp is a Disable* flag, as IsDisableSkill assumes.
	/// </summary>
	public enum Param
	{
		Atk,
		Def,
		Asp,
		Rsp,
		Range,
		Speed,
		Hp,
		Msp,
		DisablePoison,
		DisableParalyze,
		DisableStun,
		DisableSeal,
		DisableKnockBack,
		DisableDisease,
		DisableAtkDown,
		DisableAspDown,
		DisableDefDown,
		DisableRngDown,
		DisableSpdDown,
		DisableRspDown,
		DisableHpDown,
		DisableParamDown,
	}

	/// <summary>
	/// A status name must equal one of these keys exactly. The index of the match becomes the Param
	/// value.
	/// </summary>
	public static string[] paramKeys = {
		"ATK",
		"DEF",
		"ASP",
		"RSP",
		"RNG",
		"SPD",
		"HP",
		"MSP",
		"DPOISON", // 毒無効
		"DPARALYZE", // 麻痺無効
		"DSTUN", // スタン無効
		"DSEAL", // 封印無効
		"DKNOCKBACK", // ふきとばし無効
		"DDISEASE", // 状態異常無効
		"DATKDOWN", // 攻撃力ダウン無効
		"DASPDOWN", // 攻撃速度ダウン無効
		"DDEFDOWN", // 防御力ダウン無効
		"DRNGDOWN", // 射程ダウン無効
		"DSPDDOWN", // 移動速度ダウン無効
		"DRSPDOWN", // 回復速度ダウン無効
		"DHPDOWN", // HPダウン無効
		"DPARAMDOWN", // パラメータダウン無効
	};
	
	public static string[] paramNames = {
		"攻撃力",
		"防御力",
		"攻撃速度",
		"回復速度",
		"射程",
		"移動速度",
		"HP",
		"発動SP",
		"毒を無効化",
		"麻痺を無効化",
		"スタンを無効化",
		"封印を無効化",
		"吹き飛ばしを無効化",
		"状態異常を無効化",
		"攻撃力ダウンを無効化",
		"攻撃速度ダウンを無効化",
		"防御力ダウンを無効化",
		"射程ダウンを無効化",
		"移動速度ダウンを無効化",
		"回復速度ダウンを無効化",
		"HPダウンを無効化",
		"パラメータダウンを無効化"
	};

	public static string[] spriteNames = {
		// リーダースキル画面
		"status_icon_s_2",	// 攻撃力
		"status_icon_s_6",	// 防御力
		"status_icon_s_3",	// 攻撃速度
		"status_icon_s_5",	// 回復速度
		"status_icon_s_4",	// 射程
		"status_icon_s_7",	// 移動速度
		"status_icon_s_1",	// HP
		"status_icon_s_8",	// 発動SP
		"status_icon_s_19",	// 毒を無効化
		"status_icon_s_20",	// 麻痺を無効化
		"status_icon_s_21",	// スタンを無効化
		"status_icon_s_22",	// 封印を無効化
		"status_icon_s_23",	// 吹き飛ばしを無効化
		"status_icon_s_18",	// 状態異常を無効化
		"status_icon_s_13",	// 攻撃力ダウンを無効化
		"status_icon_s_24",	// 攻撃速度ダウンを無効化
		"status_icon_s_14",	// 防御力ダウンを無効化
		"status_icon_s_15",	// 射程ダウンを無効化
		"status_icon_s_25",	// 移動速度ダウンを無効化
		"status_icon_s_17",	// 回復速度ダウンを無効化
		"status_icon_s_12",	// HPダウンを無効化
		"status_icon_s_16",	// パラメータダウンを無効化
	};

	public static string[] conditionNameTable = {
		"条件なし",
		"後衛HPがｘ％以上",
		"後衛HPがｘ％以下",
		"前衛HPがｘ％以上",
		"前衛HPがｘ％以下",
		"敵がｘ体",
		"味方がｘ体",
		"マップ開始ｘ秒",
		"前衛がｘ",
		"グループがｘ"
	};

	public static string[] limitedNameTable = {
		"限定なし",
		"ボスに対して",
		"ﾏｯﾌﾟHP回復無効",
	};

	// 無効化系のパラメータかどうか
	public static bool IsDisableSkill( Param param )
	{
		// Msp is 7, so every larger Param value is a Disable* entry.
		return 7 < (int)param;
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public LeaderSkillAssist( string script, Condition condition,  int param1, int param2, Limited limited )
	{
		listParam.Clear();
		listValue.Clear();
		if ( script == string.Empty )
		{
			enabled = true;
			return;
		}
		int keyPos0 = script.IndexOf('*');
		int keyPos1 = script.IndexOf('+');
		int keyPos2 = script.IndexOf('-');
		// The filter quote is only looked for before the largest first position of '*', '+' or
		// '-'. For "A2'ATK*1.2&DEF+10", '*' is at 6 and '+' at 14, so the first 14 characters are
		// searched.
		int firstPos = Mathf.Max(keyPos0,keyPos1,keyPos2);
		string strFilter = script;
		if ( 0 < firstPos ) strFilter = script.Substring(0,firstPos);
		string strTypeAttr, strStatus;
		// Text before the quote is the filter, and text after it is the status list. With no
		// quote, the whole script is the status list and no filter applies. The example gives
		// filter "A2" and status list "ATK*1.2&DEF+10".
		int firstFilterPos = strFilter.IndexOf('\'');
		if ( firstFilterPos < 0 )
		{
			strTypeAttr = string.Empty;
			strStatus = script;
		}
		else
		{
			strTypeAttr = strFilter.Substring(0,firstFilterPos);
			strStatus = script.Substring(firstFilterPos+1);
		}
		int ichr = 0;
		while ( ichr < strTypeAttr.Length )
		{
			char chr = strTypeAttr[ichr++]; 
			if ( 'A' <= chr && chr <= 'Z' )
			{
				// 'A' maps to bit 1, so "A2" gives typeMask 2. The & 31 keeps the shift within an
				// int, and characters other than letters and digits are ignored.
				typeMask |= ( 1 << ( ( 1 + chr - 'A' ) & 31 ) );
			}
			if ( '1' <= chr && chr <= '9' )
			{
				// '2' maps to bit 2, giving attrMask 4 in the example.
				attrMask |= ( 1 << ( ( 1 + chr - '1' ) & 31 ) );
			}
		}
		// With no letter or digit in the filter, both masks get all bits, so every unit passes the
		// filter test.
		if ( typeMask == 0 && attrMask == 0 )
		{
			typeMask = -1;
			attrMask = -1;
		}
		// Walks the status list one '&'-separated item at a time. Empty items are skipped, and the
		// loop ends after the item with no '&' after it.
		while (true)
		{
			string strItem;
			int firstStatusPos = strStatus.IndexOf('&');
			if ( firstStatusPos < 0 )
			{
				strItem = strStatus;
			}
			else
			{
				strItem = strStatus.Substring(0,firstStatusPos);
				strStatus = strStatus.Substring(firstStatusPos+1);
			}
			if ( strItem != string.Empty )
			{
				keyPos0 = strItem.IndexOf('*');
				keyPos1 = strItem.IndexOf('+');
				keyPos2 = strItem.IndexOf('-');
				// The name ends at the operator: "DEF+10" gives name DEF and value text "10". An
				// item with no operator keeps the value 0.
				firstPos = Mathf.Max(keyPos0,keyPos1,keyPos2);
				string strStatusName = strItem;
				string strStatusValue = string.Empty;
				if ( 0 <= firstPos )
				{
					strStatusName = strItem.Substring(0,firstPos);
					strStatusValue = strItem.Substring(firstPos+1);
				}
				int firstListIndex = listParam.Count;
				// A -1 placeholder is added to both lists so the slot exists before the name
				// lookup fills it.
				listParam.Add((Param)(-1));
				listValue.Add(0f);
				listParam[firstListIndex] = (Param)(-1);
				for ( int istatus = 0; istatus < paramKeys.Length; istatus++ )
				{
					if ( paramKeys[istatus] == strStatusName )
					{
						listParam[firstListIndex] = (Param)istatus;
						break;
					}
				}
				if ( (int)listParam[firstListIndex] < 0 )
				{
					// An unknown name stops parsing at once. enabled stays false, the -1
					// placeholder stays in listParam, and CreateAssists drops this assist.
					return;
				}
				float numStatusValue = 0f;
				float fraction = 0f;
				// Parses digits by hand. Digits before a '.' shift the total by ten, and each
				// digit after it adds fraction times itself, with fraction shrinking tenfold.
				// "1.2" gives 1, then 1 + 0.1 × 2 = 1.2. Characters other than digits and '.' are
				// ignored.
				for ( int istatus = 0; istatus < strStatusValue.Length; istatus++ )
				{
					if ( '0' <= strStatusValue[istatus] && strStatusValue[istatus] <= '9' )
					{
						int number = strStatusValue[istatus] - '0';
						if ( fraction == 0f )
						{
							numStatusValue = numStatusValue * 10 + number;
						}
						else
						{
							numStatusValue += fraction * number;
							fraction *= 0.1f;
						}
					}
					if ( strStatusValue[istatus] == '.' ) fraction = 0.1f;
				}
				// Any '-' in the item negates the value, so "SPD-5" stores -5. '*' and '+' keep it
				// positive.
				if ( 0 <= keyPos2 ) numStatusValue = -numStatusValue;
				listValue[firstListIndex] = numStatusValue;
			}
			if ( firstStatusPos < 0 ) break;
		}
		// The condition and limited values are stored only on this path, after every item has
		// parsed.
		this.condition = condition;
		this.conditionParam = param1;
		this.conditionParam2 = param2;
		this.limited = limited;
		enabled = true;
	}

	/// <summary>
	/// 個数を取得
	/// </summary>
	public int GetParamCount()
	{
		// Uses the shorter list length so callers indexing by this count stay inside both lists.
		return System.Math.Min(listParam.Count,listValue.Count);
	}

	/// <summary>
	/// ステータス効果の数値文字列取得
	/// </summary>
	public string GetParamValueText( int index = 0 )
	{
		if ( index >= listParam.Count || index >= listValue.Count )
		{
			return string.Empty;
		}
		// Disable* effects have no number. Def, Asp, Rsp, Range, Speed and Msp show a sign: 10
		// gives "+10" and -5 gives "-5". Atk, Hp and any other value show a multiplier: 1.2 gives
		// "1.2倍に".
		switch ( listParam[index] )
		{
		case Param.DisablePoison:
		case Param.DisableParalyze:
		case Param.DisableStun:
		case Param.DisableSeal:
		case Param.DisableKnockBack:
		case Param.DisableDisease:
		case Param.DisableAtkDown:
		case Param.DisableAspDown:
		case Param.DisableDefDown:
		case Param.DisableRngDown:
		case Param.DisableSpdDown:
		case Param.DisableRspDown:
		case Param.DisableHpDown:
		case Param.DisableParamDown:
			return string.Empty;
		case Param.Def:
		case Param.Asp:
		case Param.Rsp:
		case Param.Range:
		case Param.Speed:
		case Param.Msp:
			if ( listValue[index] >= 0f ) {
				return string.Format("+{0}",listValue[index]);
			} else {
				return string.Format("-{0}",-listValue[index]);
			}
		default:
			return string.Format("{0}倍に",listValue[index]);
		}
	}
	/// <summary>
	/// Same rules as GetParamValueText, but the multiplier is written "x1.2".
	/// </summary>
	public string GetParamValueTextAtDeckIcon( int index = 0 )
	{
		if ( index >= listParam.Count || index >= listValue.Count )
		{
			return string.Empty;
		}
		switch ( listParam[index] )
		{
		case Param.DisablePoison:
		case Param.DisableParalyze:
		case Param.DisableStun:
		case Param.DisableSeal:
		case Param.DisableKnockBack:
		case Param.DisableDisease:
		case Param.DisableAtkDown:
		case Param.DisableAspDown:
		case Param.DisableDefDown:
		case Param.DisableRngDown:
		case Param.DisableSpdDown:
		case Param.DisableRspDown:
		case Param.DisableHpDown:
		case Param.DisableParamDown:
			return string.Empty;
		case Param.Def:
		case Param.Asp:
		case Param.Rsp:
		case Param.Range:
		case Param.Speed:
		case Param.Msp:
			if ( listValue[index] >= 0f ) {
				return string.Format("+{0}",listValue[index]);
			} else {
				return string.Format("-{0}",-listValue[index]);
			}
		default:
			return string.Format("x{0}",listValue[index]);
		}
	}

	public static List<LeaderSkillAssist> CreateAssists( string script, int condition, int param1, int param2, int limited )
	{
		// Casts the table's int codes to the enums; values outside them pass through as undefined
		// enum values.
		return CreateAssists(script,(LeaderSkillAssist.Condition)condition,param1,param2,(LeaderSkillAssist.Limited)limited);
	}
	
	/// <summary>
	/// Builds one assist per non-empty '/'-separated segment, all sharing the same condition and
	/// limited values, and leaves out any whose parse failed. "ATK*1.2/DEF+10" gives two assists.
	/// </summary>
	public static List<LeaderSkillAssist> CreateAssists( string script, LeaderSkillAssist.Condition condition,  int param1, int param2, LeaderSkillAssist.Limited limited )
	{
		List<LeaderSkillAssist> listAssist = new List<LeaderSkillAssist>();
		while (true)
		{
			string strItem;
			int nextSplitIndex = script.IndexOf('/');
			if ( nextSplitIndex < 0 )
			{
				strItem = script;
			}
			else
			{
				strItem = script.Substring(0,nextSplitIndex);
				script = script.Substring(nextSplitIndex+1);
			}
			if ( strItem != string.Empty )
			{
				LeaderSkillAssist ass = new LeaderSkillAssist(strItem, condition, param1, param2, limited);
				if ( ass.enabled ) listAssist.Add(ass);
			}
			if ( nextSplitIndex < 0 ) break;
		}
		return listAssist;
	}

	/// <summary>
	/// 条件テキストを生成
	/// </summary>
	public static string GetConditionText( PlayerParamInfo playerParamInfo, int conditionType, int param1, int param2, Dictionary<int, Unit> units )
	{
		return GetConditionText(playerParamInfo,(Condition)conditionType,param1,param2,units);
	}

	/// <summary>
	/// 条件テキストを生成
	/// </summary>
	public static string GetConditionText( PlayerParamInfo playerParamInfo, Condition conditionType, int param1, int param2, Dictionary<int, Unit> units )
	{
		// Condition.None and undefined values yield an empty string, which the explanation treats
		// as no condition.
		string conditionText = string.Empty;
		switch ( conditionType )
		{
		case Condition.None:
			break;
		case Condition.SelfHpOver:
			conditionText = string.Format("後衛HPが{0}%以上の時",param1);
			break;
		case Condition.SelfHpUnder:
			conditionText = string.Format("後衛HPが{0}%以下の時",param1);
			break;
		case Condition.PartnerHpOver:
			conditionText = string.Format("前衛HPが{0}%以上の時",param1);
			break;
		case Condition.PartnerHpUnder:
			conditionText = string.Format("前衛HPが{0}%以下の時",param1);
			break;
		case Condition.AttackerCount:
			// A param2 of 0 means an exact count. Otherwise param1 to param2 is a range: 2 and 4
			// give "敵が2～4体の時".
			if ( param2 == 0 ) conditionText = string.Format("敵が{0}体の時",param1);
			else conditionText = string.Format("敵が{0}～{1}体の時",param1,param2);
			break;
		case Condition.DefenderCount:
			if ( param2 == 0 ) conditionText = string.Format("味方が{0}体の時",param1);
			else conditionText = string.Format("味方が{0}～{1}体の時",param1,param2);
			break;
		case Condition.MapTime:
			conditionText = string.Format("マップ開始{0}秒まで",param1);
			break;
		case Condition.Partner:
			string strPartner1 = "???";
			string strPartner2 = "???";
			// Unit ids are looked up in the passed dictionary. A missing id or null unit shows
			// "???".
			if ( units.ContainsKey( param1 ) == true )
			{
				Unit p = units[param1];
				if ( p != null ) strPartner1 = p.nameJP;
			}
			if ( units.ContainsKey( param2 ) == true )
			{
				Unit p = units[param2];
				if ( p != null ) strPartner2 = p.nameJP;
			}
			// Two positive ids list both names. One positive id shows only that name, and none
			// shows "???".
			if ( param1 > 0 && param2 > 0 ) conditionText = string.Format("前衛が{0}または{1}の時",strPartner1,strPartner2);
			else {
				string strPartner = "???";
				if ( param1 > 0 ) { strPartner = strPartner1; }
				else if ( param2 > 0 ) { strPartner = strPartner2; }
				conditionText = string.Format("前衛が{0}の時",strPartner);
			}
			break;
		case Condition.Group:
			// Non-positive group ids are passed as -1. When neither id is positive, the text for
			// param1's -1 lookup is shown.
			string strGroup1 = playerParamInfo.GetGroupNamesJP( param1 <= 0 ? -1 : param1 );
			string strGroup2 = playerParamInfo.GetGroupNamesJP( param2 <= 0 ? -1 : param2 );
			if ( param1 > 0 && param2 > 0 ) conditionText = string.Format("グループが{0}または{1}の時",strGroup1,strGroup2);
			else {
				string strGroup = string.Empty;
				if ( param1 > 0 ) { strGroup = strGroup1; }
				else if ( param2 > 0 ) { strGroup = strGroup2; }
				else { strGroup = strGroup1; }
				conditionText = string.Format("グループが{0}の時",strGroup);
			}
			break;
		}
		return conditionText;
	}

	/// <summary>
	/// リーダースキル解説文字列JP取得
	/// </summary>
	public string GetLeaderSkillExplanationJP( PlayerParamInfo playerParamInfo, Dictionary<int, Unit> units )
	{
		if ( enabled == false )
		{
			return "スクリプトエラー";
		}
		// An empty script leaves both masks at 0, so the text is empty.
		if ( typeMask == 0 && attrMask == 0 )
		{
			return string.Empty;
		}
		string strResult = string.Empty;
		// The sentence is built as the condition, then the filter plus "の", then each effect.
		// Effects are joined by "、", with "する" after the last. Atk 1.2 with no condition or filter
		// gives "攻撃力を1.2倍にする".
		string strCondition = GetConditionText(playerParamInfo,this.condition,this.conditionParam,this.conditionParam2,units);
		string filterText = playerParamInfo.MakeFilterText(typeMask,attrMask);
		if ( strCondition != string.Empty ) strResult = strCondition;
		if ( filterText != string.Empty ) strResult += filterText + "の";
		int paramCount = GetParamCount();
		for ( int i = 0; i < paramCount; i++ )
		{
			// Every listParam entry is a valid index here, because an assist with an unknown name
			// returned above as disabled.
			string strstatus = paramNames[(int)listParam[i]];
			string strvalue = GetParamValueText(i);
			switch ( listParam[i] )
			{
			case Param.DisablePoison:
			case Param.DisableParalyze:
			case Param.DisableStun:
			case Param.DisableSeal:
			case Param.DisableKnockBack:
			case Param.DisableDisease:
			case Param.DisableAtkDown:
			case Param.DisableAspDown:
			case Param.DisableDefDown:
			case Param.DisableRngDown:
			case Param.DisableSpdDown:
			case Param.DisableRspDown:
			case Param.DisableHpDown:
			case Param.DisableParamDown:
				// Disable* effects carry no value, so only the name and the joiner are appended.
				strResult = string.Format("{0}{1}{2}",strResult,strstatus,( i < paramCount-1 ) ? "、" : "する");
				break;
			default:
				strResult = string.Format("{0}{1}を{2}{3}",strResult,strstatus,strvalue,( i < paramCount-1 ) ? "、" : "する");
				break;
			}
		}
		return strResult;
	}

	/// <summary>
	/// リーダースキル解説文字列US取得
	/// </summary>
	public string GetLeaderSkillExplanationUS( PlayerParamInfo playerParamInfo )
	{
		if ( enabled == false )
		{
			return "Script Error";
		}
		return "Not implemented";
	}

	/// <summary>
	/// ユニットがリーダースキルアシストの条件に合致するかどうか
	/// </summary>
	public static bool IsAssistable( LeaderSkillAssist assist, Unit unit )
	{
		// The filter passes if the unit's attr, type or type2 bit is set; one match is enough.
		// type2 counts only when positive. With typeMask 2, a unit of type 1 passes.
		bool attr = ( ( assist.attrMask & ( 1 << unit.attr ) ) != 0 );
		bool type = ( ( assist.typeMask & ( 1 << unit.type ) ) != 0 );
		bool type2 = ( 0 < unit.type2 && ( assist.typeMask & ( 1 << unit.type2 ) ) != 0 );

		if ( attr || type || type2 )
		{
			// After the filter, only Partner and Group conditions are checked here; any other
			// condition returns true.
			if ( assist.condition == LeaderSkillAssist.Condition.Partner )
			{
				int param1 = assist.conditionParam;
				int param2 = assist.conditionParam2;
				bool partner1 = false;
				bool partner2 = false;
				// With no positive id the condition cannot match.
				if ( param1 <= 0 && param2 <= 0 )
				{
					return false;
				}
				if ( GlobalObject.instance != null )
				{
					if ( param1 > 0 )
					{
						Unit partnerUnit = GlobalObject.instance.GetUnit(param1);
						// Partners are matched by Japanese name, not id. Without
						// GlobalObject.instance, neither partner matches.
						partner1 = ( unit.nameJP == partnerUnit.nameJP );
					}
					if ( param2 > 0 )
					{
						Unit partnerUnit = GlobalObject.instance.GetUnit(param2);
						partner2 = ( unit.nameJP == partnerUnit.nameJP );
					}
				}
				return partner1 || partner2;
			}
			else if ( assist.condition == LeaderSkillAssist.Condition.Group )
			{
				int param1 = assist.conditionParam;
				int param2 = assist.conditionParam2;
				bool group1 = false;
				bool group2 = false;
				if ( param1 <= 0 && param2 <= 0 )
				{
					return false;
				}
				// The unit passes if it belongs to either positive group id.
				if ( param1 > 0 && unit.IsExistGroup( param1 ) )
				{
					group1 = true;
				}
				if ( param2 > 0 && unit.IsExistGroup( param2 ) )
				{
					group2 = true;
				}
				return group1 || group2;
			}
			return true;
		}
		return false;
	}
}
