/*
 * Holds inspector-assigned references to the labels, bars, sprites, textures and mesh filters of a
 * player and unit detail display, along with player parameter and rank data. It has no methods of
 * its own; other code reads these fields and writes values into the widgets. The nested classes
 * group the widgets of one unit's detail panel: a name and rarity plate, a parameter graph, skill
 * text, level, cost, ability icons and a limit gauge. Each nested class is Serializable, so Unity
 * stores its fields as sub-objects and shows them in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDetailViewerPack : MonoBehaviour
{
	public UILabel m_nameLabel;
	public UILabel m_rankLabel;
	public HBar m_expBar;
	public UILabel m_auraLabel;
	public HBar m_auraBar;
	public HBar m_overAuraBar;
	/// <summary>
	/// One label for each aura time display; the list length comes from the inspector.
	/// </summary>
	public List<UILabel> m_auraTimeLabels;
	public UILabel m_moneyLabel;
	public UILabel m_gemLabel;

	public UISprite m_abilityLvHighSprite_00;
	public UISprite m_abilityLvLowSprite_00;

	[System.Serializable]
	public class UnitDetailObjects
	{
		public UnitDetailPlateObject	plateObject;		// 名前、レアリティ描画部.
		public UnitDetailGraphObject	graphObject;		// ステータスグラフ部.
		public UnitDetailSkillObject	skillObject;		// スキル名、スキルレベル、詳細.
		public UILabel m_levelLabel;
		public GameObject m_restExpObject;
		public UILabel m_restExpLabel;
		public HBar m_restExpBar;
		public UILabel m_costLabel;
		public List<AbilityIcon> m_abilityIcons;
		public UITexture m_rareTexture;
		public UITexture m_poseTexture;
		public GameObject m_limitPlateParent;					// limit Plate parent
		public UISprite m_limitTypeIcon;
		public HBar m_limitBar;
	}
	/// <summary>
	/// The single instance through which the unit detail widgets are reached; its nested objects
	/// are also Serializable, so the whole tree is edited in one place.
	/// </summary>
	public UnitDetailObjects	m_unitDetailObject;
	
	[System.Serializable]
	public class UnitDetailPlateObject
	{
		public UILabel m_unitIdLabel;
		public UILabel m_unitNameLabel;
		public UISprite m_rareIcon;
		public UISprite m_typeIcon;
		public UILabel m_typeLabel;
		public UISprite m_attrIcon;
		public UILabel m_attrLabel;
	}

	[System.Serializable]
	public class UnitDetailGraphObject
	{
		[System.Serializable]
		public class GraphParamObject
		{
			public UILabel m_rankLabel;
			public UILabel m_paramLabel;
		}
		public GraphParamObject	m_hpObject;
		public GraphParamObject	m_atkObject;
		public GraphParamObject	m_aspObject;
		public GraphParamObject	m_rngObject;
		public GraphParamObject	m_rspObject;
		/// <summary>
		/// Mesh filter for the graph shape itself, separate from the five label pairs.
		/// </summary>
		public MeshFilter		m_graph;
	};

	[System.Serializable]
	public class UnitDetailSkillObject
	{
		public UILabel m_skillNameLabel;
		public UILabel m_skillLevelLabel;
		public UILabel m_execSkillPointLabel;
		public UILabel m_skillInfoLabel;
		public UILabel m_supportSkillNameLabel;
		public UILabel m_supportSkillInfoLabel;
		public GameObject m_supportIconParent;					// parent for support icon
		public UISprite m_supportIcon1;							// UI support icon.
		public UISprite m_supportIcon2;
	};

	/// <summary>
	/// Section title labels, held as a list whose size is set in the inspector.
	/// </summary>
	public List<UILabel> m_titleLabelList;
	public UILabel m_levelLabel;
	public UILabel m_nextLevelExpLabel;
	public UILabel m_costValueLabel;
	public UILabel m_skillInfoLabel;
	public UILabel m_supportSkillInfoLabel;	// support
	public UILabel m_skillNameLabel;						// skill name
	public UILabel m_supportSkillNameLabel;					// support name
	public UILabel m_skillLevelLabel;
	public UILabel m_execPointValueLabel;
	public UILabel m_hpParamLabel;
	public UILabel m_atkParamLabel;
	public UILabel m_speedParamLabel;
	public UILabel m_atkRangeParamLabel;
	public UILabel m_recoveryParamLabel;
	public UISprite m_attributeSprite;

	public UISprite m_typeSprite;
	public UITexture m_pose;
	public UISprite m_limitedIconSprite;
	public UISprite m_limitedImitation;
	public GameObject m_LimitedGauge;					// limit通過状況ゲージof プレイヤーのユニット
	/// <summary>
	/// Seven individually assigned ability sprites, numbered 00 to 06, separate from the
	/// m_abilityIcons list in UnitDetailObjects.
	/// </summary>
	public UISprite m_abilityIconSprite_00;
	public UISprite m_abilityIconSprite_01;
	public UISprite m_abilityIconSprite_02;
	public UISprite m_abilityIconSprite_03;
	public UISprite m_abilityIconSprite_04;
	public UISprite m_abilityIconSprite_05;
	public UISprite m_abilityIconSprite_06;

	public MeshFilter m_parameterGraph;

	/// <summary>
	/// Each notice pairs an icon object with its own label, so the icon can be shown or hidden
	/// independently of the text.
	/// </summary>
	public GameObject m_teamNoticeIcon;
	public UILabel	m_teamNoticeLabel;

	public GameObject m_gachaNoticeIcon;
	public UILabel	m_gachaNoticeLabel;
	
	public GameObject m_friendNoticeIcon;
	public UILabel		m_friendNoticeLabel;
	
	
	[SerializeField]
	public PlayerParam m_paramData;
	
	[SerializeField]
	public ParamRankList m_rankData;
}
