/*
 * One member row in the aura result dialog. SetMember shows or hides the row, sets the icon and
 * plate, and caches the member info, the current aura and its previous threshold. AddGetExpValue
 * adds LP to the cached info and refreshes the plate. When the aura's point is reached, it reloads
 * the aura and restarts the level-up effect. InitHighLight sizes the highlight sprite to the
 * current progress, and UpdateHighLight flashes it over one second.
 */
using UnityEngine;

public class LimitedAuraResultUnitInfo : MonoBehaviour
{
	/// <summary>
	/// U取r拘
	/// </summary>
	static readonly float HIGH_LIGHT_TIME = 1f;


	/// <summary>
	/// キャラクタ`NのルートObject
	/// </summary>
	[SerializeField]
	GameObject m_windowRoot;

	/// <summary>
	/// キャラクタIcon
	/// </summary>
	[SerializeField]
	MUnit m_unitIcon;

	/// <summary>
	/// cl
	/// </summary>
	[SerializeField]
	LimitPlateDetail m_limitBar;

	/// <summary>
	/// U取rのハイライト
	/// </summary>
	[SerializeField]
	UISprite m_highLightSprite;

	/// <summary>
	/// 取得I驗LP
	/// </summary>
	[SerializeField]
	UILabel m_getExpLabel;

	/// <summary>
	/// カR绀や`えのEffectのPlayer
	/// </summary>
	[SerializeField]
	EffectPlayer m_lvupEffectPlayer;


	/// <summary>
	/// 取得中のLP
	/// </summary>
	int m_nowGetExp;

	/// <summary>
	/// 有郡い欷皮い毪
	/// </summary>
	bool m_isEnabled;

	/// <summary>
	/// O定用の情
	/// </summary>
	MemberInfo m_cacheInfo;

	/// <summary>
	/// U取rのカウンタ
	/// </summary>
	float m_highLightTime;

	/// <summary>
	/// カRのハイライトの初期ス`ケ`ル
	/// </summary>
	Vector3 m_cacheHighLightScale = Vector3.zero;

	/// <summary>
	/// M期habtn
	/// </summary>
	int m_beforeLAPoint;

	LimitedAura m_laData;

	public void SetMember(MemberInfo info)
	{
		// A null info hides the row, and IsEnabled then stays false.
		m_isEnabled = (null != info);
		m_getExpLabel.text = string.Empty;
		SetEnabled(m_isEnabled);
		if (!IsEnabled)
		{
			return;
		}
		m_unitIcon.SetCharaType(info.IsDoubleCharacterSub(), info.unitId);
		// acがないので-1
		m_unitIcon.level = -1;

		// タbの橄rは苎盦・盲袱幛
		m_limitBar.SetMember(info);
		m_highLightSprite.alpha = 0f;
		// The sprite's scale is saved here so InitHighLight always scales from this value.
		m_cacheHighLightScale = m_highLightSprite.transform.localScale;

		m_laData = GetLAData(info);

		m_cacheInfo = info;
	}

	private void SetEnabled(bool isEnabled)
	{
		m_windowRoot.SetActive(isEnabled);
	}

	private LimitedAura GetLAData(MemberInfo info)
	{
		var go = GlobalObject.instance;

		Unit unit=null;
		if (info.IsDoubleCharacterSub())
		{
			unit= go.GetUnitFromPairId(info.selfPairId);
		}
		else
		{
			unit = go.GetUnit(info.unitId);
		}

		int level;
		// The previous threshold is written straight into m_beforeLAPoint for the progress ratio.
		var la = go.GetCurrentLimitedAura(unit.limitedAuraIdBattle, info.lpt, out level, out m_beforeLAPoint);
		return la;
	}

	/// <summary>
	/// もらうLPの担ǘcl磅虻
	/// 
	/// キャラ绂gわったら、これで_定してImage.FillAmountを合わせるが、
	/// 
	/// </summary>
	public bool AddGetExpValue(int value)
	{
		// Returns false without changes when the plate is hidden or the aura has ended.
		if (!IsActiveBar) return false;
		if(m_laData.IsTerminated()) return false;

		bool isChanged = false;
		m_nowGetExp += value;
		m_getExpLabel.text = string.Format("+{0}", m_nowGetExp);
		m_cacheInfo.lpt += value;
		m_limitBar.SetMember(m_cacheInfo);
		// Reaching la.point means a level was crossed. The aura is reloaded so the next comparison
		// uses the next threshold, and only then is true returned.
		if (m_laData.point <= m_cacheInfo.lpt)
		{
			// z色哎胜
			isChanged = true;
			// データ颏颔纯
			// 故Ｍxに_したらmaxで_定したいy
			// なのでchangeの判定を行う嚎rl
			m_laData = GetLAData(m_cacheInfo);
			// Any effect still running is destroyed before Play, so the effect restarts.
			m_lvupEffectPlayer.DestroyEffect();
			m_lvupEffectPlayer.Play();
		}
		return isChanged;
	}

