/*
 * Fills one phase of a friend-summon frame: the slot number sprite, the user name, two unit-name
 * lines, the deck icon and the ability icons. Name colour is yellow for a double-character main
 * and white otherwise.
 */
using UnityEngine;

public class SummonFriendFrameInOut : MonoBehaviour
{
	const string NAME_NUMBER_SPRITE = "FA_text";

	[SerializeField]
	UILabel m_UserName;
	[SerializeField]
	UILabel m_UnitName1st;
	[SerializeField]
	UILabel m_UnitName2nd;
	[SerializeField]
	UISprite m_NumberSprite;

	[SerializeField]
	SubDeckIcon m_DeckIcon;
	[SerializeField]
	AbilityIconManager m_AbilityManager;

	public void SetMember( UserInfo friendInfo, int number )
	{
		// Slot number is clamped to 1..3, so number 5 picks "FA_text3" and 0 picks "FA_text1".
		m_NumberSprite.spriteName = NAME_NUMBER_SPRITE + Mathf.Clamp( number, 1, 3 );
		m_NumberSprite.MakePixelPerfect();
		m_UserName.text = friendInfo.name;

		var global = GlobalObject.instance;
		var unit = global.GetUnit( friendInfo.unitId );
		float unitName1stA = 1.0f;
		float unitName2ndA = 1.0f;
		{
			// The labels' current alpha is saved so the colour change below keeps any fade applied
			// to them.
			Color color = m_UnitName1st.color;
			unitName1stA = color.a;
			unitName2ndA = m_UnitName2nd.color.a;
		}

		if( unit.IsDoubleCharacterMain )
		{
			// W進化 左側メインキャラ
			var pairUnit = global.GetPairUnit( unit.pairUnitId );
			m_UnitName1st.text = string.Format( "{0}", unit.nameJP );
			// The displayed level is rare minus one: rare 6 shows "W5" here and "★5" in the other
			// branch.
			m_UnitName2nd.text = string.Format( "{0} W{1}", unit.name2, (unit.rare - 1) );

			Color colorUnitName1st = Color.yellow;
			Color colorUnitName2nd = Color.yellow;
			colorUnitName1st.a = unitName1stA;
			colorUnitName2nd.a = unitName2ndA;
			m_UnitName1st.color = colorUnitName1st;
			m_UnitName2nd.color = colorUnitName2nd;
		}
		else
		{
			m_UnitName1st.text = unit.nameJP;
			m_UnitName2nd.text = string.Format( "{0} ★{1}", unit.name2, unit.rare - 1 );

			Color colorUnitName1st = Color.white;
			Color colorUnitName2nd = Color.white;
			colorUnitName1st.a = unitName1stA;
			colorUnitName2nd.a = unitName2ndA;
			m_UnitName1st.color = colorUnitName1st;
			m_UnitName2nd.color = colorUnitName2nd;
		}


		// The deck icon is always drawn with the W mark on, so double mains get the W layout.
		m_DeckIcon.SetCharaType( false, friendInfo.unitId, true );
		MemberInfo membarInfo = new MemberInfo( friendInfo );
		m_AbilityManager.SetMember( membarInfo, 0.0f );
	}

}
