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
		List<LeaderSkillAssist> list = LeaderSkillAssist.CreateAssists(leaderSkill.script, leaderSkill.condition, leaderSkill.conditionParam, leaderSkill.conditionParam2, leaderSkill.limited);
		int num = 0;
		bool flag = false;
		for (int i = 0; i < list.Count; i++)
		{
			if (supportBarPrefab == null)
			{
				continue;
			}
			LeaderSkillAssist leaderSkillAssist = list[i];
			int paramCount = leaderSkillAssist.GetParamCount();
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
					int num2 = (int)leaderSkillAssist.condition - 1 + 21;
					component.typeMarkIconTypes.Add((MarkIcon.Type)Mathf.Clamp(num2, 0, 29));
				}
				if (leaderSkillAssist.typeMask > 0)
				{
					for (int k = 1; k <= 31; k++)
					{
						int num3;
						if ((leaderSkillAssist.typeMask & (1 << k)) != 0)
						{
							num3 = 5 + k;
							component.typeMarkIconTypes.Add((MarkIcon.Type)Mathf.Clamp(num3, 0, 29));
						}
					}
				}
				if (leaderSkillAssist.attrMask > 0)
				{
					for (int l = 1; l <= 31; l++)
					{
						int num4;
						if ((leaderSkillAssist.attrMask & (1 << l)) != 0)
						{
							num4 = 13 + l;
							component.typeMarkIconTypes.Add((MarkIcon.Type)Mathf.Clamp(num4, 0, 29));
						}
					}
				}
				component.assistIndex = i;
				component.assistPage = num;
				component.statusSpriteName = LeaderSkillAssist.spriteNames[index];
				component.paramText = leaderSkillAssist.GetParamValueTextAtDeckIcon(j);
				component.Init(LeaderSkillAssist.IsDisableSkill((LeaderSkillAssist.Param)index));
				supportBars.Add(component);
				component.gameObject.SetActive(false);
				supportMaxPage = num;
			}
			if (i < list.Count - 1)
			{
				if (!flag && paramCount == 1 && list[i + 1].GetParamCount() == 1)
				{
					flag = true;
				}
				else
				{
					flag = false;
					num++;
				}
			}
		}
		int num5 = 0;
		foreach (LeaderSkillAssist item in list)
		{
			bool supportEnabled = IsAssistable(item, partner, numUnits);
			SetSupportEnabled(supportEnabled, num5, true);
			num5++;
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
		float[] array = new float[supportBars.Count];
		int num = 0;
		for (int i = 0; i < supportBars.Count; i++)
		{
			SupportBar supportBar = supportBars[i];
			array[i] = supportBar.GetWidth();
			if (supportBar.assistPage == supportChangePage)
			{
				num++;
			}
		}
		int num2 = 0;
		for (int j = 0; j < supportBars.Count; j++)
		{
			float num3 = (210f - array[j]) / 2f;
			SupportBar supportBar2 = supportBars[j];
			if (isAll)
			{
				supportBar2.transform.localPosition = new Vector3(num3, (float)((supportBars.Count - 1) * 11 - num2 * 24), 0f);
				num2++;
				continue;
			}
			supportBar2.transform.localPosition = new Vector3(num3, (float)((num - 1) * 11 - num2 * 24), 0f);
			if (supportBar2.assistPage == supportChangePage)
			{
				num2++;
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
