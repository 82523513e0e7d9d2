/*
 * Draws the altered-status overlay on the radar graph of the five main stats. SetAlterStatus works
 * out a base value and a boosted value per axis for a member and keeps them in a five-entry ring
 * of VertexInfo. It then writes an inner and an outer vertex per axis and a quad from each axis to
 * the next, and hands the arrays to the mesh. The current value comes from the four-argument
 * GetParam with the assist parameters, plus the member's boost for that stat.
 */
using System;
using static Chara;
using UnityEngine;

[Serializable]
public class ParameterGraph : ParameterGraphBase
{
    /// <summary>
    /// One axis: base and current values, its two vertices starting at VertexIndex, and links to
    /// the neighbouring axes.
    /// </summary>
    public class VertexInfo
    {
        private VertexInfo() { }

        public VertexInfo(int vertexIndex)
        {
            VertexIndex = vertexIndex;
        }

        public int BaseParam { get; private set; }
        public int CurrentParam { get; private set; }
        public int VertexIndex { get; private set; }
        public VertexInfo Next { get; set; }
        public VertexInfo Back { get; set; }

        public void SetValue(int baseParam, int currentParam)
        {
            BaseParam = baseParam;
            CurrentParam = currentParam;
        }

        public bool IsAlter()
        {
            return BaseParam != CurrentParam;
        }
    }

    public class CircularBuffer
    {
        public CircularBuffer(bool isExtend)
        {
            // A start index of 6 with false gives entries at 6, 8, 10, 12 and 14, using vertices
            // 6-15 of 16.
            int startVertexIndex = isExtend ? NUM_INFO_VERTEX : 6;
            int numInfo = 5;
            for (int i = 0; i < numInfo; ++i)
            {
                m_VertexInfo[i] = new VertexInfo(startVertexIndex + i * 2);
            }
            for (int i = 0; i < numInfo - 1; ++i)
            {
                m_VertexInfo[i].Next = m_VertexInfo[i + 1];
            }
            // Wraps the last entry back to the first so the final quad closes the shape.
            m_VertexInfo[numInfo - 1].Next = m_VertexInfo[0];
            for (int i = 1; i < numInfo; ++i)
            {
                m_VertexInfo[i].Back = m_VertexInfo[i - 1];
            }
            m_VertexInfo[0].Back = m_VertexInfo[numInfo - 1];
        }

        public VertexInfo this[int indexer]
        {
            get { return m_VertexInfo[indexer]; }
        }

        private VertexInfo[] m_VertexInfo = new VertexInfo[5];
    }

    private const int NUM_INFO_VERTEX = 16;

    protected override void OnInitialize()
    {
        m_Vertices = new Vector3[NUM_INFO_VERTEX];
        // 15 triangles; SetAlterStatus fills indices 15-44, six per axis.
        m_Triangles = new int[45];

        m_Colors = new Color32[NUM_INFO_VERTEX];
        m_UVs = new Vector2[NUM_INFO_VERTEX];
    }

    CircularBuffer m_VertexInfos = new CircularBuffer(false);

    public void SetAlterStatus(MemberInfo memberInfo, AssistParam assistParam)
    {
        // The unit is resolved from the member once and used for every axis below.
        var unit = GlobalObject.instance.GetDoubleCharacterUnit(memberInfo);

        // Integer division gives exactly 72 degrees per axis.
        const float angle = 360 / 5;
        Vector3 length = new Vector3(0, 1.0f, 0.0f) * m_VertexLength;

        bool[] alter = new bool[5];
        for (int i = 0; i < 5; ++i)
        {
            int baseParam = GetParam(DISP_ORDER[i], unit, memberInfo.level);
            // Ability-adjusted value plus the member's boost for this stat; it is compared with
            // the plain level value to decide whether the axis is altered.
            int currentParam = GetParam(DISP_ORDER[i], unit, memberInfo.level, assistParam) + GetBoostParam(DISP_ORDER[i], memberInfo);
            CalcValueRatio(DISP_ORDER[i], currentParam, ref m_RankRatios[i]);

            m_VertexInfos[i].SetValue(baseParam, currentParam);
            alter[i] = currentParam > baseParam;
        }
        int idxTriangle = 15;
        for (int i = 0; i < 5; ++i)
        {
            int vertexRank = i + 1;
            var vertexInfo = m_VertexInfos[i];
            int vertex1 = vertexInfo.VertexIndex;
            Vector3 param = length * m_RankRatios[i];
            // The inner vertex sits at the position already stored at index i+1.
            m_Vertices[vertex1] = m_Vertices[vertexRank];
            m_UVs[vertex1] = Vector2.up;
            m_UVs[vertex1 + 1] = Vector2.up;
            if (vertexInfo.IsAlter())
            {
                // Outer vertex: the up vector scaled by the value's ratio, turned 72 degrees times
                // the axis number around z, then moved 1 along z.
                m_Vertices[vertex1 + 1] = Quaternion.Euler(0f, 0f, angle * (vertexRank - 1)) * param + Vector3.forward;
                m_Colors[vertex1] = new Color32(0, 160, 160, 200);
                m_Colors[vertex1 + 1] = new Color32(0, 0, 255, 200);
            }
            else
            {
                // An unaltered axis keeps both vertices on one point, so its two triangles have no
                // area.
                m_Vertices[vertex1 + 1] = m_Vertices[vertexRank];
                m_Colors[vertex1] = new Color32(0, 0, 255, 200);
                m_Colors[vertex1 + 1] = new Color32(0, 0, 255, 200);
            }

            // For axis 0, vertex1 = 6 and the next entry is 8, giving triangles (6,7,9) and
            // (6,9,8).
            int vertex2 = vertexInfo.Next.VertexIndex;
            m_Triangles[idxTriangle++] = vertex1;
            m_Triangles[idxTriangle++] = vertex1+1;
            m_Triangles[idxTriangle++] = vertex2+1;

            m_Triangles[idxTriangle++] = vertex1;
            m_Triangles[idxTriangle++] = vertex2+1;
            m_Triangles[idxTriangle++] = vertex2;
        }

        m_Mesh.vertices = m_Vertices;
        m_Mesh.triangles = m_Triangles;
        m_Mesh.colors32 = m_Colors;
        m_Mesh.uv = m_UVs;
        m_Mesh.Optimize();
    }

    /// <summary>
    /// Values with assist abilities for the five main stats. Atk is multiplied by unit.hit, so an
    /// attack of 120 with hit 3 gives 360. Any other type gives 0.
    /// </summary>
    public int GetParam(ParamRankList.RankType type, Unit unit, int lv, AssistParam assistParam)
    {
        switch (type)
        {
            case ParamRankList.RankType.Atk: { return UnitBase.GetAtkWithAbility(unit, lv, assistParam) *unit.hit; }
            case ParamRankList.RankType.Hp: { return UnitBase.GetHpWithAbility(unit, lv, assistParam); }
            case ParamRankList.RankType.Recovery: { return UnitBase.GetRspWithAbility(unit, lv, assistParam); }
            case ParamRankList.RankType.AtkRange: { return UnitBase.GetAtkRangeWithAbility(unit, assistParam); }
            case ParamRankList.RankType.AtkSpeed: { return UnitBase.GetAspWithAbility(unit, lv, assistParam); }
            default: { return 0; }
        }
    }
}
