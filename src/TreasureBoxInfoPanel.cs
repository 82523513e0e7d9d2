/*
 * Treasure box info panel. CreateOpen activates the root, instantiates the prefab under it and
 * plays its opening tweens, with the touch prompt as text. SetInfo swaps in the obtained item text
 * and replays the info tweens forward. HideInfo plays those tweens in reverse, and HideActing
 * fades out the acting part.
 */
using UnityEngine;

public class TreasureBoxInfoPanel : MonoBehaviour {
	[SerializeField] Transform m_InfoTween;
	[SerializeField] UILabel m_InfoLabel;
	[SerializeField] Transform m_ActingTweenRoot;
	[SerializeField] TweenAlpha m_TweenAlpha;

	//生成
	public static TreasureBoxInfoPanel CreateOpen(Transform root, GameObject prefab){
		//ルートがオフになっていたら生成前にオンにしておく。
		root.gameObject.SetActive(true);
		var panel =  prefab.Instantiate<TreasureBoxInfoPanel>(root, Vector3.zero);
		panel.Open();
		return panel;
	}
	private void Open(){
		var global = GlobalObject.instance;
		
		//表示
		SetTweenInfo(true);
		//初期状態の文言をセットしておく
		m_InfoLabel.text = global.homeStringList.GetString(BattleStringEnum.Mes_TouchTreasureBox);
		
		//演出開始
		PlayActingTween();
	}

	private void SetTweenInfo(bool isOn){
		// GetComponents reads only the tweens on m_InfoTween itself, not its children, and each
		// one is rewound and played forward for true and backward for false.
		UITweener[] tweenerList = m_InfoTween.GetComponents<UITweener>();
		foreach (var tw in tweenerList) {
			tw.ResetStart();
			tw.Reset();
			tw.Play(isOn);
		}
	}

	//情報非表示
	public void HideInfo(){
		SetTweenInfo(false);
	}

	//パネルの情報更新
	public void SetInfo(int bonusId, int num){
		var global = GlobalObject.instance;
		
		//取得アイテムの文言をセット
		string info = global.GetTreasureItemString(bonusId, num);
		// An empty item string skips the format, so the label is cleared instead of showing the
		// bare template.
		if(!string.IsNullOrEmpty(info)){
			info = string.Format(global.homeStringList.GetString(BattleStringEnum.Mes_GetTreasure), info);
		}
		m_InfoLabel.text = info;
		
		//表示演出
		SetTweenInfo(true);
	}

	//アクティング終了
	public void HideActing(){
		//アクティングのアルファ値下げ演出
		m_TweenAlpha.Reset();
		m_TweenAlpha.ResetStart();
		m_TweenAlpha.Play(true);
	}

	private void PlayActingTween(){
		UITweener[] tweenerList = m_ActingTweenRoot.GetComponentsInChildren<UITweener>();
		foreach(var tw in tweenerList){
			if(tw.style != UITweener.Style.Once){	//単発演出以外は無視
				continue;
			}
			tw.ResetStart();
			tw.Reset();
			tw.Play(true);
		}
	}
}
