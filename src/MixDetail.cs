/*
 * Shows a pair of unit details, with the base member in slot 0 and the evolved member in slot 1 of
 * m_infoList, which needs at least two entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class MixDetail : MonoBehaviour {

//##################################################################################################//
//	メンバ																								//
//##################################################################################################//
	[SerializeField]
	List<UnitEvoDetail>	m_infoList;								

//##################################################################################################//
//	ステータス関係																						//
//##################################################################################################//
	//==================================================================================================//
	public void DetailSet( MemberInfo memberInfo, MemberInfo evoMemberInfo ) { 
		// Unlike EvoDetail.DetailSet, this only passes each member to SetDetail, with no
		// sub-character, texture or enable handling.
		m_infoList[0].SetDetail( memberInfo );
		m_infoList[1].SetDetail( evoMemberInfo );
	} 

	//==================================================================================================//
	public void UpdateDetail() { 
		m_infoList[0].UpdateData();
		m_infoList[1].UpdateData();
	} 

}
