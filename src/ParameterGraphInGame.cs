/*
 * Fills the five in-battle parameter labels for a unit and extends the radar graph mesh with an
 * overlay. SetUnit(Defender) compares the live battle stats against the unit's base values at its
 * level: each Set* method works out current minus base, picks a base-class label overload, and,
 * when supportParam is true, raises the main label and shows the signed difference beside it.
 * SetUnit(MemberInfo) computes stats with assist ability and boost, and passes supportParam false.
 * ParameterGraphInGame adds a pair of vertices per parameter, linked in a ring by CircularBuffer,
 * and draws a quad between neighbours wherever a value changed.
 */
using System;
using UnityEngine;

//戦闘画面(中)で使用

public class ParameterGraphControllerInGame : ParameterGraphControllerBase
{
    [SerializeField]
    protected UILabel m_HpSub;						// 入り口Hpのつよさ
    [SerializeField]
    protected UILabel m_AtkSub;						// 入り口攻撃力のつよさ
    [SerializeField]
    protected UILabel m_AtkSpeedSub;				// 入り口攻撃速度のつよさ
    [SerializeField]
    protected UILabel m_RecoverySub;				// 入り口配置コスト回復速度のつよさ
    [SerializeField]
    protected UILabel m_RangeSub;					// 入り口攻撃範囲のつよさ

    /// <summary>
    /// When a difference is shown, the main label moves from NormalPosition up 11 units to
    /// UpPosition so the sub label fits.
    /// </summary>
    protected Vector3 NormalPosition = new Vector3(170, 7, -20);
    protected Vector3 UpPosition = new Vector3(170, 18, -20);

    public void SetUnit(Defender defender)
    {
        var unit = defender.unit;
        var level = defender.level;
        // SetAlterStatus reads mesh vertices 1 to 5, so the unit is set on the graph before it
        // runs.
        m_ParamGraph.SetUnit(new MemberInfo(unit.id, level));

        (m_ParamGraph as ParameterGraphInGame).SetAlterStatus(defender);
        m_ParamGraph.SetEnable(true);

        // maxHp is cast to int, which drops any fraction before the comparison.
        SetHp((int)defender.maxHp, unit.GetHp(level));
        SetAttackPower(defender.Atk, unit.GetAtk(level), unit.hit);
        SetAttackSpeed(defender.Asp, unit.GetAsp(level));
        SetAttackRange(defender.Range, UnitBase.GetAtkRange(unit));
        SetRecoverSpeed(defender.Rsp, unit.GetRsp(level));
    }

    public void SetUnit(MemberInfo member)
    {
        var unit = GlobalObject.instance.GetDoubleCharacterUnit(member);
        var param = UnitBase.GetAssistParam(member);

        var level = member.level;
        m_ParamGraph.SetUnit(member);

        // With supportParam false, the sub labels and label positions are left as an earlier call
        // set them.
        SetHp(UnitBase.GetHpWithAbilityAndBoost(unit, level, param, member.boost.Hp), unit.GetHp(level), false);
        SetAttackPower(UnitBase.GetAtkWithAbilityAndBoost(unit, level, param, member.boost.Atk), unit.GetAtk(level), unit.hit, false);
        SetAttackSpeed(UnitBase.GetAspWithAbilityAndBoost(unit, level, param, member.boost.Asp), unit.GetAsp(level), false);
        SetAttackRange(UnitBase.GetAtkRangeWithAbilityAndBoost(unit, param, member.boost.Rng), UnitBase.GetAtkRange(unit), false);
        SetRecoverSpeed(UnitBase.GetRspWithAbilityAndBoost(unit, level, param, member.boost.Rsp), unit.GetRsp(level), false);
    }

    protected string GetSubParamStr(int sub)
    {
        // For example, 25 gives "(+25)" and -12 gives "(-12)". Zero would give "(-0)", but every
        // caller skips this when the difference is 0.
        return "(" + (sub <= 0 ? "-" : "+") + Mathf.Abs(sub) + ")";
    }

