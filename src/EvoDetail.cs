/*
 * Drives a two-slot evolution preview, with slot 0 of m_infoList showing the base member and slot
 * 1 the evolved member. DetailSet fills both slots and decides whether double-character drawing is
 * on. While it is on, Update alternates both slots between the main and sub member infos.
 * DetailReSet replaces only the evolved side, reusing the material flag stored by DetailSet or
 * SetEnoughMaterialFlag. The list must hold at least two entries, since every method indexes 0 and
 * 1 directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvoDetail : MonoBehaviour {

	/// <summary>
	/// Seconds between swaps of the displayed main and sub characters in Update.
	/// </summary>
	const float CHANGE_SUB_CHARA_TIME = 7.0f;					


	//---------------------------------------
	// メンバ
	//---------------------------------------
	[SerializeField]
	List<UnitEvoDetail>	m_infoList;								

	MemberInfo	m_baseInfo;										
	MemberInfo	m_evoInfo;										
	MemberInfo	m_baseSubInfo;									
	MemberInfo	m_evoSubInfo;									

	bool		m_isEnoughMaterial;								
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; Instance falls back to a scene search while it is
	/// null.
	/// </summary>
	static EvoDetail	_instance;								

	bool		m_isDoubleCharacterDraw;						
	float		m_timer;										
	/// <summary>
	/// True while the main pair is shown; DetailSet resets it so each new preview starts on the
	/// main pair.
	/// </summary>
	bool		m_isDrawFirstChara = true;						


	//---------------------------------------
	// インスタンス
	//---------------------------------------
	public static EvoDetail Instance {
		get {
			if( _instance == null ) {
				_instance = FindObjectOfType( typeof(EvoDetail) ) as EvoDetail;
			}
			return _instance;
		}
	}
	//==================================================================================================//
	private void OnDestroy() {
		_instance = null;
		m_infoList = null;
		m_baseInfo = null;
		m_evoInfo = null;
	}

	//==================================================================================================//
	private void Awake() {
		_instance = this;
	}

	//==================================================================================================//
	private void Update() {

		// Nothing alternates unless DetailSet found both members to be double-character mains.
		if( !m_isDoubleCharacterDraw ) return;						

		//--------------------------------
		m_timer += Time.deltaTime;
		// The timer is set back to zero rather than reduced by the period, so any overshoot in the
		// frame that crosses 7 seconds is dropped.
		if( m_timer >= CHANGE_SUB_CHARA_TIME ) {

			m_isDrawFirstChara = !m_isDrawFirstChara;
			if( m_isDrawFirstChara ) {
				m_infoList[0].SetMember( m_baseInfo, -1, false );
				m_infoList[1].SetMember( m_evoInfo, -1, false );
				// The deformed drawing of the evolved slot is turned on with the main pair and off
				// with the sub pair.
				m_infoList[1].SetDrawDeformChara( true );
			} else {
				m_infoList[0].SetMember( m_baseSubInfo, -1, false );
				m_infoList[1].SetMember( m_evoSubInfo, -1, false );
				m_infoList[1].SetDrawDeformChara( false );
			}
			m_timer = 0.0f;
		}
	}


	//==================================================================================================//
	public void SetDetailDisable() { 

		foreach( UnitEvoDetail info in m_infoList ) { 
			info.enabled = false;
			info.UnloadCharaTexture();
		}
	} 

	//==================================================================================================//
	public void DetailSet( MemberInfo memberInfo, MemberInfo evoMemberInfo, bool isEnoughMaterial ) { 
		m_baseInfo = memberInfo;
		m_evoInfo  = evoMemberInfo;

		m_baseSubInfo = null;
		m_evoSubInfo  = null;
		m_isDoubleCharacterDraw = false;
		// Sub infos are built only when both sides are double-character mains; if only one is, the
		// fields stay null and no alternation happens.
		if( memberInfo.IsDoubleCharacterMain() && evoMemberInfo.IsDoubleCharacterMain() ) {
			m_baseSubInfo = GlobalObject.instance.CreateDoubleCharacterSubMemberInfo( memberInfo );
			m_evoSubInfo  = GlobalObject.instance.CreateDoubleCharacterSubMemberInfo( evoMemberInfo );
			m_isDoubleCharacterDraw = true;
		}

		m_infoList[0].SetSubCharaDrawFlag( false );
		// Only the evolved slot gets the sub-character flag; the base slot always has it off.
		m_infoList[1].SetSubCharaDrawFlag( m_isDoubleCharacterDraw );

		m_infoList[0].enabled = true;
		m_infoList[0].SetMember( memberInfo, -1, false );
		m_infoList[0].SetTexState( false, true );

		m_infoList[1].enabled = true;
		m_infoList[1].SetMember( evoMemberInfo, -1, false );
		// Only the evolved slot's texture state depends on whether materials suffice; the base
		// slot is always passed false, true.
		m_infoList[1].SetTexState( true, isEnoughMaterial );

		m_isEnoughMaterial = isEnoughMaterial;

		m_infoList[1].SetDrawDeformChara( true );
		m_isDrawFirstChara = true;
		m_timer = 0.0f;
	} 

	//==================================================================================================//
	public void SetEnoughMaterialFlag( bool isEnoughMaterial ) { 
		m_isEnoughMaterial = isEnoughMaterial;
	} 

	//==================================================================================================//
	public void DetailReSet( MemberInfo evoMemberInfo ) {
		m_evoInfo = evoMemberInfo;
		m_infoList[1].enabled = true;
		m_infoList[1].SetMember( evoMemberInfo, -1, false );
		m_infoList[1].SetTexState( true, m_isEnoughMaterial );
		m_infoList[1].UpdateData();
	} 

	//==================================================================================================//
	public void UpdateDetail() { 
		m_infoList[0].UpdateData();
		m_infoList[1].UpdateData();
	} 

	//==================================================================================================//
	public void SetJobType( AppNet.JobType type ) { 
		m_infoList[0].SetJobType( type );
		m_infoList[1].SetJobType( type );
	} 


	//==================================================================================================//
	public void SetUltimate( bool isUltimate ) { 
		m_infoList[0].SetUltimate( isUltimate );
		m_infoList[1].SetUltimate( isUltimate );
	} 


	//==================================================================================================//
	public MemberInfo GetMemberInfo( bool isEvoUnit ) { 
		// Returns the member last set for the chosen side, not the sub info that may currently be
		// drawn.
		return isEvoUnit ? m_evoInfo : m_baseInfo;
	} 
}
