using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トレハンのセレクター
/// </summary>
public class TreasureHunterSelector : MonoBehaviour
{
	/// <summary>
	/// セレクターのTween
	/// </summary>
	public Tween tween;

	/// <summary>
	/// クリアボタンのスプライト
	/// </summary>
	public UISprite clearSprite;

	/// <summary>
	/// 決定ボタンのスプライト
	/// </summary>
	public UISprite okSprite;

	/// <summary>
	/// ユニットアイコンのルートオブジェクト
	/// </summary>
	public GameObject unitRoot;
	/// <summary>
	/// ユニットアイコン配列
	/// </summary>
	public HomeDeckIcon[] unitDeckIcon;

	/// <summary>
	/// クリアボタン
	/// </summary>
	public bool isClearButtonEnabled
	{
		set
		{
			clearSprite.color = (value) ? Color.white : Color.gray;
		}
	}

	/// <summary>
	/// 決定ボタン
	/// </summary>
	public bool isOkButtonEnabled
	{
		get
		{
			// The button counts as enabled unless its color is exactly gray, so any other tint
			// reads as enabled.
			return okSprite.color != Color.gray;
		}

		set
		{
			okSprite.color = (value == false) ?
				Color.gray
				: Color.white;
		}
	}

	/// <summary>
	/// ユニットアイコンに反映
	/// </summary>
	public void ReflectUnits(List<MemberInfo> member)
	{
		// member.Count must not exceed unitDeckIcon.Length, or the indexing throws.
		for (int i = 0; i < member.Count; i++)
		{
			this.unitDeckIcon[i].SetCharaType(
				 isSub: member[i].IsDoubleCharacterSub(),
				 charaType: member[i].unitId);
		}

		// 残りはバツアイコン
		for(int i = member.Count; i < this.unitDeckIcon.Length; i++)
		{
			// Slots past the member count are cleared, so icons left from a larger earlier team do
			// not remain.
			this.unitDeckIcon[i].ClearCharaType();
		}
	}
}
