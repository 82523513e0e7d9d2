/*
 * Draws the altered-status overlay on the in-game radar graph of five stats. SetAlterStatus reads
 * each stat's base and live value from a Defender and stores them in a ring of five VertexInfo
 * entries. It then writes a pair of vertices per axis and two triangles joining each axis to the
 * next, and pushes the arrays to the mesh. The ring's Next links close the shape, so the fifth
 * axis joins back to the first.
 */
using System;
using UnityEngine;
using CYSAREX;
using static Chara;

[Serializable]
public class HiddenParameterGraphInGame : HiddenParameterGraphBase
{
	/// <summary>
	/// One axis of the overlay: its base and current values and the first of the two mesh vertices
	/// it owns, VertexIndex and VertexIndex+1.
	/// </summary>
	public class VertexInfo
	{
		private VertexInfo(){
		}

		public VertexInfo(int vertexIndex)
		{
			VertexIndex = vertexIndex;
		}

		public int BaseParam{
			get;
			private set;
		}

		public int CurrentParam{
			get;
			private set;
		}

		public int VertexIndex{
			get;
			private set;
		}

		public VertexInfo Next{
			get;
			set;
		}

		public VertexInfo Back{
			get;
			set;
		}

		public void SetValue(int baseParam, int currentParam){
			BaseParam = baseParam;
			CurrentParam = currentParam;
		}
		
		public bool IsAlter(){
			return BaseParam != CurrentParam;
		}
	}  

	public class CircularBuffer
	{
		public CircularBuffer(bool isExtend)
		{
			// With false the five entries take indices 6, 8, 10, 12 and 14, so their pairs fill
			// vertices 6-15 of the 16-vertex array.
			int startVertexIndex = isExtend ? NUM_INFO_VERTEX : 6;
			int numInfo = 5;
			for(int i = 0;i < numInfo;++i){
				m_VertexInfo[i] = new VertexInfo( startVertexIndex + i * 2);
			}
			for(int i = 0;i < numInfo - 1;++i){
				m_VertexInfo[i].Next = m_VertexInfo[i+1];
			}
			// Closes the ring so entry 4's Next is entry 0; below, entry 0's Back is entry 4.
			m_VertexInfo[numInfo-1].Next = m_VertexInfo[0];
			for(int i = 1;i < numInfo;++i){
				m_VertexInfo[i].Back = m_VertexInfo[i-1];
			}
			m_VertexInfo[0].Back = m_VertexInfo[numInfo-1];
		}

		public VertexInfo this[int indexer]{
			get{ return m_VertexInfo[indexer]; }
		}
		VertexInfo[] m_VertexInfo = new VertexInfo[5];
	}

	const int NUM_INFO_VERTEX = 16;

	protected override void OnInitialize () {
		m_Vertices = new Vector3[NUM_INFO_VERTEX];
		// 45 indices make 15 triangles; SetAlterStatus writes only indices 15-44, six per axis.
		m_Triangles = new int[ 45];
		
		m_Colors = new Color32[NUM_INFO_VERTEX];
		m_UVs = new Vector2[NUM_INFO_VERTEX];
	}
	
	CircularBuffer m_VertexInfos = new CircularBuffer(false);

	public void SetAlterStatus(Defender defender){
		// 360 / 5 is integer division and gives exactly 72 degrees between axes.
		const float angle = 360 / 5;
		Vector3 length = new Vector3( 0, 1.0f, 0.0f) * m_VertexLength;

		bool[] alter = new bool[5];
		for( int i = 0; i < 5; ++i){
			int baseParam = GetParam( DISP_ORDER[i], defender.unit, defender.level);
			int currentParam = GetParam( DISP_ORDER[i], defender);
			// Stores the live value's ratio in m_RankRatios[i], which scales the outer vertex
			// below.
			CalcValueRatio( DISP_ORDER[i], currentParam, ref m_RankRatios[i]);

			m_VertexInfos[i].SetValue( baseParam, currentParam);
			alter[i] = currentParam > baseParam;
		}
		int idxTriangle = 15;
		for(int i = 0 ; i < 5;++i){
			int vertexRank = i+1;
			var vertexInfo = m_VertexInfos[i];
			int vertex1 = vertexInfo.VertexIndex;
			Vector3 param = length * m_RankRatios[i];
			// The inner vertex copies the position already stored at index i+1.
			m_Vertices[vertex1] = m_Vertices[vertexRank];
			m_UVs[vertex1] = Vector2.up;
			m_UVs[vertex1+1] = Vector2.up;
			// IsAlter is true for any difference, up or down. An unchanged axis puts both of its
			// vertices on the same point, so its triangles have no area.
			if(vertexInfo.IsAlter()){
				m_Vertices[vertex1+1] = Quaternion.Euler(0f, 0f, angle * (vertexRank-1)) * param + Vector3.forward;
				m_Colors[vertex1] = new Color32( 0, 160, 160, 200);
				m_Colors[vertex1+1] = new Color32( 0, 0, 255, 200);
			}else{
				m_Vertices[vertex1+1] = m_Vertices[vertexRank];
				m_Colors[vertex1] = new Color32( 0, 0, 255, 200);
				m_Colors[vertex1+1] = new Color32( 0, 0, 255, 200);
			}
			
			// Quad between this axis and the next: for i = 4, vertex1 = 14 and Next is entry 0 at
			// 6, giving triangles (14,15,7) and (14,7,6).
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
	/// Live values of the five hidden stats for a Defender. Only Critical is computed, by adding
	/// the Critical boost to the ability-adjusted value; any other type gives 0.
	/// </summary>
	public int GetParam(ParamRankList.RankType type, Defender defender){
		switch (type) {
			case ParamRankList.RankType.Def:	{	return defender.Def;																		}
			case ParamRankList.RankType.Max:	{	return defender.maxStunHp;																	}
			case ParamRankList.RankType.StunAtk:{	return defender.stunAtk;																	}	
			case ParamRankList.RankType.Critical:{	return UnitBase.GetCriticalWithAbilityAndBoost(defender.unit, defender.level, defender.assistParam, defender.GetBoostParam(ParameterBoostData.ParameterType.Critical));}
			case ParamRankList.RankType.MoveSpeed:{	return defender.Speed;																		}
			default:{															return 0;																}
		}
	}
}
