/*
 * Sums the damage one sender deals to each victim, in two separate lists for normal attacks and
 * for skills. AddAttack and AddSkill both go through Add, which merges every hit on the same
 * victim into one InternalData entry. CreateAttackEvent and CreateSkillEvent turn one list into a
 * HunterMission event and then empty that list, so each hit is reported in one event only.
 */
using System.Collections.Generic;

public partial class AttackList
{
	/// <summary>
	/// Holds one victim's running total. It keeps matching later hits only while the victim's seqId
	/// and target equal the values taken when the entry was made.
	/// </summary>
	public class InternalData
	{
		private HunterMission.DataEvent m_DataEvent;

		private int m_SeqId;
	
		private InternalData()
		{
		}
	
		public InternalData(Chara chara)
		{
			m_DataEvent = new HunterMission.DataEvent(new HunterMission.DataChara(chara));
			m_SeqId = chara.seqId;
		}
	
		/// <summary>
		/// A victim whose target has changed since its entry was made no longer matches, so Add
		/// starts a fresh entry for it.
		/// </summary>
		public bool Compare(Chara chara)
		{
			if (chara.seqId != m_SeqId)	return false;
		
			if (HunterMission.DataChara.GetTarget(chara) != m_DataEvent.chara.target)	return false;
		
			return true;
		}
	
		public void AddDamage( int damage )
		{
			m_DataEvent.damage += damage;
		}
	
		public HunterMission.DataEvent GetEventData()
		{
			return m_DataEvent;
		}
	}

	private Chara m_Sender;
	private List<InternalData> m_DamageAttackList = new List<InternalData>();
	private List<InternalData> m_DamageSkillList = new List<InternalData>();

	private AttackList()
	{
	}

	public AttackList( Chara sender )
	{
		m_Sender = sender;
	}

	private void Add(List<InternalData> list, Chara damageChara, int damage)
	{
		// Add creates an entry only when none matches, so a victim has at most one matching entry
		// per list.
		InternalData internalData = list.Find(_de => _de.Compare(damageChara));
	
		if (internalData == null)
		{
			internalData = new InternalData(damageChara);
			list.Add(internalData);
		}
	
		internalData.AddDamage(damage);
	}

	private List<HunterMission.DataEvent> ToList(List<InternalData> internalData)
	{
		List<HunterMission.DataEvent> list = new List<HunterMission.DataEvent>();
	
		foreach (InternalData item in internalData)
		{
			list.Add(item.GetEventData());
		}
	
		return list;
	}

	public void AddAttack( Chara damageChara, int damage )
	{
		Add(m_DamageAttackList, damageChara, damage);
	}

	public void AddSkill( Chara damageChara, int damage )
	{
		Add(m_DamageSkillList, damageChara, damage);
	}

	public HunterMission.AttackEvent CreateAttackEvent()
	{
		if (!IsAnyAttack())	return null;
	
		// ToList builds a new list, so the ClearAttack call below does not empty the list handed
		// to the event.
		HunterMission.AttackEvent result = HunterMission.AttackEvent.Create(m_Sender, ToList(m_DamageAttackList));
		ClearAttack();
		return result;
	}

	public HunterMission.SkillEvent CreateSkillEvent()
	{
		if (!IsAnySkill())	return null;
	
		HunterMission.SkillEvent result = HunterMission.SkillEvent.CreateDamage(m_Sender, ToList(m_DamageSkillList));
		ClearSkill();
		return result;
	}

	public void ClearAttack()
	{
		m_DamageAttackList.Clear();
	}

	public void ClearSkill()
	{
		m_DamageSkillList.Clear();
	}

	public void ClearAll()
	{
		ClearAttack();
		ClearSkill();
	}
}
