/*
 * Turns one unit's leader skill into support bars, marks each assist as usable or not for the
 * current partner and unit count, and pages through the bars. SetSupport rebuilds the bars and
 * their page numbers. Update then advances the page every three seconds and recenters the visible
 * bars each frame. supportChangePage, supportMaxPage and supportChangeTime are shared between the
 * builder and the per-frame paging.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeckWindowSupport : MonoBehaviour
{
	public Transform supportBarRoot;

	public Color supportLabelColor;

	public GameObject supportBarPrefab;

	private List<SupportBar> supportBars = new List<SupportBar>();

	private int leaderSkillId;

	private int supportMaxPage;

	private int supportChangePage;

	private float supportChangeTime;

	private void Update()
	{
		UpdateSupportBar();
	}

	public void SetSupport(Unit unit, Unit partner, int numUnits)
	{
		GlobalObject instance = GlobalObject.instance;
		// Old bars are destroyed and paging restarts at page 0, so a new unit never shows the
		// previous unit's bars or page.
		foreach (SupportBar supportBar in supportBars)
		{
			Object.Destroy(supportBar.gameObject);
		}
		supportBars.Clear();
		supportMaxPage = 0;
		supportChangePage = 0;
		supportChangeTime = 0f;
		leaderSkillId = unit.leaderSkillId;
		LeaderSkill leaderSkill = instance.GetLeaderSkill(leaderSkillId);
		List<LeaderSkillAssist> assists = LeaderSkillAssist.CreateAssists(leaderSkill.script, leaderSkill.condition, leaderSkill.conditionParam, leaderSkill.conditionParam2, leaderSkill.limited);
		int page = 0;
		bool isPaired = false;
		for (int i = 0; i < assists.Count; i++)
		{
			if (supportBarPrefab == null)
			{
				continue;
			}
			LeaderSkillAssist leaderSkillAssist = assists[i];
			int paramCount = leaderSkillAssist.GetParamCount();
			// One bar is made per parameter of an assist. All bars of that assist share its
			// assistIndex and page.
			for (int j = 0; j < paramCount; j++)
			{
				int index = (int)leaderSkillAssist.listParam[j];
				GameObject gameObject = Object.Instantiate<GameObject>(supportBarPrefab);
				gameObject.transform.parent = supportBarRoot;
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localScale = Vector3.one;
				SupportBar component = gameObject.GetComponent<SupportBar>();
				if (component == null)
				{
					continue;
				}
				if ((int)leaderSkillAssist.condition != 0)
				{
					// Condition values start at 1, so condition 1 maps to the SelfHpOver icon and
					// each later value to the next icon. The result is clamped into the icon enum
					// range.
					int conditionMarker = (int)leaderSkillAssist.condition - 1 + (int)MarkIcon.Type.SelfHpOver;
					component.typeMarkIconTypes.Add((MarkIcon.Type)Mathf.Clamp(conditionMarker, 0, (int)MarkIcon.Type.Count - 1));
				}
				if (leaderSkillAssist.typeMask > 0)
				{
					// Bits 1 to 31 are scanned and bit 0 is not. Bit k gives icon Type1 + k - 1,
					// so bit 1 gives Type1 and bit 3 gives the icon two after it.
					for (int k = 1; k <= 31; k++)
					{
						int typeMarker;
						if ((leaderSkillAssist.typeMask & (1 << k)) != 0)
						{
							typeMarker = (int)MarkIcon.Type.Type1 - 1 + k;
							component.typeMarkIconTypes.Add((MarkIcon.Type)Mathf.Clamp(typeMarker, 0, (int)MarkIcon.Type.Count - 1));
						}
					}
				}
				if (leaderSkillAssist.attrMask > 0)
				{
					for (int l = 1; l <= 31; l++)
					{
						int attrMarker;
						if ((leaderSkillAssist.attrMask & (1 << l)) != 0)
						{
							attrMarker = (int)MarkIcon.Type.Attr1 - 1 + l;
							component.typeMarkIconTypes.Add((MarkIcon.Type)Mathf.Clamp(attrMarker, 0, (int)MarkIcon.Type.Count - 1));
						}
					}
				}
				component.assistIndex = i;
				component.assistPage = page;
				component.statusSpriteName = LeaderSkillAssist.spriteNames[index];
				component.paramText = leaderSkillAssist.GetParamValueTextAtDeckIcon(j);
				component.Init(LeaderSkillAssist.IsDisableSkill((LeaderSkillAssist.Param)index));
				supportBars.Add(component);
				// Bars start hidden, and SetSupportBarPage later shows only the current page.
				component.gameObject.SetActive(false);
				supportMaxPage = page;
			}
			if (i < assists.Count - 1)
			{
				// Two consecutive single-parameter assists share a page, and anything else starts
				// a new one. With parameter counts 1, 1, 1, 2 the pages are 0, 0, 1, 2, because
				// isPaired stops a third assist from joining.
				if (!isPaired && paramCount == 1 && assists[i + 1].GetParamCount() == 1)
				{
					isPaired = true;
				}
				else
				{
					isPaired = false;
					page++;
				}
			}
		}
		int assistNo = 0;
		foreach (LeaderSkillAssist item in assists)
		{
			// An assist's bars are enabled only if its condition holds for numUnits and
			// LeaderSkillAssist.IsAssistable accepts the partner.
			bool supportEnabled = IsAssistable(item, partner, numUnits);
			SetSupportEnabled(supportEnabled, assistNo, true);
			assistNo++;
		}
		CenteringSupportBar(true);
		SetSupportBarPage(0);
	}

	public void ResetSupport()
	{
		foreach (SupportBar supportBar in supportBars)
		{
			Object.Destroy(supportBar.gameObject);
		}
		supportBars.Clear();
	}

	public void SetSupportEnabled(bool supportenabled, int index, bool isForce)
	{
		foreach (SupportBar supportBar in supportBars)
		{
			if (supportBar.assistIndex == index)
			{
				supportBar.supportEnabled = supportenabled;
				if (isForce)
				{
					supportBar.UpdateSupporBar();
				}
			}
		}
	}

	public void SetSupportEnabled(bool supportEnabled, bool isForce)
	{
		foreach (SupportBar supportBar in supportBars)
		{
			supportBar.supportEnabled = supportEnabled;
			if (isForce)
			{
				supportBar.UpdateSupporBar();
			}
		}
	}

	protected void SetSupportBarPage(int page)
	{
		foreach (SupportBar supportBar in supportBars)
		{
			if (supportBar.assistPage == page)
			{
				supportBar.gameObject.SetActive(true);
			}
			else
			{
				supportBar.gameObject.SetActive(false);
			}
		}
	}

	protected void CenteringSupportBar(bool isAll)
	{
		float[] widths = new float[supportBars.Count];
		int pageBarCount = 0;
		for (int i = 0; i < supportBars.Count; i++)
		{
			SupportBar supportBar = supportBars[i];
			widths[i] = supportBar.GetWidth();
			if (supportBar.assistPage == supportChangePage)
			{
				pageBarCount++;
			}
		}
		int row = 0;
		for (int j = 0; j < supportBars.Count; j++)
		{
			// Each bar is centred within a 210-wide area.
			float offsetX = (210f - widths[j]) / 2f;
			SupportBar supportBar2 = supportBars[j];
			if (isAll)
			{
				// With isAll, every bar gets its own row, 24 apart, starting at (count - 1) * 11.
				// Three bars sit at y 22, -2 and -26.
				supportBar2.transform.localPosition = new Vector3(offsetX, (float)((supportBars.Count - 1) * 11 - row * 24), 0f);
				row++;
				continue;
			}
			// Otherwise only bars on the current page advance the row, so visible bars stack from
			// the top while hidden ones take the next free position.
			supportBar2.transform.localPosition = new Vector3(offsetX, (float)((pageBarCount - 1) * 11 - row * 24), 0f);
			if (supportBar2.assistPage == supportChangePage)
			{
				row++;
			}
		}
	}

	protected void UpdateSupportBar()
	{
		bool flag = true;
		if (flag)
		{
			supportChangeTime += Time.deltaTime;
			if (supportChangeTime > 3f)
			{
				supportChangeTime = 0f;
				// After supportMaxPage the page wraps to 0; with a single page it stays on page 0.
				if (++supportChangePage > supportMaxPage)
				{
					supportChangePage = 0;
				}
				SetSupportBarPage(supportChangePage);
			}
		}
		CenteringSupportBar(false);
	}

	private bool IsAssistable(LeaderSkillAssist assist, Unit partner, int numUnits)
	{
		if (!CheckAssistCondition(assist, numUnits))
		{
			return false;
		}
		return LeaderSkillAssist.IsAssistable(assist, partner);
	}

	private bool CheckAssistCondition(LeaderSkillAssist assist, int numUnits)
	{
		switch (assist.condition)
		{
		case LeaderSkillAssist.Condition.DefenderCount:
			// DefenderCount needs numUnits to reach conditionParam2 when that is non-zero, and
			// conditionParam otherwise. With conditionParam 3, conditionParam2 0 and numUnits 2 it
			// returns false.
			if (assist.conditionParam2 == 0)
			{
				if (numUnits < assist.conditionParam)
				{
					return false;
				}
			}
			else if (numUnits < assist.conditionParam2)
			{
				return false;
			}
			break;
		// These conditions are not checked here and pass.
		case LeaderSkillAssist.Condition.SelfHpOver:
		case LeaderSkillAssist.Condition.SelfHpUnder:
		case LeaderSkillAssist.Condition.PartnerHpOver:
		case LeaderSkillAssist.Condition.PartnerHpUnder:
		case LeaderSkillAssist.Condition.AttackerCount:
		case LeaderSkillAssist.Condition.MapTime:
			break;
		}
		return true;
	}
}
