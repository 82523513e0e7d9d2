using UnityEngine;

namespace LorriRix.Gacha {
/// <summary>
/// エフェクト作成用のベースクラス
/// 継承して使う
/// </summary>
public abstract class EffectBase : MonoBehaviour {

	// Effectがstartで使われるかどうか
	public bool						m_onStartInitialize = true;
	// Effectのリセット用のコンポーネント(iTweenPlayでも使う用)
	protected EffectReseter[]		m_mngEffectResetList;
	// iTween系
	protected iTweenEvent[]			m_mngEventList;

	/// <summary>
	/// 初期化用の関数
	/// </summary>
	protected abstract void Initialize ();

	/// <summary>
	/// With m_onStartInitialize off, Initialize runs only through InitStart.
	/// </summary>
	void Start () {
		if (m_onStartInitialize) {
			Initialize ();
		}
	}

	/// <summary>
	/// 初期化関数
	/// </summary>
	public void	InitStart(){
		Initialize ();
		// m_mngEventList must be assigned, usually by Initialize, before this loop runs, or it
		// throws.
		foreach (iTweenEvent ev in m_mngEventList) {
			ev.Play();
		}
	}

	/// <summary>
	/// 無効化する
	/// </summary>
	public void		Disable(){
		enabled = false;
	}
}

}
