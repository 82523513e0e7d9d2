/*
 * Shows a loading icon on an achievement button until a character is created, then shows an
 * animated character with a focus effect. Init sets up the loading state. Update fades the icon in
 * only while m_parentTween.IsActive is false and isOn is true. Once CreateChara hides the loading
 * root, Update steps the character's idle animation by one frame per call.
 */
using UnityEngine;

/// <summary>
/// ハンター任務 アチーブ報酬ボタン上のキャラ変身アイコン管理クラス
/// </summary>
public class HunterMissionAchieveUnitManager : MonoBehaviour
{
	// ローディングアイコン表示時間
	private const float TIME_DELAY_LOADING = 0.5f;
	// ローディングアイコンアニメーション時間
	private const float TIME_ALPHA_ANIM = 0.25f;
	// キャラ用アニメーション名
	private static readonly string ANIM_NAME = "idle";
	// フォーカスエフェクト
	[SerializeField]
	private GameObject m_focusRoot;
	// キャラ変身用ルート
	[SerializeField]
	private GameObject m_deformRoot;
	// キャラ変身用Prefab
	[SerializeField]
	private GameObject m_deformCharaPrefab;
	// ローディング用ルート
	[SerializeField]
	private GameObject m_loadingRoot;
	// ローディング変身用アイテムアイコン
	[SerializeField]
	private UISprite m_loadingIcon;

	private Chara m_deformChara = null;

	private int m_charaAnimFrame;
	private CYSAREX.InternalTimer m_timer;
	private Tween m_parentTween = null;

	public void Init(Tween tween)
	{
		m_focusRoot.SetActive(false);
		m_loadingRoot.SetActive(true);
		m_timer.Reset();
		m_loadingIcon.alpha = 0;

		m_parentTween = tween;
	}

	// キャラを作成
	public void CreateChara(int charaId)
	{
		if(charaId < 0) {
			return;
		}

		GameObject obj = NGUITools.AddChild(m_deformRoot, m_deformCharaPrefab);
		m_deformChara = obj.GetComponent<Chara>();
		if(m_deformChara == null) {
			return;
		}
		m_deformChara.charaType = charaId;
		m_deformChara.dir = Dir16.Down;
		m_deformChara.SetIdleAnim(0);

		m_focusRoot.SetActive(true);
		// Hiding the loading root also stops the LoadingUpdate calls in Update.
		m_loadingRoot.SetActive(false);
	}

	void Update()
	{
		// 親のtweenが再生していない && 表示状態
		if(m_loadingRoot.activeSelf && !m_parentTween.IsActive && m_parentTween.isOn) {
			LoadingUpdate();
		}

		if(m_deformChara == null) {
			return;
		}
		UpdateCharaAnimation();
	}

	// ローディングアニメーション処理
	private void LoadingUpdate()
	{
		m_timer.Update();

		if(m_timer.Timer > TIME_DELAY_LOADING) {
			// Alpha eases along sin(π/2·t), with t clamped to 1; for example, t = 0.5 gives about
			// 0.71 and t = 1 gives 1.
			float time = Mathf.Min(m_timer.GetRateTime(TIME_ALPHA_ANIM, TIME_DELAY_LOADING), 1.0f);
			m_loadingIcon.alpha = Mathf.Sin(Mathf.PI*time*0.5f);
		}
	}

	// キャラアニメーション処理
	private void UpdateCharaAnimation()
	{
		int totalFrame = m_deformChara.GetTotalFrame();
		// Advances one frame per Update and wraps; for example, with 8 frames, frame 7 becomes 0.
		m_charaAnimFrame = (int)Mathf.Repeat(m_charaAnimFrame+1, totalFrame);
		m_deformChara.SetAction(ANIM_NAME, m_charaAnimFrame);
	}

	public void Destroy()
	{
		if(m_deformChara != null) {
			Destroy(m_deformChara);
			m_deformChara = null;
		}
	}
}
