/*
 * Fills a mission button's limit panel from the mission's DungeonLimitedList, after the base class
 * has set the common mission data. SetLimitedData runs six setters that each scan the same list on
 * their own and write only their own widgets. The category setters check for an entry with
 * GetLimitedEnabled and show dash placeholders when there is none. Bit flags in Type and Attr
 * entries become index lists that pick sprite names from the two string arrays, with one icon
 * shown per set flag. Display text comes from the home string list on GlobalObject.instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class HunterMissionLimitedMissionButton : HunterMissionMissionButtonBase
{
	/// <summary>
	/// 制限タイトル名.
	/// </summary>
	[SerializeField]
	UILabel m_limitedCheckTypeLabel;
	/// <summary>
	/// ボタンの三分割のUIのルートオブジェクト.
	/// </summary>
	[SerializeField]
	GameObject m_limitedTypeIconRoot;
	/// <summary>
	///  テキスト表記.
	/// </summary>
	[SerializeField]
	UILabel m_limitedTypeIconLabel;
	/// <summary>
	/// アイコンのリスト.
	/// </summary>
	[SerializeField]
	List<UISprite> m_limitedTypeIconList = new List<UISprite>();

	/// <summary>
	/// Index i is the sprite for index i returned by GetTypeList, so the order must follow UnitType
	/// from Fighter to Load; the six entries cover indices 0 to 5.
	/// </summary>
	string[] limitedIconTypeNames = new string[]{"Type1_Fighter","Type2_Sniper","Type3_Tanker","Type4_Healer","Type5_Wizard","Type6_Lord"};


	/// <summary>
	/// Sprite names for GetAulaTypeList results 0 to 6, in the order of UnitAttr from Enhancer to
	/// Unattributed.
	/// </summary>
	string[] limitedIconAttrNames = new string[]{"Nen1_Ky","Nen2_He","Nen3_Ho","Nen4_Gu","Nen5_So","Nen6_To","Nen7_Mu"};

	/// <summary>
	/// ボタンの三分割のUIのルートオブジェクト.
	/// </summary>
	[SerializeField]
	GameObject m_limitedAulaTypeIconRoot;
	/// <summary>
	///  テキスト表記.
	/// </summary>
	[SerializeField]
	UILabel m_limitedAulaTypeLabel;
	/// <summary>
	/// アイコンのリスト.
	/// </summary>
	[SerializeField]
	List<UISprite> m_limitedAulaTypeIconList = new List<UISprite>();

	/// <summary>
	/// コストラベル.
	/// </summary>
	[SerializeField]
	UILabel m_limitedCostLabel;
	/// <summary>
	/// レアリティのラベル.
	/// </summary>
	[SerializeField]
	UILabel m_limitedRareLabel;
	
	/// <summary>
	/// 様々なアイコンの種類.
	/// </summary>
	public enum UnitType{
		/// <summary>
		/// Flags start at 0x02, so bit 0x01 is never decoded; one Type entry's data can hold
		/// several flags, e.g. 0x0A is Fighter plus Tanker.
		/// </summary>
		Fighter = 0x02,
		Sniper = 0x04,
		Tanker = 0x08,
		Healer = 0x010,
		Wizard = 0x020,
		Load = 0x040,
	}

	/// <summary>
	/// アウラタイプ.
	/// </summary>
	public enum UnitAttr{
		/// <summary>
		/// Same layout as UnitType with one more flag; e.g. 0x84 decodes to Transmuter and
		/// Unattributed, indices 1 and 6.
		/// </summary>
		Enhancer = 0x02,
		Transmuter = 0x04,
		Emitter = 0x08,
		Conjurer = 0x010,
		Manipulator = 0x020,
		Specialist = 0x040,
		Unattributed = 0x080,
	}

	/// <summary>
	/// 制限のダブルネームの値
	/// </summary>
	[SerializeField]
	UILabel m_limitedDoubleUnitLabel;

	/// <summary>
	/// テキストフォーマット.
	/// </summary>
	static readonly string TYPE_HEADER = "{0}";
	static readonly string AULATYPE_HEADER = "{0}";

	/// <summary>
	/// GlobalObject.instance のショートカット.
	/// </summary>
	GlobalObject go
	{
		get{
			return GlobalObject.instance;
		}
	}

	/// <summary>
	/// 設定を行います.
	/// </summary>
	/// <param name="data"></param>
	/// <param name="nowMapCount"></param>
	public override void SetMissionData(HunterMissionData data, int nowMapCount)
	{
		// The base call runs first so the common mission fields are set before the limit panel.
		base.SetMissionData(data, nowMapCount);

		SetLimitedData(data.limitedData);
	}

	/// <summary>
	/// 設定.
	/// </summary>
	void SetLimitedData(DungeonLimitedList data)
	{
		// Each setter reads the list independently, so the order of these calls does not change
		// the result.
		SetMultiLimitCheck(data);
		SetLimitedType(data);
		SetLimitedCost(data);
		SetLimitedRare(data);
		SetLimitedAulaType(data);
		SetLimitedDoubleUnit(data);
	}

	/// <summary>
	/// 制限チェックを複数存在するかチェック.
	/// </summary>
	/// <param name="data"></param>
	void SetMultiLimitCheck(DungeonLimitedList data)
	{
		// カウントを行う(制限なしのデータは除く.)
		var divCount = data.dataList.Count;

		// An entry with category None is not counted as a limit; e.g. entries None and Cost give
		// divCount 1.
		if(data.dataList.Find(d => d.category == (int)DungeonLimitedCategory.None) != null)
		{
			divCount -= 1;
		}

		string msg = string.Empty;
		// Zero limits shows the "none" text, exactly one shows that category's title, and two or
		// more show the "multi" text.
		if(divCount == 0)
		{
			msg = go.homeStringList.GetString(HomeHunterMissionEnum.Button_LimitTypeNone);
		}
		else if(divCount == 1)
		{
			msg = GetCategoryString((DungeonLimitedCategory)data.dataList[0].category);
		}
		else
		{
			msg = go.homeStringList.GetString(HomeHunterMissionEnum.Button_LimitTypeMulti);
		}
		m_limitedCheckTypeLabel.text = string.Format(TYPE_HEADER, msg);
	}

	/// <summary>
	/// Maps a category to its title string; a category with no case here, such as DoubleCharacter,
	/// gets the no-title string.
	/// </summary>
	string GetCategoryString(DungeonLimitedCategory type)
	{
		switch(type)
		{
			case DungeonLimitedCategory.Type:
				return go.homeStringList.GetString(HomeHunterMissionEnum.Button_LimitedCategoryType);
			case DungeonLimitedCategory.Cost:
				return go.homeStringList.GetString(HomeHunterMissionEnum.Button_LimitedCategoryCost);
			case DungeonLimitedCategory.Attr:
				return go.homeStringList.GetString(HomeHunterMissionEnum.Button_LimitedCategoryAttr);
			case DungeonLimitedCategory.Rare:
				return go.homeStringList.GetString(HomeHunterMissionEnum.Button_LimitedCategoryRare);
		}
		return go.homeStringList.GetString(HomeHunterMissionEnum.Button_LimitedCategoryNoTitle);
	}

	/// <summary>
	/// 対象のカテゴリが対象かどうか
	/// </summary>
	/// <returns><c>true</c>, if limited enabled was gotten, <c>false</c> otherwise.</returns>
	/// <param name="data">Data.</param>
	bool GetLimitedEnabled(DungeonLimitedList data, DungeonLimitedCategory type)
	{
		// Returns true at the first matching entry, so duplicate entries of a category make no
		// difference.
		foreach(var d in data.dataList)
		{
			if(d.category == (int)type)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 制限ユニットの設定.
	/// </summary>
	void SetLimitedType(DungeonLimitedList data)
	{
		var enabled = GetLimitedEnabled(data, DungeonLimitedCategory.Type);
		if(!enabled)
		{
			// Without a type limit the label shows dashes and every type icon is hidden.
			m_limitedTypeIconLabel.text = string.Format(TYPE_HEADER, "- - - - - - - - - -");
			foreach(var i in m_limitedTypeIconList)
			{
				i.gameObject.SetActive(false);
			}
			return;
		}
		m_limitedTypeIconLabel.text = string.Format(TYPE_HEADER, string.Empty);

		var type = GetTypeList(data);
		// Icons past the number of decoded flags are hidden; flags beyond the number of icons get
		// no icon.
		for(var i = 0; i < m_limitedTypeIconList.Count; ++i)
		{
			
			if(i >= type.Count)
			{
				m_limitedTypeIconList[i].gameObject.SetActive(false);
			}
			else
			{
				m_limitedTypeIconList[i].gameObject.SetActive(true);

				m_limitedTypeIconList[i].spriteName = limitedIconTypeNames[type[i]];
			}
		}
	}

	/// <summary>
	/// リストに入っているデータから有効化されているリストを格納して返却.
	/// * アプリに合わせて変更.
	/// </summary>
	/// <returns>The type list.</returns>
	/// <param name="list">List.</param>
	List<int> GetTypeList(DungeonLimitedList list)
	{
		var re = new List<int>();

		// タイプ制限を取得するため.
		var data = 0;
		// Only the first Type entry is read; if there is none, data stays 0 and an empty list
		// comes back.
		foreach(var d in list.dataList)
		{
			if(d.category == (int)DungeonLimitedCategory.Type)
			{
				data = d.data;
				break;
			}
		}

		int u1 = (int)UnitType.Fighter;
		int u2 = (int)UnitType.Sniper;
		int u3 = (int)UnitType.Tanker;
		int u4 = (int)UnitType.Healer;
		int u5 = (int)UnitType.Wizard;
		int u6 = (int)UnitType.Load;

		// Each test needs its whole flag set, and indices are added in fixed order, so data 0x0A
		// gives [0, 2] and the sprites Type1_Fighter and Type3_Tanker.
		if((data & u1) == u1)
		{
			re.Add(0);
		}
		if((data & u2) == u2)
		{
			re.Add(1);
		}
		if((data & u3) == u3)
		{
			re.Add(2);
		}
		if((data & u4) == u4)
		{
			re.Add(3);
		}
		if((data & u5) == u5)
		{
			re.Add(4);
		}
		if((data & u6) == u6)
		{
			re.Add(5);
		}
		return re;
	}

	/// <summary>
	/// コスト制限の設定.
	/// </summary>
	/// <param name="data"></param>
	void SetLimitedCost(DungeonLimitedList data)
	{
		var enabled = GetLimitedEnabled(data, DungeonLimitedCategory.Cost);

		if(!enabled)
		{
			// Dash placeholder when the list has no cost limit.
			m_limitedCostLabel.text = string.Format("{0}{1}","- - - - -", string.Empty);
			return;
		}

		foreach(var d in data.dataList)
		{
			if(d.category == (int)DungeonLimitedCategory.Cost)
			{
				// Shows the value and then the sign text; e.g. data 30 with AndLess gives "30"
				// followed by the less-or-equal string.
				m_limitedCostLabel.text = string.Format("{0}{1}", d.data, GetSignString((DungeonLimitedSign)d.sign));
				break;
			}
		}
	}

	/// <summary>
	/// レアリティ制限の設定.
	/// </summary>
	void SetLimitedRare(DungeonLimitedList data)
	{
		var enabled = GetLimitedEnabled(data, DungeonLimitedCategory.Rare);

		if(!enabled)
		{
			m_limitedRareLabel.text = string.Format("{0}{1}","- - -", string.Empty);
			return;
		}

		foreach(var d in data.dataList)
		{
			// The number shown is data minus one after a yellow star written with colour markup;
			// e.g. data 5 with AndOver shows ★4 followed by the greater-or-equal string.
			if(d.category == (int)DungeonLimitedCategory.Rare)
			{
				// 記号の前の黄色い星は固定.
				m_limitedRareLabel.text = string.Format("[fcff27]★[ffffff]{0}{1}", d.data -1, GetSignString((DungeonLimitedSign)d.sign));
			}
		}
	}

	/// <summary>
	/// 属性制限の設定.
	/// </summary>
	/// <param name="data"></param>
	void SetLimitedAulaType(DungeonLimitedList data)
	{
		var enabled = GetLimitedEnabled(data, DungeonLimitedCategory.Attr);
		if(!enabled)
		{
			m_limitedAulaTypeLabel.text = string.Format(AULATYPE_HEADER, "- - - - - - - - - -");
			foreach(var i in m_limitedAulaTypeIconList)
			{
				i.gameObject.SetActive(false);
			}
			return;
		}
		m_limitedAulaTypeLabel.text = string.Format(AULATYPE_HEADER, string.Empty);
		
		// Decoding works as in the type panel, but with seven possible flags and the attribute
		// sprite names.
		var type = GetAulaTypeList(data);
		for(var i = 0; i < m_limitedAulaTypeIconList.Count; ++i)
		{
			if(i >= type.Count)
			{
				m_limitedAulaTypeIconList[i].gameObject.SetActive(false);
			}
			else
			{
				m_limitedAulaTypeIconList[i].gameObject.SetActive(true);

				m_limitedAulaTypeIconList[i].spriteName = limitedIconAttrNames[type[i]];
			}
		}
	}

	/// <summary>
	/// 設定されているアウラタイプを取得.
	/// </summary>
	List<int> GetAulaTypeList(DungeonLimitedList list)
	{
		var re = new List<int>();
		var data = 0;
		// Only the first Attr entry is read; with none, data stays 0 and no attribute icon is
		// shown.
		foreach(var d in list.dataList)
		{
			if(d.category == (int)DungeonLimitedCategory.Attr)
			{
				data = d.data;
				break;
			}
		}

		int u1 = (int)UnitAttr.Enhancer;
		int u2 = (int)UnitAttr.Transmuter;
		int u3 = (int)UnitAttr.Emitter;
		int u4 = (int)UnitAttr.Conjurer;
		int u5 = (int)UnitAttr.Manipulator;
		int u6 = (int)UnitAttr.Specialist;
		int u7 = (int)UnitAttr.Unattributed;
		
		if((data & u1) == u1)
		{
			re.Add(0);
		}
		if((data & u2) == u2)
		{
			re.Add(1);
		}
		if((data & u3) == u3)
		{
			re.Add(2);
		}
		if((data & u4) == u4)
		{
			re.Add(3);
		}
		if((data & u5) == u5)
		{
			re.Add(4);
		}
		if((data & u6) == u6)
		{
			re.Add(5);
		}
		if((data & u7) == u7)
		{
			re.Add(6);
		}
		return re;
	}

	/// <summary>
	/// 符号を表す文字列.
	/// </summary>
	/// <returns>The sign.</returns>
	string GetSignString(DungeonLimitedSign sign)
	{
		// Signs without a case here fall back to the no-title string.
		switch(sign)
		{
			case DungeonLimitedSign.Equal:
				return go.homeStringList.GetString(HomeHunterMissionEnum.Button_Equal);
			case DungeonLimitedSign.AndOver:
				return go.homeStringList.GetString(HomeHunterMissionEnum.Button_GreaterEqual);
			case DungeonLimitedSign.AndLess:
				return go.homeStringList.GetString(HomeHunterMissionEnum.Button_LessEqual);
		}
		return go.homeStringList.GetString(HomeHunterMissionEnum.Button_LimitedCategoryNoTitle);
	}

	/// <summary>
	/// 制限の値を設定.
	/// </summary>
	void SetLimitedDoubleUnit(DungeonLimitedList data)
	{
		// With no DoubleCharacter entry the label shows the Enable text.
		var enabled = GetLimitedEnabled(data, DungeonLimitedCategory.DoubleCharacter);
		if(!enabled)
		{
			m_limitedDoubleUnitLabel.text = go.homeStringList.GetString(HomeHunterMissionEnum.Button_Enable);
			return;
		}

		foreach(var d in data.dataList)
		{
			if(d.category == (int)DungeonLimitedCategory.DoubleCharacter)
			{
				// Data 1 switches the label to the Disable text; any other value keeps Enable.
				enabled = d.data == 1;
				break;
			}
		}

		m_limitedDoubleUnitLabel.text = go.homeStringList.GetString(enabled ? HomeHunterMissionEnum.Button_Disable : HomeHunterMissionEnum.Button_Enable);
	}

	/// <summary>
	/// The button height is the vertical local scale of the panel size object.
	/// </summary>
	protected override float OnButtonHeightSize()
	{
		return m_panelFieldSizeObject.transform.localScale.y;
	}
}
