/*
 * Builds the coloured band of a five-axis radar mesh that marks where a member's hidden stats
 * differ from their base. SetAlterStatus reads each axis's base and current value in DISP_ORDER,
 * stores both on a ring of VertexInfo nodes and the rank ratio in m_RankRatios. It then writes two
 * vertices per axis and a quad between each axis and the next. With isExtend false the
 * CircularBuffer ring starts at vertex 6, so the band uses vertices 6 to 15 of the 16 allocated in
 * OnInitialize and triangle entries 15 to 44.
 */
using System;
using UnityEngine;

[Serializable]
public class HiddenParameterGraph : HiddenParameterGraphBase
{
	private const int NUM_INFO_VERTEX = 16;		// 頂点情報を保持する数

	private CircularBuffer m_VertexInfos = new CircularBuffer(false);

	/// <summary>
	/// Startメソッドだとオブジェクトが有効になってない時点でセットが呼ばれる時があったのでこちらで初期化する
	/// </summary>
	protected override void OnInitialize()
	{
		m_Vertices	= new Vector3[NUM_INFO_VERTEX];
		// This class writes triangle entries 15 to 44 of these 75; the 16 vertices cover the
		// band's vertices 6 to 15.
		m_Triangles	= new int[75];
		m_Colors	= new Color32[NUM_INFO_VERTEX];
		m_UVs		= new Vector2[NUM_INFO_VERTEX];
	}

	/// <summary>
	/// キャラのステータスが何に寄与しているかを設定
	/// </summary>
	/// <param name="unit">ユニット.</param>
	public void SetAlterStatus(MemberInfo memberInfo, Chara.AssistParam assistParam)
	{
		var unit = GlobalObject.instance.GetDoubleCharacterUnit(memberInfo);

		// p is the angle between axes, 72 degrees; len is the full-length axis that each rank
		// ratio scales.
		float p = 360f / 5;
		Vector3 len = new Vector3(0, 1, 0) * m_VertexLength;
		var isAlter = new bool[5];
		for (int i = 0; i < 5; i++)
		{
			var baseValue = GetParam(DISP_ORDER[i], unit, memberInfo.level);
			// The base value is read without the assist parameter and the current one with it plus
			// the member's boost, so any assist or boost makes the axis count as altered.
			var currentValue = GetParam(DISP_ORDER[i], unit, memberInfo.level, assistParam) + GetBoostParam(DISP_ORDER[i], memberInfo);
			CalcValueRatio(DISP_ORDER[i], currentValue, ref m_RankRatios[i]);
			m_VertexInfos[i].SetValue(baseValue, currentValue);
			isAlter[i] = currentValue > baseValue;
		}

		int triangleIndex = 15;

		for (int i = 0; i < 5; i++)
		{
			var next = i + 1;

			var vertex = m_VertexInfos[i];
			var index = vertex.VertexIndex;
			var rank = len * m_RankRatios[i];

			// Slot next (1 to 5) holds axis i's outer vertex, which this method does not write; it
			// becomes the inner edge of the band for this axis.
			m_Vertices[index] = m_Vertices[next];
			m_UVs[index] = Vector2.up;
			m_UVs[index + 1] = Vector2.up;

			if (vertex.IsAlter())
			{
				// Axis i is rotated 72 * i degrees about Z, and Vector3.forward shifts the point
				// one unit along Z. Example: i = 2 rotates len, scaled by its ratio, by 144
				// degrees.
				m_Vertices[index + 1] = Quaternion.Euler(0, 0, p * (next - 1)) * rank + Vector3.forward;
				m_Colors[index] = new Color32(0, 160, 160, 200);
				m_Colors[index + 1] = new Color32(0, 0, 255, 200);
			}
			else
			{
				// An unaltered axis puts both of its vertices on the same point, so its side of
				// the band has zero width.
				m_Vertices[index + 1] = m_Vertices[next];
				m_Colors[index] = new Color32(0, 0, 255, 200);
				m_Colors[index + 1] = new Color32(0, 0, 255, 200);
			}

			var nextIndex = vertex.Next.VertexIndex;

			// Two triangles per axis join this axis's vertex pair to the next axis's pair.
			// Example: i = 4 has index 14 and wraps to the node at 6, giving (14, 15, 7) and (14,
			// 7, 6).
			m_Triangles[triangleIndex] = index;
			m_Triangles[triangleIndex + 1] = index + 1;
			m_Triangles[triangleIndex + 2] = nextIndex + 1;
			m_Triangles[triangleIndex + 3] = index;
			m_Triangles[triangleIndex + 4] = nextIndex + 1;
			m_Triangles[triangleIndex + 5] = nextIndex;
			triangleIndex += 6;
		}

		m_Mesh.vertices = m_Vertices;
		m_Mesh.triangles = m_Triangles;
		m_Mesh.colors32 = m_Colors;
		m_Mesh.uv = m_UVs;
		m_Mesh.Optimize();
	}

