/*
 * Shows one skill card with a name label, an explanation label and a type sprite, in two modes.
 * General mode holds a main skill and an optional second one, and switches between them by Index.
 * Support mode splits one explanation into pages and highlights the sprite of the current page.
 * Both modes share Index and Count for paging. Both go through UpdateCollider, which decides
 * whether the touch collider and the page-indicator row are shown.
 */
using UnityEngine;

public class HomeSkillView : MonoBehaviour
{
	private enum SkillKind
	{
		General,
		Support
	}

	private static readonly Color VALID_COLOR = Color.white;

	private static readonly Color INVALID_COLOR = Color.gray;

	private string[] m_ExplanationArray;

	[SerializeField]
	private BoxCollider m_Collider;

	[SerializeField]
	private GameObject m_MultiSupportRoot;

	[SerializeField]
	private UISprite[] m_MultiSupportSkill;

	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_ExplanationLabel;

	[SerializeField]
	private UISprite m_SkillTypeSprite;

	private SkillKind m_skillKind;

	private string m_singleTitle;

	private string m_singleExplanation;

	private string m_doubleTitle;

	private string m_doubleExplanation;

	/// <summary>
	/// Touch gating is kept apart from IsCollider, so SetTouchEnable can block touches without
	/// losing whether paging is possible.
	/// </summary>
	private bool m_IsTouchEnable = true;

	public int Index { get; set; }

	private int Count { get; set; }

	private bool IsCollider { get; set; }

	public void ResetSkill()
	{
		// Empty strings give Count 0, which switches paging and the collider off.
		SetSkill(string.Empty, string.Empty, string.Empty, string.Empty);
	}

	public void SetSkillTypeSprite(string spriteName)
	{
		m_SkillTypeSprite.spriteName = spriteName;
	}

	public void SetSkill(Skill skill, Skill doubleSkill)
	{
		string doubleName = string.Empty;
		string doulbeExplanation = string.Empty;
		// A second skill with an id of 0 or below counts as absent, and its name and text stay
		// empty.
		if (doubleSkill.id > 0)
		{
			doubleName = doubleSkill.nameJP;
			doulbeExplanation = doubleSkill.explanationJP;
		}
		SetSkill(skill.nameJP, skill.explanationJP, doubleName, doulbeExplanation);
	}

	private void SetSkill(string name, string explanation, string doubleName, string doulbeExplanation)
	{
		m_skillKind = SkillKind.General;
		m_singleTitle = name;
		m_singleExplanation = explanation;
		m_doubleTitle = doubleName;
		m_doubleExplanation = doulbeExplanation;
		// Count is 2 when a second skill name exists, otherwise 0; with 0, SetIndex does nothing
		// and the collider stays off.
		Count = ((!(doubleName == string.Empty)) ? 2 : 0);
		// The labels are written directly here rather than through UpdateSkillExplanation, so the
		// type sprite keeps its previous name until the index changes.
		SetName(name);
		SetExplanation(explanation);
		ResetIndex();
		UpdateCollider(Count > 1);
	}

	private void ResetSupportSkillStat()
	{
		ResetCount();
		UpdateCollider(false);
	}

	public void SetTouchEnable(bool isEnable)
	{
		m_IsTouchEnable = isEnable;
		// Reapplies the last requested collider state so the new touch flag takes effect at once.
		UpdateCollider(IsCollider);
	}

	public void SetSupportSkill(LeaderSkill leaderSkill)
	{
		SetSupportSkill(leaderSkill.nameJP, leaderSkill.explanation);
	}

	public void SetSupportSkill(string name, string explanation)
	{
		SetSupportSkill(name, LeaderSkill.Split(explanation));
	}

	private void SetSupportSkill(string name, string[] explanation)
	{
		m_skillKind = SkillKind.Support;
		SetName(name);
		SetExplanationArray(explanation);
		ResetIndex();
		UpdateCollider(Count > 1);
		UpdateSkillExplanation();
	}

	public void SetIndex(int index)
	{
		if (Count != 0)
		{
			// Wraps the requested page into range; with Count 2, SetIndex(5) gives Index 1.
			Index = index % Count;
			UpdateSkillExplanation();
		}
	}

	private void ResetIndex()
	{
		Index = 0;
	}

	private void IncrementIndex()
	{
		Index = (Index + 1) % Count;
	}

	/// <summary>
	/// Advances one page cyclically: with Count 3 the pages go 0, 1, 2, 0.
	/// </summary>
	private void OnPressChangeSupportSkill()
	{
		IncrementIndex();
		UpdateSkillExplanation();
	}

	private void UpdateSkillExplanation()
	{
		if (m_skillKind == SkillKind.General)
		{
			// Index 0 is the main skill; any other index shows the second skill.
			if (Index == 0)
			{
				m_NameLabel.text = m_singleTitle;
				m_ExplanationLabel.text = m_singleExplanation;
				SetSkillTypeSprite("CharaSkillPanel_3");
			}
			else
			{
				m_NameLabel.text = m_doubleTitle;
				m_ExplanationLabel.text = m_doubleExplanation;
				SetSkillTypeSprite("CharaSkillPanel_4");
			}
			return;
		}
		// Count never exceeds the array length, so a wrapped Index stays inside the split array.
		m_ExplanationLabel.text = m_ExplanationArray[Index];
		if (m_MultiSupportRoot.activeSelf)
		{
			for (int i = 0; i < Count; i++)
			{
				// The current page's sprite is white and every other one gray.
				this[i].color = ((Index != i) ? INVALID_COLOR : VALID_COLOR);
			}
		}
	}

	private void UpdateCollider(bool isEnable)
	{
		IsCollider = isEnable;
		// The collider is on only when paging is possible and touches are allowed.
		SetCollider(IsCollider && m_IsTouchEnable);
		if (m_skillKind == SkillKind.General)
		{
			m_MultiSupportRoot.SetActive(false);
		}
		else
		{
			// The indicator row appears only in support mode, and only with more than one page.
			m_MultiSupportRoot.SetActive(IsCollider);
		}
	}

	public void SetCollider(bool isEnable)
	{
		m_Collider.enabled = isEnable;
	}

	private void SetName(string name)
	{
		m_NameLabel.text = name;
	}

	private void SetExplanation(string explanation)
	{
		m_ExplanationLabel.text = explanation;
	}

	private void SetExplanationArray(string[] explanation)
	{
		m_ExplanationArray = explanation;
		// Pages are capped at the number of indicator sprites: 4 lines with 3 sprites gives Count
		// 3, so the fourth line is never shown.
		Count = Mathf.Min(explanation.Length, m_MultiSupportSkill.Length);
	}

	private void ResetCount()
	{
		Count = 0;
	}

	public UISprite this[int indexer]
	{
		get
		{
			return m_MultiSupportSkill[indexer];
		}
	}
}
