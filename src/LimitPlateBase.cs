/*
 * Base for plates that show a unit's aura. SetMember resolves the unit, picks the aura id by Attr,
 * and hides the plate when that id is not positive or not known. Otherwise it fetches the current
 * aura, level and previous threshold, then sets the icon and progress through SetInfo. Last, it
 * passes the same data to the subclass through OnSetInfo.
 */
using UnityEngine;

[System.Serializable]
public abstract partial class LimitPlateBase : MonoBehaviour
{
	public enum Attr
	{
		Battle = 1 << 0,
		Arena = 1 << 1,
		/// <summary>
		/// All equals Battle | Arena, so both bits test as set.
		/// </summary>
		All = 3,
	}

	[SerializeField]
	UISprite m_IconSprite;
	[SerializeField]
	HBar m_Gauge;
	[SerializeField]
	UILabel m_LvLabel;
	[SerializeField]
	UILabel m_NextLabel;

	GlobalObject m_Go;

	/// <summary>
	/// 表示情報が変更されたときのコールバック
	/// </summary>
	/// <param name="la">红u先励cl</param>
	/// <param name="level">カRのzS</param>
	/// <param name="lpt">cl磷苎Fp</param>
	/// <param name="before">哎LimitedAuraDataカRFp</param>
	protected abstract void OnSetInfo(LimitedAura la,int level, int lpt, int before);

	/// <summary>
	/// ユニ`ト担ｎlのO定
	/// </summary>
	/// <param name="memberInfo">先Fp</param>
	/// <param name="attr">先の锒％工蠼M螭欷螭亍</param>
	public LimitedAura SetMember(MemberInfo memberInfo, Attr attr = Attr.All)
	{
		// 锒％工掂筏蓼郡颔妞
		Unit unit = Go.GetDoubleCharacterUnit(memberInfo);
		// With All, the battle id is returned even when it is zero; such a plate is then hidden by
		// CheckValid.
		int alid = PopLimitedAuraId(unit, attr);
		if (!CheckValid(alid))
		{
			// 先红u先勇氦茸谩
			SetEnable(false);
			return null;
		}
		if(!Go.IsExistLimitedAura(alid))
		{
			// 先cl磷致郡欷
			SetEnable(false);
			return null;
		}
		SetEnable(true);

		int level;
		int before;
		// before receives the point value that the progress shown in SetExp is measured from.
		var la = Go.GetCurrentLimitedAura( alid, memberInfo.lpt ,out level, out before );

		// カRのzS取得
		int maxLevel = Go.GetLimitedAuraMaxLevel(alid);

		// ユニ`ト担卸
		SetInfo(la, level, maxLevel, memberInfo.lpt, before);

		// サブクラスの置U
		OnSetInfo(la, level, memberInfo.lpt, before);

		return la;
	}

	/// <summary>
	/// ユニ`ト担ｎl偿舜_O定
	/// </summary>
	/// <param name="la">红u先</param>
	/// <param name="level">カR</param>
	/// <param name="maxLevel">カRのzS</param>
	/// <param name="lpt">cl磷苎Fp</param>
	/// <param name="before">哎LimitedAuraDataカRFp</param>
	public void SetInfo(LimitedAura la,int level,int maxLevel, int lpt, int before)
	{
		SetIcon(la, level);
		SetExp(la, level, maxLevel, lpt, before);
	}

	private bool IsLearn(LimitedAura la)
	{
		var script = la.script;
		return !string.IsNullOrEmpty(script);
	}

	protected bool CheckValid(int limitedAuraId)
	{
		return (limitedAuraId > 0);
	}

	int PopLimitedAuraId(Unit unit, Attr attr)
	{
		// The Battle bit is tested first, so the arena id is used only when Battle is not in attr.
		if( (attr & Attr.Battle) > 0 ) return unit.limitedAuraIdBattle;
		if( (attr & Attr.Arena ) > 0 ) return unit.limitedAuraIdArena ;
		return 0;
	}

	public void SetEnable(bool enable)
	{
		// Activity is changed only when it differs from the requested value.
		if (gameObject.activeSelf == enable) return;
		gameObject.SetActive(enable);		
	}

	private void SetExp(LimitedAura la, int level, int maxLevel, int lpt, int before)
	{
		// An aura at its end fills the gauge, shows the max-level text, and passes level as both
		// values, so SetLevel uses the max format.
		if( la.IsTerminated() )
		{
			// カRがzS喂まで_したときの
			SetGauge(1.0f);
			SetNextLevel(Go.homeStringList.GetString(HomeLimitedAuraEnum.Msg_MaxLevelGauge));
			SetLevel(level, level);
		}
		else
		{
			// Progress counts from before up to la.point. For example, with before 100, point 300
			// and lpt 250, length is 200 and characterLpt is 150, so the gauge is 0.75 and the
			// label shows 50. The Max keeps the divisor at 1 or more.
			int length = Mathf.Max(1, la.point - before);
			int characterLpt = Mathf.Min(length, lpt - before);
			SetGauge((float)characterLpt / (float)length);
			SetNextLevel((length - characterLpt).ToString());
			SetLevel(level, maxLevel);
		}
	}

	private void SetGauge(float value)
	{
		if (null == m_Gauge) return;
		m_Gauge.value = value;
	}

	private void SetLevel(int level, int maxLevel)
	{
		if (null == m_LvLabel) return;

		// A level of zero or below shows the unacquired text in place of a level.
		if (level > 0)
		{
			if (level == maxLevel)
			{
				m_LvLabel.text = string.Format(Go.homeStringList.GetString(HomeLimitedAuraEnum.Msg_MaxLevel), maxLevel);
			}
			else
			{
				m_LvLabel.text = string.Format(Go.homeStringList.GetString(HomeLimitedAuraEnum.Msg_Level), level, maxLevel);
			}
		}
		else
		{
			// カRが1ではないr(次カRまでまだ_していないr)
			m_LvLabel.text = Go.homeStringList.GetString(HomeLimitedAuraEnum.Msg_Unacquired);
		}
	}

	private void SetNextLevel(string nextLevel)
	{
		if (null == m_NextLabel) return;

		m_NextLabel.text = nextLevel;
	}

	protected GlobalObject Go
	{
		get
		{
			// Looks up GlobalObject.instance on first use and caches it.
			if (m_Go == null) m_Go = GlobalObject.instance;
			return m_Go;
		}
	}
}