	/// <summary>
	/// パラメータ取得
	/// </summary>
	/// <returns>The param.</returns>
	/// <param name="type">Type.</param>
	public int GetParam(ParamRankList.RankType type, Unit unit, int lv, Chara.AssistParam assistParam)
	{
		switch (type)
		{
			// 物理防御力
			case ParamRankList.RankType.Def:
				return UnitBase.GetDefWithAbility(unit, lv, assistParam);

			// スタンHP
			case ParamRankList.RankType.Max:
				return UnitBase.GetStunHpWithAbility(unit, lv, assistParam);

			// スタン攻撃値
			case ParamRankList.RankType.StunAtk:
				return UnitBase.GetStunAtkWithAbility(unit, lv, assistParam);

			// 会心力
			case ParamRankList.RankType.Critical:
				return UnitBase.GetCriticalWithAbility(unit, lv, assistParam);

			// 移動速度
			case ParamRankList.RankType.MoveSpeed:
				return UnitBase.GetMoveSpeedWithAbility(unit, lv, assistParam);
		}

		// Rank types other than the five hidden ones yield 0.
		return 0;
	}

	public class VertexInfo
	{
		/// <summary>
		/// Private so every node is created with a vertex index.
		/// </summary>
		private VertexInfo() { }
		public VertexInfo(int vertexIndex)
		{
			VertexIndex = vertexIndex;
		}

		public int	BaseParam		{ get; private set; }
		public int	CurrentParam	{ get; private set; }
		public int	VertexIndex		{ get; private set; }
		public VertexInfo Next		{ get; set; }
		public VertexInfo Back		{ get; set; }

		public void SetValue(int baseParam, int currentParam)
		{
			BaseParam = baseParam;
			CurrentParam = currentParam;
		}

		public bool IsAlter()
		{
			// Any difference counts, including a current value below the base.
			return BaseParam != CurrentParam;
		}
	}

	public class CircularBuffer
	{
		public CircularBuffer(bool isExtend)
		{
			// Each node owns two consecutive vertices, hence the step of 2: with isExtend false
			// the nodes get 6, 8, 10, 12 and 14.
			int startVertexIndex = isExtend ? NUM_INFO_VERTEX : 6;
			int num = 5;
			for (int i = 0; i < num; i++)
			{
				m_VertexInfo[i] = new VertexInfo(startVertexIndex + i * 2);
			}

			for (int i = 0; i < num - 1; i++)
			{
				m_VertexInfo[i].Next = m_VertexInfo[i + 1];
			}

			// The last node links back to the first, so Next on axis 4 reaches axis 0.
			m_VertexInfo[num - 1].Next = m_VertexInfo[0];

			for (int i = 1; i < num; i++)
			{
				m_VertexInfo[i].Back = m_VertexInfo[i - 1];
			}

			m_VertexInfo[0].Back = m_VertexInfo[num - 1];
		}

		private VertexInfo[] m_VertexInfo = new VertexInfo[5];

		public VertexInfo this[int indexer]
		{
			get
			{
				// No wrapping here: only indices 0 to 4 are valid, and moving around the ring goes
				// through Next and Back.
				return m_VertexInfo[indexer];
			}
		}
	}
}
