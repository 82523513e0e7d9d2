/*
 * Extends the radar mesh with a second outline for stats changed by an assist parameter and
 * boosts. OnInitialize sizes the arrays for 16 vertices: the center, the five fan points written
 * by SetUnit, and two extra vertices per axis from index 6, assigned by the CircularBuffer.
 * SetAlterStatus must follow SetUnit. It copies each fan point, places a second point at the
 * changed ratio, and stitches neighbouring axes into quads after the 15 fan indices before
 * updating the shared mesh.
 */
using UnityEngine;

[System.Serializable]
public class DoubleParameterGraph : DoubleParameterGraphBase
{
	private const int NUM_INFO_VERTEX = 16;

	CircularBuffer m_VertexInfos = new CircularBuffer(false);

	protected override void OnInitialize()
	{
		m_Vertices  = new Vector3[NUM_INFO_VERTEX];
		// 45 indices: 15 for the five fan triangles and 30 for the five quads of two triangles
		// each.
		m_Triangles = new int[3 * (NUM_INFO_VERTEX - 1)];
		m_Colors    = new Color32[NUM_INFO_VERTEX];
		m_UVs       = new Vector2[NUM_INFO_VERTEX];
	}

	public void SetAlterStatus(MemberInfo memberInfo, Chara.AssistParam assistParam)
	{
		var unit = GlobalObject.instance.GetDoubleCharacterUnit(memberInfo);
		float angle = 360 / 5;

		Vector3 base_vtx = new Vector3(0, 1, 0) * m_VertexLength;
		bool[]  isAlters = new bool[5];

		for(int i = 0; i < 5; ++i)
		{
			int baseParam = GetParam(DISP_ORDER[i], unit, memberInfo.level);
			// The changed value is the assist-adjusted stat plus the boost; the ratio written here
			// replaces the one SetUnit stored, so later rank lookups reflect it.
			int currentParam = GetParam(DISP_ORDER[i], unit, memberInfo.level, assistParam) + GetBoostParam(DISP_ORDER[i], memberInfo);
			// 各指標の値を算出
			CalcValueRatio(DISP_ORDER[i], currentParam, ref m_RankRatios[i]);
			// Keeping both values lets IsAlter tell whether this axis gets a separate outer point.
			m_VertexInfos[i].SetValue(baseParam, currentParam);
			
			isAlters[i] = currentParam > baseParam;
		}
		
		// 基本の5ポリゴンの後ろから
		int triangleidx = 5 * 3;
		
		// Quads start at index 15, right after the fan triangles.
		for(int i = 0; i < 5; ++i)
		{
			int next = i + 1;
			
			var info = m_VertexInfos[i];
			int vtx_idx = info.VertexIndex;
			Vector3 pos0 = base_vtx * m_RankRatios[i];
			
			// The inner copy reuses the fan point from SetUnit, so each quad begins on the base
			// outline.
			m_Vertices[vtx_idx] = m_Vertices[next];
			m_UVs[vtx_idx] = Vector2.up;
			m_UVs[vtx_idx+1] = Vector2.up;
			
			if(info.IsAlter() == true)
			{

				// Changed axes get an outer point at the new ratio, rotated like the fan point for
				// that axis and moved one unit along z.
				m_Vertices[vtx_idx+1]   = Quaternion.Euler(0, 0, angle * (next - 1)) * (pos0) + Vector3.forward * 1;
				m_Colors[vtx_idx] = new Color32(0, 160, 160, 200);
				m_Colors[vtx_idx+1] = new Color32(0, 0, 255, 200);
				
			}
			else
			{
				// Unchanged axes put both vertices on the fan point, so that side of the quad
				// collapses.
				m_Vertices[vtx_idx+1]   = m_Vertices[next];
				m_Colors[vtx_idx] = new Color32(0, 0, 255, 200);
				m_Colors[vtx_idx+1] = new Color32(0, 0, 255, 200);
			}

			{
				// Next wraps from axis 4 to axis 0, so the fifth quad joins the last axis back to
				// the first, e.g. vertices 14 and 15 with 6 and 7.
				int vtx_idx1 = info.Next.VertexIndex;

				// The two triangles (v, v+1, n+1) and (v, n+1, n) cover the band between the inner
				// and outer points of this axis and the next.
				m_Triangles[triangleidx] = vtx_idx;
				m_Triangles[triangleidx+1] = vtx_idx+1;
				m_Triangles[triangleidx+2] = vtx_idx1+1;
				
				m_Triangles[triangleidx+3] = vtx_idx;
				m_Triangles[triangleidx+4] = vtx_idx1+1;
				m_Triangles[triangleidx+5] = vtx_idx1;
				triangleidx += 6;
			}
		}
		
		// Mesh情報の更新
		m_Mesh.vertices = m_Vertices;
		// The mesh is not reassigned to the filter, because SetUnit already pointed the filter at
		// m_Mesh.
		m_Mesh.triangles = m_Triangles;
		m_Mesh.colors32 = m_Colors;
		m_Mesh.uv = m_UVs;
		m_Mesh.Optimize();
	}


