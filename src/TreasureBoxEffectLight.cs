using UnityEngine;

public class TreasureBoxEffectLight : MonoBehaviour {
	[SerializeField] UISprite m_Icon;
	[SerializeField] TweenPanel	m_TweenPanel;		//自動削除パネル
	[SerializeField] TweenScale	m_HideTween;		//消える演出


	//ライトエフェクトを生成
	public static TreasureBoxEffectLight Create(Transform root, GameObject prefab){
		// Vector3.back * 10 offsets the light toward the camera on z.
		TreasureBoxEffectLight light = prefab.Instantiate<TreasureBoxEffectLight>(root, Vector3.back * 10f);
		return light;
	}


	//----------------------------
	//使い方
	//----------------------------

	//表示/非表示を設定
	public void SetActive(bool active){
		gameObject.SetActive(active);
	}

	//アイコンの画像変更
	public void SetIconName(string spriteName){
		// A null or empty name hides the icon instead of showing a missing sprite.
		m_Icon.enabled = !string.IsNullOrEmpty(spriteName);	//設定値で表示非表示を切り替える
		m_Icon.spriteName = spriteName;
		m_Icon.MakePixelPerfect();
	}

	//光消え演出
	public void Hide(System.Action callback){
		// The callback is called when the hide tween finishes. Turning off auto-delete keeps the
		// object alive while the hide tween plays.
		StopAutoDelete();
		StopParticle();
		m_HideTween.onFinished = delegate(UITweener tween) { if(callback != null) callback(); };
		PlayHideTween();
	}

	private void PlayHideTween(){
		m_HideTween.Reset();
		m_HideTween.ResetStart();
		m_HideTween.Play(true);
	}

	private void StopAutoDelete(){
		m_TweenPanel.enabled = false;
	}
	
	private void StopParticle(){
		var particles = GetComponentsInChildren<ParticleSystem>();
		if(particles == null){
			return;
		}
		
		foreach(var particle in particles){
			particle.Stop();
		}
	}

}
