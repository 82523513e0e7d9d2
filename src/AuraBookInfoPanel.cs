/*
 * Base panel that shows one aura book. SetAuraBookInfo checks that the book is non-null, that it
 * is valid, and that its skill exists. When all three hold, it calls the virtual OnSetAuraBookInfo
 * to fill the icon, name, skill explanation and possess count. When any check fails, it calls
 * ResetAuraBookInfo, which shows placeholder strings and gives the icon id -1. Subclasses override
 * both hooks and call the base first. The title, explanation and possess labels are optional, and
 * a null one is skipped, but the icon field is used without a null check.
 */
using System;
using UnityEngine;

[Serializable]
public class AuraBookInfoPanel : MonoBehaviour
{
	[SerializeField]
	protected AuraBookIcon m_AuraBookIcon;
	[SerializeField]
	protected UILabel m_PossessLabel;
	[SerializeField]
	protected UILabel m_TitleLabel;
	[SerializeField]
	protected UILabel m_ExplanationLabel;
	
	public void SetAuraBookInfo( AuraBookInfo auraBook )
	{
		// A null book, or one that fails AuraBookInfo.IsValid, shows the placeholder.
		if( auraBook == null || !auraBook.IsValid() )
		{
			ResetAuraBookInfo();
			return;
		}

		GlobalObject go = GlobalObject.instance;
		AuraBook.IAuraBookData data = go.GetAuraBook( auraBook.id );
		int skillID = data.GetSkillID();
		if( !go.IsExistSkill( skillID ) )
		{
			ResetAuraBookInfo();
			return;
		}
		OnSetAuraBookInfo( auraBook, data, go.GetSkill( skillID ) );
	}

	protected virtual void OnSetAuraBookInfo(AuraBookInfo auraBook,AuraBook.IAuraBookData auraBookData,Skill skill)
	{
		SetAuraBookIcon( auraBook.id );
		SetTitle( auraBookData.GetName() );
		SetExplanation( skill.explanationJP );
		SetPossess( auraBook.possess );
	}

	protected virtual void ResetAuraBookInfo()
	{
		GlobalObject go = GlobalObject.instance;
		// -1 is below START_ID_AURABOOK, so the icon hides its overlays and, when a material is
		// found, its texture.
		SetAuraBookIcon( -1 );
		SetTitle( go.homeStringList.GetString( HomeEditAuraBookEnum.Title_NotSetAuraBook ) );
		SetExplanation( go.homeStringList.GetString( HomeEditAuraBookEnum.Mes_NotSetAuraBook ));
		SetPossess( go.homeStringList.GetString( HomeEditAuraBookEnum.Mes_NotSetAuraBookCount ));
	}

	private void SetAuraBookIcon(int id)
	{
		m_AuraBookIcon.AuraBookId = id;
	}

	private void SetTitle(string title)
	{
        // This label is optional. A panel without it just skips the title.
        if (m_TitleLabel == null)
        {
            return;
        }
		m_TitleLabel.text = title;
	}

	private void SetExplanation(string explanation)
	{
        if (m_ExplanationLabel == null)
        {
            return;
        }
		m_ExplanationLabel.text = explanation;
	}

	private void SetPossess(int possess)
	{
		// For example, a possess count of 3 becomes "3". The reset path passes a placeholder
		// string directly instead.
		SetPossess(possess.ToString());
	}

	private void SetPossess(string possess)
	{
        if (m_PossessLabel == null)
        {
            return;
        }
		m_PossessLabel.text = possess;
	}
}
