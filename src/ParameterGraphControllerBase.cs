/*
 * Shared label logic for the five main-stat panels. Each stat has three kinds of setter: one takes
 * a raw int, and one takes a MemberInfo and compares the full value with the syain value returned
 * by the matching GetAll call. The third takes a string, writes the value label and refreshes the
 * rank label from m_ParamGraph. The int and MemberInfo setters both end in the string setter, so
 * the rank label is updated on every path.
 */
using UnityEngine;
using System.Collections.Generic;
using CYSAREX;

public class ParameterGraphControllerBase : UnitBase
{
#pragma warning disable 0649
    /// <summary>
    /// The graph read by every SetRankParameter call below.
    /// </summary>
    [SerializeField] protected ParameterGraphBase m_ParamGraph;

    [SerializeField] protected UILabel m_Hp;
    [SerializeField] protected UILabel m_HpRank;

    [SerializeField] protected UILabel m_Atk;
    [SerializeField] protected UILabel m_AtkRank;
    /// <summary>
    /// Optional attack-count label; the attack setter checks it for null before use.
    /// </summary>
    [SerializeField] protected UILabel m_AtkCount;

    [SerializeField] protected UILabel m_AtkSpeed;
    [SerializeField] protected UILabel m_AtkSpeedRank;

    [SerializeField] protected UILabel m_AtkRange;
    [SerializeField] protected UILabel m_AtkRangeRank;

    [SerializeField] protected UILabel m_Recovery;
    [SerializeField] protected UILabel m_RecoveryRank;

    /// <summary>
    /// Boost labels; InitParameterBoostLabelList fills any null slots with placeholders.
    /// </summary>
    [SerializeField] protected List<UILabel> m_ParameterBoostLabelList;
#pragma warning restore 0649

    protected void SetHp(int hp)
    {
        SetHp(Hp(hp));
    }

    protected void SetHp(MemberInfo mi, bool isAddMixBoost = false)
    {
        int syain;
        int hp = GetAllHp(mi, out syain, isAddMixBoost);
        // Only a positive difference is shown. Zero or a negative difference falls back to the
        // plain value; e.g. hp 1200 with syain 1000 passes sub 200.
        int sub = hp - syain;
        if (0 < sub)
        {
            SetHp(Hp(hp, sub));
        }
        else
        {
            SetHp(Hp(hp));
        }
    }

    protected void SetHp(string hp)
    {
        m_Hp.text = hp;
        SetRankParameter(m_ParamGraph, ParamRankList.RankType.Hp, m_HpRank);
    }

    protected void SetAttackPower(int atk)
    {
        // A hit of 0 clears the count label.
        SetAttackPower(AttackPower(atk), 0);
    }

    protected void SetAttackPower(int atk, int hit)
    {
        // The count goes into both the summed text and the count label.
        SetAttackPower(AttackPowerSum(atk, hit), hit);
    }

    protected void SetAttackPower(MemberInfo mi, int hit, bool isAddMixBoost = false)
    {
        int syain;
        int attack = GetAllAttack(mi, out syain, isAddMixBoost);
        int sub = attack - syain;
        if (0 < sub)
        {
            SetAttackPower(AttackPower(attack, sub), hit);
        }
        else
        {
            SetAttackPower(AttackPower(attack), hit);
        }
    }

    protected void SetAttackPowerOneLine(int atk, int hit)
    {
        SetAttackPower(AttackPowerSumOneLine(atk, hit), hit);
    }

    /// <summary>
    /// Same comparison as the MemberInfo SetAttackPower, but the text is built by
    /// AttackPowerSumOneLine, which also gets the hit count.
    /// </summary>
    protected void SetAttackPowerOneLine(MemberInfo mi, int hit, bool isAddMixBoost = false)
    {
        int syain;
        int attack = GetAllAttack(mi, out syain, isAddMixBoost);
        int sub = attack - syain;
        if (0 < sub)
        {
            SetAttackPower(AttackPowerSumOneLine(attack, sub, hit), hit);
        }
        else
        {
            SetAttackPower(AttackPowerSumOneLine(attack, hit), hit);
        }
    }