    protected void SetHp(int _current, int _base, bool supportParam = true)
    {
        // The difference is positive when the current value exceeds the base. For example, current
        // 1200 against base 1000 gives 200, so the main label moves to UpPosition and the sub
        // label reads "(+200)".
        var sub = _current - _base;

        if (sub == 0)
        {
            // An unchanged value goes through the int overload; a changed one is formatted by
            // UnitBase.Hp with the difference.
            SetHp(_current);
        }
        else
        {
            string hp = UnitBase.Hp(_current, sub).ToString();
            SetHp(hp);
        }

        if (supportParam)
        {
            if (sub == 0)
            {
                m_Hp.transform.localPosition = NormalPosition;
                m_HpSub.text = string.Empty;
            }
            else
            {
                m_Hp.transform.localPosition = UpPosition;
                m_HpSub.text = GetSubParamStr(sub);
            }
        }
    }

    protected void SetAttackPower(int _current, int _base, int hit, bool supportParam = true)
    {
        var sub = _current - _base;

        if (sub == 0)
        {
            // Both branches append the text of UnitBase.AttackNum(hit) to the power text and pass
            // 0 as the second argument.
            string attackpower = UnitBase.AttackPower(_current).ToString() + UnitBase.AttackNum(hit).ToString();
            SetAttackPower(attackpower, 0);
        }
        else
        {
            string attackpower = UnitBase.AttackPower(_current, sub).ToString() + UnitBase.AttackNum(hit).ToString();
            SetAttackPower(attackpower, 0);
        }

        //比較
        if (supportParam)
        {
            if (sub == 0)
            {
                m_Atk.transform.localPosition = NormalPosition;
                m_AtkSub.text = string.Empty;
            }
            else
            {
                m_Atk.transform.localPosition = UpPosition;
                m_AtkSub.text = GetSubParamStr(sub);
            }
        }
    }

    protected void SetAttackSpeed(int _current, int _base, bool supportParam = true)
    {
        var sub = _current - _base;

        if (sub == 0)
        {
            SetAttackSpeed(_current);
        }
        else
        {
            string aspeed = UnitBase.AttackSpeed(_current, sub).ToString();
            SetAttackSpeed(aspeed);
        }

        if (supportParam)
        {
            if (sub == 0)
            {
                m_AtkSpeed.transform.localPosition = NormalPosition;
                m_AtkSpeedSub.text = string.Empty;
            }
            else
            {
                m_AtkSpeed.transform.localPosition = UpPosition;
                m_AtkSpeedSub.text = GetSubParamStr(sub);
            }
        }
    }

    protected void SetAttackRange(int _current, int _base, bool supportParam = true)
    {
        var sub = _current - _base;

        if (sub == 0)
        {
            SetAttackRange(_current);
        }
        else
        {
            string arange = UnitBase.AttackRange(_current, sub).ToString();
            SetAttackRange(arange);
        }

        //比較
        if (supportParam)
        {
            if (sub == 0)
            {
                m_AtkRange.transform.localPosition = NormalPosition;
                m_RangeSub.text = string.Empty;
            }
            else
            {
                m_AtkRange.transform.localPosition = UpPosition;
                m_RangeSub.text = GetSubParamStr(sub);
            }
        }
    }

    protected void SetRecoverSpeed(int _current, int _base, bool supportParam = true)
    {
        var sub = _current - _base;

        if (sub == 0)
        {
            SetRecoverSpeed(_current);
        }
        else
        {
            string rspeed = UnitBase.RecoverSpeed(_current, sub).ToString();
            SetRecoverSpeed(rspeed);
        }

        if (supportParam)
        {
            if (sub == 0)
            {
                m_Recovery.transform.localPosition = NormalPosition;
                m_RecoverySub.text = string.Empty;
            }
            else
            {
                m_Recovery.transform.localPosition = UpPosition;
                m_RecoverySub.text = GetSubParamStr(sub);
            }
        }
    }

