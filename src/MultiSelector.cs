/*
 * Selection panel with two name/value label pairs, a cost display and a row of deck icons. The OK
 * and Clear buttons have no separate flag: their enabled state is the sprite color, white for on
 * and gray for off. ReflectUnits fills the icons in order from a member list.
 */
using UnityEngine;
using System.Collections.Generic;
using CYSAREX;

public class MultiSelector : MonoBehaviour
{
	public Tween	tween;
	public UILabel	param1NameLabel;
	public UILabel	param1ValueLabel;
	public UILabel	param2NameLabel;
	public UILabel	param2ValueLabel;
	public GameObject	costRoot;
	public UILabel	costValue;
	public UISprite	clearSprite;
	public UISprite	okSprite;
	public GameObject	unitRoot;
	public HomeDeckIcon[]	unitDeckIcon;

	public bool	isClearButtonEnabled {
		set {
			clearSprite.color = value ? Color.white : Color.gray;
		}
	}
	public bool	isOkButtonEnabled {
		get {
			// Reads state back from the color, so any code that tints okSprite gray also makes
			// this return false.
			return okSprite.color != Color.gray;
		}
		set {
			okSprite.color = value ? Color.white : Color.gray;
		}
	}

	//=============================================================================
	//	機能	:	引数の配列情報を反映しユニットをアイコン表示する
	//	引数	:	List<MemberInfo> 表示対象となるユニット配列
	//	戻り値	:	特になし
	//=============================================================================
	public void ReflectUnits( List< MemberInfo > member )
	{
		// member.Count must not exceed unitDeckIcon.Length, because the same index addresses both.
		for( int i = 0; i < member.Count; i++  )
		{
			// サブにいるキャラは2体分として処理をします
			unitDeckIcon[i].SetCharaType( member[i].IsDoubleCharacterSub() ,member[i].unitId );
		}
		// Slots past the list are cleared, for example 3 members on 5 icons clears slots 3 and 4.
		for( int i = member.Count; i < unitDeckIcon.Length; i++ )
		{
			unitDeckIcon[i].ClearCharaType();
		}
	}
}