    protected void SetAttackPower(string atk, int hit = 0)
    {
        m_Atk.text = atk;
        SetRankParameter(m_ParamGraph, ParamRankList.RankType.Atk, m_AtkRank);
        if (null != m_AtkCount)
        {
            if (0 < hit)
            {
                // Colour tag plus count: hit 3 gives "[00ff00]x3"; zero or less clears the label.
                m_AtkCount.text = "[00ff00]x" + hit;
            }
            else
            {
                m_AtkCount.text = string.Empty;
            }
        }
    }

    protected void SetAttackSpeed(int atkSpeed)
    {
        SetAttackSpeed(AttackSpeed(atkSpeed));
    }

    protected void SetAttackSpeed(MemberInfo mi, bool isAddMixBoost = false)
    {
        int syain;
        // Same rule as for Hp: the difference is shown only when the full value exceeds syain.
        int speed = GetAllAttackSpeed(mi, out syain, isAddMixBoost);
        int sub = speed - syain;
        if (0 < sub)
        {
            SetAttackSpeed(AttackSpeed(speed, sub));
        }
        else
        {
            SetAttackSpeed(AttackSpeed(speed));
        }
    }

    protected void SetAttackSpeed(string atkSpeed)
    {
        m_AtkSpeed.text = atkSpeed;
        SetRankParameter(m_ParamGraph, ParamRankList.RankType.AtkSpeed, m_AtkSpeedRank);
    }

    protected void SetAttackRange(int atkRange)
    {
        SetAttackRange(AttackRange(atkRange));
    }

    protected void SetAttackRange(MemberInfo mi, bool isAddMixBoost = false)
    {
        int syain;
        // Same rule again: only a positive difference from syain is shown.
        int range = GetAllAttackRange(mi, out syain, isAddMixBoost);
        int sub = range - syain;
        if (0 < sub)
        {
            SetAttackRange(AttackRange(range, sub));
        }
        else
        {
            SetAttackRange(AttackRange(range));
        }
    }

    protected void SetAttackRange(string atkRange)
    {
        m_AtkRange.text = atkRange;
        SetRankParameter(m_ParamGraph, ParamRankList.RankType.AtkRange, m_AtkRangeRank);
    }

    protected void SetRecoverSpeed(int recSpeed)
    {
        SetRecoverSpeed(RecoverSpeed(recSpeed));
    }

    protected void SetRecoverSpeed(MemberInfo mi, bool isAddMixBoost = false)
    {
        int syain;
        // Same positive-only rule for recovery speed.
        int speed = GetAllRecoverSpeed(mi, out syain, isAddMixBoost);
        int sub = speed - syain;
        if (0 < sub)
        {
            SetRecoverSpeed(RecoverSpeed(speed, sub));
        }
        else
        {
            SetRecoverSpeed(RecoverSpeed(speed));
        }
    }

    protected void SetRecoverSpeed(string recSpeed)
    {
        m_Recovery.text = recSpeed;
        SetRankParameter(m_ParamGraph, ParamRankList.RankType.Recovery, m_RecoveryRank);
    }

    private void InitParameterBoostLabelList()
    {
        for (int i = 0; i < m_ParameterBoostLabelList.Count; i++)
        {
            if (null == m_ParameterBoostLabelList[i])
            {
                // A null slot gets a new GameObject with a UILabel, an error is logged with its
                // index, and the label shows "[ffff00]+0".
                GameObject obj = new GameObject();
                m_ParameterBoostLabelList[i] = obj.AddComponent<UILabel>();
                DebugUtility.LogError(GetType(), string.Format("EssentialComponent is {0} index = {1}", m_ParameterBoostLabelList[i], i), DebugUtility.ERROR_TYPE.NotFound);
                m_ParameterBoostLabelList[i].text = "[ffff00]+0";
            }
        }
    }
}