    /// <summary>
    /// Produces the same text as GetSubParamStr by way of string.Format; for example, 7 gives
    /// "(+7)".
    /// </summary>
    string GetAlterString(int sub)
    {
        string sign = sub <= 0 ? "-" : "+";
        return string.Format("({0}{1})", sign, Mathf.Abs(sub));
    }
}

[Serializable]
public class ParameterGraphInGame : ParameterGraphBase
{
    /// <summary>
    /// 16 vertices in total: indices 0 to 5 for the base graph, then one pair per parameter
    /// starting at index 6.
    /// </summary>
    private const int NUM_INFO_VERTEX = 6 + 5 * 2;

    /// <summary>
    /// false gives the buffer a start offset of 6, so pair i sits at 6 + 2i: 6, 8, 10, 12 and 14.
    /// </summary>
    private CircularBuffer m_VertexInfos = new CircularBuffer(false);

    protected override void OnInitialize()
    {
        m_Vertices = new Vector3[NUM_INFO_VERTEX];
        // 45 indices: the first 15 are for the base graph, and the overlay adds 5 quads of 2
        // triangles of 3 indices each.
        m_Triangles = new int[5 * 3 * 3];
        m_Colors = new Color32[NUM_INFO_VERTEX];
        m_UVs = new Vector2[NUM_INFO_VERTEX];
    }

    public void SetAlterStatus(Defender defender)
    {
        // Each of the five spokes spans 72 degrees.
        var arcSize = 1.0f * 360f / 5;
        // The full-length spoke points straight up; it is scaled by each parameter's ratio below.
        var m_dispPos = new Vector3(0f, 1f, 0f) * m_VertexLength;
        var alterFlags = new bool[5];

        int baseParam;
        int currentParam;

        for (int i = 0; i < 5; i++)
        {
            // The base value comes from the unit at its level, and the current value from the
            // defender's live stats.
            baseParam = GetParam(DISP_ORDER[i], defender.unit, defender.level);
            currentParam = GetParam(DISP_ORDER[i], defender);

            // ランク関係をここで算出し直している
            CalcValueRatio(DISP_ORDER[i], currentParam, ref m_RankRatios[i]);
            m_VertexInfos[i].SetValue(baseParam, currentParam);
            alterFlags[i] = currentParam > baseParam;
        }

        var offsetIndex = 5 * 3;
        for (int i = 0; i < 5; ++i)
        {
            // The base graph's vertex for parameter i is at index i + 1, one past index 0.
            var vi = i + 1;

            var curInfo = m_VertexInfos[i];
            var curIndex = curInfo.VertexIndex;

            var nextDispPos = m_dispPos * m_RankRatios[i];

            // The inner vertex of each pair copies the base vertex, and both UVs are set to up.
            m_Vertices[curIndex] = m_Vertices[vi];
            m_UVs[curIndex] = Vector2.up;
            m_UVs[curIndex + 1] = Vector2.up;

            if (curInfo.IsAlter())
            {
                // The scaled spoke is rotated about z by 72 * i degrees (for example, 144 for i =
                // 2) and moved by +1 along forward. The inner vertex is coloured (0,160,160) and
                // the outer one blue, both with alpha 200.
                m_Vertices[curIndex + 1] = ((Quaternion.Euler(0, 0, arcSize * (vi - 1)) * nextDispPos) + Vector3.forward);
                m_Colors[curIndex] = new Color32(0, 160, 160, 200);
                m_Colors[curIndex + 1] = new Color32(0, 0, 255, 200);
            }
            else
            {
                // With an unchanged value both vertices coincide, so the quads that touch this
                // pair collapse along this edge.
                m_Vertices[curIndex + 1] = m_Vertices[vi];
                m_Colors[curIndex] = new Color32(0, 0, 255, 200);
                m_Colors[curIndex + 1] = new Color32(0, 0, 255, 200);
            }

            // Next wraps from pair 4 back to pair 0, so the last quad joins the fifth parameter to
            // the first.
            var nextIndex = curInfo.Next.VertexIndex;

            // Two triangles form a quad between this pair and the next. For i = 0 they are (6,7,9)
            // and (6,9,8), written to triangle slots 15 to 20.
            m_Triangles[offsetIndex] = curIndex;
            m_Triangles[offsetIndex + 1] = curIndex + 1;
            m_Triangles[offsetIndex + 2] = nextIndex + 1;

            m_Triangles[offsetIndex + 3] = curIndex;
            m_Triangles[offsetIndex + 4] = nextIndex + 1;
            m_Triangles[offsetIndex + 5] = nextIndex;

            offsetIndex += 3 * 2; // triangle x2 count
        }

        // The arrays are assigned back to the mesh, since editing them alone does not change
        // m_Mesh.
        m_Mesh.vertices = m_Vertices;
        m_Mesh.triangles = m_Triangles;
        m_Mesh.colors32 = m_Colors;
        m_Mesh.uv = m_UVs;
        m_Mesh.Optimize();
    }