	#region - 変動パラメータ算出メソッド

	/// <summary>
	/// パラメータを取得します.
	/// </summary>
	/// <returns>パラメータ.</returns> 
	public int GetParam(ParamRankList.RankType type, Unit unit, int lv, Chara.AssistParam assistParam)
	{
		switch(type)
		{
		// Same mapping as the base GetParam, but through the ability-aware getters; attack is
		// again multiplied by unit.hit, and attack range takes no level.
		case ParamRankList.RankType.Atk:        return UnitBase.GetAtkWithAbility(unit, lv, assistParam) * unit.hit;
		case ParamRankList.RankType.Hp:         return UnitBase.GetHpWithAbility(unit, lv, assistParam);
		case ParamRankList.RankType.Recovery:   return UnitBase.GetRspWithAbility(unit, lv, assistParam);
		case ParamRankList.RankType.AtkRange:   return UnitBase.GetAtkRangeWithAbility(unit, assistParam);
		case ParamRankList.RankType.AtkSpeed:   return UnitBase.GetAspWithAbility(unit, lv, assistParam);
		case ParamRankList.RankType.Def:        return UnitBase.GetDefWithAbility(unit, lv, assistParam);
		case ParamRankList.RankType.Max:        return UnitBase.GetStunHpWithAbility(unit, lv, assistParam);
		case ParamRankList.RankType.StunAtk:    return UnitBase.GetStunAtkWithAbility(unit, lv, assistParam);
		case ParamRankList.RankType.Critical:   return UnitBase.GetCriticalWithAbility(unit, lv, assistParam);
		case ParamRankList.RankType.MoveSpeed:  return UnitBase.GetMoveSpeedWithAbility(unit, lv, assistParam);
		}
		return 0;
	}
	#endregion

	/// <summary>
	/// スパイダー図の頂点情報クラスです.
	/// </summary>
	public class VertexInfo
	{
		/// <summary>
		/// Hiding the parameterless constructor means every instance gets a vertex index.
		/// </summary>
		private VertexInfo(){}

		/// <summary>コンストラクタ. </summary>
		/// <param name="vertexIndex">頂点インデックス</param>
		public VertexInfo(int vertexIndex)
		{
			VertexIndex = vertexIndex;
		}

		/// <summary>基本値. </summary>
		public int BaseParam
		{
			get;	
			private set;
		}
		
		/// <summary>現在の値. </summary>
		public int CurrentParam
		{
			get;
			private set;
		}

		/// <summary>頂点のインデックス. </summary>
		public int VertexIndex
		{
			get;
			private set;
		}
		
		/// <summary>次の頂点オブジェクト. </summary>
		public VertexInfo Next
		{
			get;
			set;
		}
		
		/// <summary>一つ戻る頂点オブジェクト. </summary>
		public VertexInfo Back
		{
			get;
			set;
		}
		
		/// <summary>値を設定します. </summary>
		/// <param name="baseParam">基本値</param>
		/// <param name="currentParam">現在の値</param>
		public void SetValue(int baseParam, int currentParam)
		{
			BaseParam = baseParam;
			CurrentParam = currentParam;
		}
		
		/// <summary>値が変動しているかを判定します</summary>
		/// <returns>trueで変動あり. falseで変動なし</returns>
		public bool IsAlter()
		{
			// Any difference counts, whether an increase or a decrease.
			return BaseParam != CurrentParam;
		}
	}

	/// <summary>
	/// Five VertexInfo nodes linked into a ring in both directions, so each axis can reach its
	/// neighbour without index wrapping.
	/// </summary>
	public class CircularBuffer
	{
		VertexInfo[] m_VertexInfo = new VertexInfo[5];

		public CircularBuffer(bool isExtend)
		{
			const int NUM_DEFAULT_VERTEX = 6;  //!< 通常時の頂点数(5頂点 + 中心頂点)
			// Extra vertices start after the center plus five fan points (6) or after all 16; with
			// 6 the axes get 6, 8, 10, 12 and 14, and each also uses the next index.
			int offset = (isExtend == false ? NUM_DEFAULT_VERTEX : NUM_INFO_VERTEX);

			int length = 5;

			for(int i = 0; i < length; ++i)
			{
				// 中心(0) + 状態異常用
				m_VertexInfo[i] = new VertexInfo(offset + (i * 2));
			}
			
			for(int i = 0; i < length - 1; ++ i)
			{
				m_VertexInfo[i].Next = m_VertexInfo[i+1];
			}
			// Closes the ring: the last node's Next is the first.
			m_VertexInfo[length - 1].Next = m_VertexInfo[0];
			
			for(int i = 1; i < length ; ++ i)
			{
				m_VertexInfo[i].Back = m_VertexInfo[i-1];
			}
			// Likewise, the first node's Back is the last.
			m_VertexInfo[0].Back = m_VertexInfo[length - 1];
		}

		public VertexInfo this[int indexer]
		{
			get
			{
				return m_VertexInfo[indexer];
			}
		}
	}
}