	/// <summary>
	/// cl磅雀选工悌Iのハイライトス`ケ`ル
	/// 
	/// UpdateはCに担ｎlがO定されたrふ
	/// 最埂Aura取表示の_始をr要
	/// 
	/// タbが存在するときに担膜郡郅趣いづ趣玳_始する
	/// </summary>
	public void InitHighLight()
	{
		if (!IsEnabled) return;
		if (!IsActiveBar) return;

		// rg_xo趣い膝rgはR婴
		m_highLightSprite.alpha = 0f;

		var ratio = 0.0f;
		if( m_laData.IsTerminated() )
		{
			// カRがzS喂まで_したりMaxのr
			// HighLightを表示するために担ょLimitBar掴趣砍珊臀恧δ・长Bにして终L
			ratio = 1.0f;
		}
		else
		{
			// カRがzS味end
			// (绦新婴护膝猡pt - MAXカRのpt) / カRエリアの担 
			var allRange = (float)m_laData.point - (float)m_beforeLAPoint;
			// For example, with before 100, point 300 and lpt 250, the ratio is 0.75 and the width
			// becomes 0.75 of the saved scale. Below 0.01, the sprite is disabled.
			var cacheRange = (float)m_cacheInfo.lpt - (float)m_beforeLAPoint;
			ratio = Mathf.Clamp01(cacheRange / allRange);
		}
		var scale = m_cacheHighLightScale;
		scale.x = scale.x * ratio;
		m_highLightSprite.transform.localScale = scale;
		m_highLightSprite.enabled = (0.01f <= scale.x);
	}

	/// <summary>
	/// U取rのハイライト涓新理
	/// 
	/// DrawCallがK了したらfalsegl
	/// </summary>
	public bool UpdateHighLight()
	{
		// Unit绎がないか，cl碍表示の_始がない椹
		if (!IsEnabled || !IsActiveBar) return true;

		bool isFinish = false;
		m_highLightTime += Time.deltaTime;
		var value = 0.0f;
		// Each quarter is 0.25 s, and alpha goes 0 to 1, down to 0, up to 1 and down to 0. For
		// example, t = 0.1 gives 0.4 and t = 0.3 gives 0.8; after 1 s it returns true.
		var harf = HIGH_LIGHT_TIME / 4f;
		if (m_highLightTime <= harf)
		{
			value = m_highLightTime / harf;
		}
		else if (m_highLightTime <= harf * 2)
		{
			value = (harf * 2 - m_highLightTime) / harf;
		}
		else if (m_highLightTime <= harf * 3)
		{
			value = (m_highLightTime - harf * 2) / harf;
		}
		else if (m_highLightTime <= HIGH_LIGHT_TIME)
		{
			value = (HIGH_LIGHT_TIME - m_highLightTime) / harf;
		}
		else
		{
			value = 0.0f;
			isFinish = true;
		}
		m_highLightSprite.alpha = value;
		return isFinish;
	}

	/// <summary>
	/// 绀ze了
	/// </summary>
	public void Clean()
	{
		m_lvupEffectPlayer.DestroyEffect();
	}

	/// <summary>
	/// キャラクタ`Nの情螭创嬖谡酋椹
	/// </summary>
	public bool IsEnabled
	{
		get{ return m_isEnabled; }
	}

	/// <summary>
	/// カR绀や`えのエフェクト绀膝趣优Ｅ毪郡胜盲皮
	/// </summary>
	public bool IsActiveEffect
	{
		get { return m_lvupEffectPlayer.IsPlaying(); }
	}
	private bool IsActiveBar
	{
		// Follows LimitPlateBase.SetEnable, which hides the plate when the member has no valid
		// aura.
		get { return m_limitBar.gameObject.activeSelf; }
	}
}