    public int GetParam(ParamRankList.RankType type, Defender defender)
    {
        switch (type)
        {
            case ParamRankList.RankType.Atk:
                // Attack is multiplied by the hit count; for example, 150 with 3 hits gives 450.
                return defender.Atk * defender.unit.hit;
            case ParamRankList.RankType.Hp:
                return (int)defender.maxHp;
            case ParamRankList.RankType.Recovery:
                return defender.Rsp;
            case ParamRankList.RankType.AtkRange:
                return defender.Range;
            case ParamRankList.RankType.AtkSpeed:
                return defender.Asp;
            default:
                // Any other type, including every hidden parameter, yields 0.
                return 0;
        }
    }

    // ベース数値と現在の数値の比較情報を
    // やり取りするための器
    public class VertexInfo
    {
        /// <summary>
        /// The private constructor means each instance must be created with a vertex index.
        /// </summary>
        private VertexInfo() { }

        public VertexInfo(int vertexIndex)
        {
            this.VertexIndex = vertexIndex;
        }

        public int BaseParam
        {
            get;
            private set;
        }

        public int CurrentParam
        {
            get;
            private set;
        }

        public int VertexIndex
        {
            get;
            private set;
        }

        public VertexInfo Next
        {
            get;
            set;
        }

        public VertexInfo Back
        {
            get;
            set;
        }

        public void SetValue(int baseParam, int currentParam)
        {
            BaseParam = baseParam;
            CurrentParam = currentParam;
        }

        public bool IsAlter()
        {
            // True when the current value differs from the base in either direction.
            return !(BaseParam == CurrentParam);
        }
    }

    // 0~4の数値を保持
    // インデックスを指定しているが呼び出し先からのインデックスであることに注意
    public class CircularBuffer
    {
        /// <summary>
        /// Fixed at five entries, one per shown parameter.
        /// </summary>
        private VertexInfo[] m_VertexInfo = new VertexInfo[5];

        public CircularBuffer(bool isExtend)
        {
            const int NUM_INFO = 5;

            // With isExtend true the pairs start at 16, after all NUM_INFO_VERTEX vertices;
            // otherwise they start at 6.
            var offset = isExtend ? NUM_INFO_VERTEX : 6;

            for (int i = 0; i < NUM_INFO; i++)
            {
                m_VertexInfo[i] = new VertexInfo(offset + i * 2);
            }

            // Next and Back links make a doubly linked ring, so entry 4's Next is entry 0 and
            // entry 0's Back is entry 4.
            for (int i = 0; i < NUM_INFO - 1; i++)
            {
                m_VertexInfo[i].Next = m_VertexInfo[i + 1];
            }
            m_VertexInfo[NUM_INFO - 1].Next = m_VertexInfo[0];

            for (int i = 1; i < NUM_INFO; i++)
            {
                m_VertexInfo[i].Back = m_VertexInfo[i - 1];
            }
            m_VertexInfo[0].Back = m_VertexInfo[NUM_INFO - 1];
        }

        public VertexInfo this[int indexer]
        {
            // The index is not wrapped; values outside 0 to 4 throw.
            get { return m_VertexInfo[indexer]; }
        }
    }
}
