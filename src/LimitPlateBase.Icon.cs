using UnityEngine;

public abstract partial class LimitPlateBase : MonoBehaviour
{
	/// <summary>
	/// 限定オーラのアイコン。習得済み (スクリプトがあり、レベル1以上) なら通常色、未習得は灰色にする
	/// </summary>
	/// <param name="la">表示する限定オーラ</param>
	/// <param name="level">現在のレベル</param>
	private void SetIcon(LimitedAura la, int level)
	{
		if (null == m_IconSprite) return;

		bool isLearned = IsLearn(la) && level > 0;
		m_IconSprite.color = isLearned ? Color.white : Color.gray;
	}
}
