/*
 * Builds a five-axis radar mesh for a unit. SetUnit runs Initialize on first use, which sets up
 * the renderer, loads the shared material and lets the subclass allocate the vertex, triangle,
 * color and UV arrays in OnInitialize. For each axis in DISP_ORDER it reads a stat with GetParam,
 * turns it into a ratio with CalcValueRatio against that stat's rank thresholds, stores it in
 * m_RankRatios and places the outer vertex at that fraction of m_VertexLength. The stored ratios
 * let GetParamRankIndex and the rank string and color lookups report a rank per stat once SetUnit
 * has run.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public abstract class CommonParameterGraphBase : DeckUnitBase
{
	private const string PATH_MESH_MATERIAL = "UnitData/ParamGraphMesh";

	private const float DEFAULT_LENGTH_VERTEX = 1.0f;  //!< スパイダー図の基本頂点長

	protected MeshRenderer m_MeshRendererer;

	protected MeshFilter m_MeshFilter;

	protected Mesh m_Mesh;

	protected Vector3[] m_Vertices;

	protected int[] m_Triangles;

	protected Color32[] m_Colors;

	protected Vector2[] m_UVs;

	/// <summary>
	/// Slot i picks the stat drawn on axis i, and m_RankRatios[i] holds its ratio; subclasses fill
	/// this array before SetUnit runs.
	/// </summary>
	protected ParamRankList.RankType[] DISP_ORDER = new ParamRankList.RankType[5];

	[SerializeField]
	protected float m_VertexLength = DEFAULT_LENGTH_VERTEX;

	/// <summary>
	/// 各指標の値.
	/// </summary>
	protected float[] m_RankRatios = new float[5];

	protected abstract void OnInitialize();

	protected static readonly float DIV_RANK = 0.1f;

	protected bool IsStart
	{
		get;
		set;
	}

	protected bool IsHiddenParam
	{
		get;
		set;
	}


	/// <summary>
	/// Set by SetUnit and read by GetBoostParam, so later boost lookups use the flag from the most
	/// recent SetUnit call.
	/// </summary>
	bool m_isAddMixBoost;


	protected void Initialize()
	{
		// Runs once; later calls return early so the material load and mesh creation are not
		// repeated.
		if(IsStart == true)
		{	
			return;
		}
			
		IsStart = true;

		// Renderer Component 取得
		m_MeshRendererer = GetComponent<MeshRenderer>();
		m_MeshRendererer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		m_MeshRendererer.receiveShadows = false;

		// MeshFilter Component 取得
		m_MeshFilter = GetComponent<MeshFilter>();

		m_MeshRendererer.sharedMaterial = Resources.Load(PATH_MESH_MATERIAL, typeof(Material)) as Material;
		m_Mesh = new Mesh();

		// The subclass allocates the mesh arrays here, and SetUnit writes into them, so they must
		// exist before it runs.
		OnInitialize();
	}

	public void SetEnable(bool isEnable)
	{
		// Before Initialize the renderer reference is unset, so the call is ignored.
		if(IsStart == true)
		{
			m_MeshRendererer.enabled = isEnable;
		}
	}

	/// <summary>
	/// 頂点の長さをセットします.<br/>
	/// 長さの引数は 1 ~ 3 の値にしてください.
	/// </summary>
	/// <param name="length">頂点の長さ.</param>
	public void SetVertexLength(float length, bool isRebuild = false)
	{
		m_VertexLength = length;
	}

	#region   マルチパラメータ算出用メソッド
	/// <summary>
	/// パラメータを取得します.
	/// </summary>
	/// <returns>パラメータ.</returns> 
	protected int GetParam(ParamRankList.RankType type, Unit unit, int lv)
	{
		switch(type)
		{
		// Attack is multiplied by unit.hit, e.g. 120 attack with hit 3 gives 360 for ranking.
		case ParamRankList.RankType.Atk:        return UnitBase.GetAtk(unit, lv) * unit.hit;
		case ParamRankList.RankType.Hp:         return UnitBase.GetHp(unit, lv);
		case ParamRankList.RankType.Recovery:   return UnitBase.GetRsp(unit, lv);
		case ParamRankList.RankType.AtkRange:   return UnitBase.GetAtkRange(unit);
		case ParamRankList.RankType.AtkSpeed:   return UnitBase.GetAsp(unit, lv);
		case ParamRankList.RankType.Def:        return UnitBase.GetDef(unit, lv);
		// Max reads the stun HP value.
		case ParamRankList.RankType.Max:        return UnitBase.GetStunHp(unit);
		case ParamRankList.RankType.StunAtk:    return UnitBase.GetStunAtk(unit);
		case ParamRankList.RankType.Critical:   return UnitBase.GetCritical(unit);
		case ParamRankList.RankType.MoveSpeed:  return UnitBase.GetMoveSpeed(unit);
		}
		return 0;
	}

	protected int GetBoostParam(ParamRankList.RankType type, MemberInfo mi)
	{
		// Without boost data every stat contributes 0, whatever the mix flag says.
		if(mi.boost == null)
		{
			return 0;
		}

		var gd = GlobalObject.instance;
		switch(type)
		{
		// Each case adds the global resPowerUpGetBst bonus for the same stat only when
		// m_isAddMixBoost is set.
		case ParamRankList.RankType.Atk:        return mi.boost.Atk + (m_isAddMixBoost ? gd.resPowerUpGetBst.Atk : 0);
		case ParamRankList.RankType.Hp:         return mi.boost.Hp + (m_isAddMixBoost ? gd.resPowerUpGetBst.Hp : 0);
		case ParamRankList.RankType.Recovery:   return mi.boost.Rsp + (m_isAddMixBoost ? gd.resPowerUpGetBst.Rsp : 0);
		case ParamRankList.RankType.AtkRange:   return mi.boost.Rng + (m_isAddMixBoost ? gd.resPowerUpGetBst.Rng : 0);
		case ParamRankList.RankType.AtkSpeed:   return mi.boost.Asp + (m_isAddMixBoost ? gd.resPowerUpGetBst.Asp : 0);
		case ParamRankList.RankType.Def:        return mi.boost.Def + (m_isAddMixBoost ? gd.resPowerUpGetBst.Def : 0);
		case ParamRankList.RankType.Max:        return mi.boost.StunHp + (m_isAddMixBoost ? gd.resPowerUpGetBst.StunHp : 0);
		case ParamRankList.RankType.StunAtk:    return mi.boost.StunAtk + (m_isAddMixBoost ? gd.resPowerUpGetBst.StunAtk : 0);
		case ParamRankList.RankType.Critical:   return mi.boost.Critical + (m_isAddMixBoost ? gd.resPowerUpGetBst.Critical : 0);
		case ParamRankList.RankType.MoveSpeed:  return mi.boost.Spd + (m_isAddMixBoost ? gd.resPowerUpGetBst.Spd : 0);
		}
		return 0;
	}

	protected float GetRankRatio(ParamRankList.RankType type)
	{
		// Linear search: the first DISP_ORDER slot holding type gives its ratio, and a type not on
		// the graph yields 0.
		for(int i = 0; i < DISP_ORDER.Length; ++i)
		{
			if(DISP_ORDER[i] == type)
			{
				return m_RankRatios[i];
			}
		}
		return 0.0f;
	}

	public int GetParamRankIndex(ParamRankList.RankType type)
	{
		// Each 0.1 of ratio is one rank step, capped at 9: ratio 0.35 gives 3, and ratio 1 gives
		// 10, which is clamped to 9.
		return Mathf.Min(9, Mathf.FloorToInt(GetRankRatio(type) / DIV_RANK));
	}

	public string GetParamRankString(int idx)
	{
		return DataParamRankList.RankString[idx];
	}

	public Color GetParamRankColor(int idx)
	{
		return DataParamRankList.RankColor[idx];
	}
	#endregion


	#region   Override Methods


	/// <summary>
	///  内部情報を更新します.
	/// </summary>
	/// <param name="member">MemberInfo</param>
	/// <param name="deckIndexId">DeckIndex</param>
	public override void SetUnit(MemberInfo member, int deckIndexId, bool isParamBoost = false)
	{
		if(IsStart == false)
		{
			Initialize();
		}

		var unit = GlobalObject.instance.GetDoubleCharacterUnit(member);

		m_isAddMixBoost = isParamBoost;

		// Integer division gives 72 degrees between axes.
		float angle = 360 / 5;

		// Axis 0 points up along y, and its length scales every outer vertex.
		Vector3 base_vtx = new Vector3(0, 1, 0) * m_VertexLength;

		int lv = member.level;
		// Vertex 0 is the center and stays at the origin from array allocation; vtx_idx runs 1 to
		// 5 for the outer points, and each triangle's first slot keeps its zero, so triangle k is
		// (0, k, k+1).
		for(int i = 0, vtx_idx = 1, tri_idx = 1; i < 5; ++i, ++vtx_idx, tri_idx += 3)
		{
			int param = GetParam(DISP_ORDER[i], unit, lv);
			CalcValueRatio(DISP_ORDER[i], param, ref m_RankRatios[i]);
			Vector3 vec = base_vtx * m_RankRatios[vtx_idx - 1];
			// Rotating about z by 72 degrees per axis lays the points counterclockwise from the
			// top, e.g. axis 2 sits at 144 degrees.
			m_Vertices[vtx_idx] = Quaternion.Euler(0, 0, angle * (vtx_idx - 1)) * vec;
			m_Colors[vtx_idx] = new Color32(239, 129, 15, 200);
			m_UVs[vtx_idx] = Vector2.up;
			m_Triangles[tri_idx  ] = vtx_idx;
			m_Triangles[tri_idx+1] = vtx_idx + 1;
		}
		// ポリゴンの中心の色は設定しておく
		m_Colors[0] = new Color32(255, 255, 160, 200);

		// The last triangle would reference vertex 6; pointing it back at vertex 1 closes the fan
		// as (0, 5, 1).
		m_Triangles[14] = 1;

		// Mesh情報の更新
		m_Mesh.vertices  = m_Vertices;
		m_Mesh.triangles = m_Triangles;
		m_Mesh.colors32  = m_Colors;
		m_Mesh.uv        = m_UVs;
		m_Mesh.Optimize();

		// The filter now renders m_Mesh, and SetAlterStatus in the subclass later updates this
		// same Mesh object.
		m_MeshFilter.mesh = m_Mesh;
	}
	#endregion

	/// <summary>
	/// Finds the first threshold in the stat's ParamRankList that current does not exceed, gives
	/// 0.1 per threshold passed and interpolates inside the band. Example with thresholds 100, 200,
	/// 300 and current 150: index 1, base 0.1, prev 100, fraction (150-100)/(200+1-100) about
	/// 0.495, so the ratio is about 0.1495. Reaching the last threshold gives 1.
	/// </summary>
	protected void CalcValueRatio(ParamRankList.RankType type, int current, ref float valueRatio)
	{
		valueRatio = 0;
		var prd = UnitBase.ParamRank(type);
		// Stats with no rank data stay at 0.
		if(prd == null)
		{
			return;
		}

		var length = prd.ParamRankList.Count;
		if(current >= prd.ParamRankList[length - 1])
		{
			valueRatio = 1;
			return;
		}

		int outdex = length - 1;

		int i = 0;
		for(i = 0;i < length; ++i)
		{
			if(current <= prd.ParamRankList[i])
			{
				outdex = i;
				break;
			}
		}

		valueRatio = outdex * DIV_RANK;

		// The first band starts from 0, so current 50 with a first threshold of 100 gives 50/101
		// times 0.1, about 0.0495.
		float prev = (outdex == 0 ? 0 : prd.ParamRankList[outdex-1]);
		// Equal neighbouring thresholds leave an empty band, so the ratio stays at the band start
		// without interpolation, or becomes 0.07 for the hidden stats.
		if(prev == prd.ParamRankList[outdex])
		{
			if(IsHiddenParam)
			{
				valueRatio = 0.07f;
			}
			return;
		}

		float color0 = (current - prev) / (prd.ParamRankList[outdex] + 1 - prev);

		valueRatio = valueRatio + color0*0.1f;

		// Hidden stats never drop below 0.07, so their axis never draws shorter than 0.07 of the
		// length.
		if(IsHiddenParam)
		{
			if(valueRatio <= 0.07f)
			{
				valueRatio = 0.07f;
			}
		}
	}
}
