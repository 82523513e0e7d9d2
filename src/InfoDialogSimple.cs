/*
 * Fills a unit info dialog from a MemberInfo and cycles four status pages: the master member and
 * its sub member, each in a normal and a hidden-parameter view. Open draws the master unit, then
 * stores a clone and the sub built from it, which OnUpdatePage reads to redraw. The SetSimple
 * overloads look up any skill data not passed in and funnel into the five-argument version.
 */
using UnityEngine;
using System;

public class InfoDialogSimple : InfoDialogBase
{
	private MemberInfo masterMember;
	private MemberInfo subMember;
	private Action<MemberInfo> pageUpdateCallback;
	
	protected override void OnStart()
	{

	}

	// ユニットを管理マスタから取得して表示
	public void Open(MemberInfo memberInfo, Action<MemberInfo> pageUpdateCallback = null)
	{
		GlobalObject global = GlobalObject.instance;
		Unit unit = global.GetUnit(memberInfo.unitId);
		SetSimple(unit, memberInfo, true);
		SetParamGraph(memberInfo);
		
		UpdateActive();
		
		// Page changes redraw from these stored members rather than from memberInfo; the sub is
		// created from the stored clone.
		this.masterMember = memberInfo.Clone();
		this.subMember = this.masterMember.CreateSub();
		this.pageUpdateCallback = pageUpdateCallback;
	}

	protected void SetSimple(Unit unit, MemberInfo memberInfo, bool isUpdateAbility)
	{
		GlobalObject global = GlobalObject.instance;
		LeaderSkill leaderSkill = global.GetLeaderSkill(unit.leaderSkillId);
		Skill skill = global.GetSkill(unit.skillId);

		this.SetSimple(unit, skill, leaderSkill, memberInfo, isUpdateAbility);
	}
	
	protected void SetSimple(Unit unit, Skill skill, MemberInfo memberInfo, bool isUpdateAbility)
	{
		GlobalObject global = GlobalObject.instance;
		LeaderSkill leaderSkill = global.GetLeaderSkill(unit.leaderSkillId);

		this.SetSimple(unit, skill, leaderSkill, memberInfo, isUpdateAbility);
	}
	
	/// <summary>
	/// Ability values are redrawn only when isUpdateAbility is true; page changes pass false, so
	/// only Open redraws them here.
	/// </summary>
	protected void SetSimple(Unit unit, Skill skill, LeaderSkill leaderSkill, MemberInfo memberInfo, bool isUpdateAbility)
	{
		// ユニット情報処理
		SetName(unit, memberInfo.IsDoubleCharacter());
		SetLevel(memberInfo.level, memberInfo.MaxLevel());
		SetAttr(unit);
		SetType(unit);
		
		// スキル
		SetSkill(skill);
		
		// サポートスキル
		SetSupportSkill(leaderSkill);
		
		// 能力値
		if (isUpdateAbility) {
			UpdateAbilityPage(memberInfo, isUpdateAbility);
		}
		
		// リミテッドプレート
		SetLimitPlate(memberInfo);
		
		// パラメータグラフ表示
		SetParamGraph(memberInfo);
	}
	
	private void Update()
	{
		// ステータス画面処理
		UpdateStatusFrame();
	}

	protected override void OnUpdatePage(int nextPage)
	{
		// Pages 0 and 1 show the master, 2 and 3 the sub; nextPage 3 gives 3 % 4 = 3, so the sub,
		// and being odd, the hidden view.
		bool isMaster = ((nextPage % 4) < 2);
		// With no sub member nothing is redrawn and the callback is skipped, but the skill name
		// below is still updated.
		if(this.subMember != null) {
			if (isMaster) {
				this.SetSimple(GlobalObject.instance.GetUnit(this.masterMember.unitId), this.masterMember, false);
				this.SetParamGraph(this.masterMember);
				if(this.pageUpdateCallback != null)
				{
					this.pageUpdateCallback(this.masterMember);
				}
			}
			else
			{
				this.SetSimple(GlobalObject.instance.GetPairUnit(this.subMember.unitId), this.subMember, false);
				this.SetParamGraph(this.subMember);
				if(this.pageUpdateCallback != null)
				{
					this.pageUpdateCallback(this.subMember);
				}
			}
		}
		
		GlobalObject global = GlobalObject.instance;
		
		Skill skill = null; // 表示するスキル
		bool isCoop = false; // Ｗ共闘か？
		// Even pages show the normal graph and skill, odd pages the hidden graph and, for double
		// characters, the coop skill.
		if ((nextPage % 2) == 0) {
			// 通常ページ
			if (paramGraph) {
				paramGraph.gameObject.SetActive(true);
			}
			if (hiddenParamGraph) {
				hiddenParamGraph.gameObject.SetActive(false);
			}
			
			MemberInfo memberInfo = null;
			if (isMaster) {
				memberInfo = this.masterMember;
			} else {
				memberInfo = this.subMember;
			}
			// A null memberInfo (sub page without a sub) falls back to the master unit's normal
			// skill.
			if (memberInfo != null && memberInfo.IsDoubleCharacterSub()) {
				skill = global.GetSkill(global.GetPairUnit(memberInfo.unitId).skillId);
			} else {
				skill = global.GetSkill(global.GetUnit(this.masterMember.unitId).skillId);
			}
			isCoop = false;
			
		} else {
			// 裏パラページ
			if (paramGraph) {
				paramGraph.gameObject.SetActive(false);
			}
			if (hiddenParamGraph) {
				hiddenParamGraph.gameObject.SetActive(true);
			}
			
			MemberInfo memberInfo = null;
			if (isMaster) {
				memberInfo = this.masterMember;
			} else {
				memberInfo = this.subMember;
			}
			// Only double characters get a coop skill; the sub half takes it from its pair unit.
			if (memberInfo != null && memberInfo.IsDoubleCharacter()) {
				if (memberInfo.IsDoubleCharacterSub()) {
					skill = global.GetSkill(global.GetPairUnit(memberInfo.unitId).coopSkillId);
				} else {
					skill = global.GetSkill(global.GetUnit(memberInfo.unitId).coopSkillId);
				}
				isCoop = true;
			} else {
				skill = global.GetSkill(global.GetUnit(this.masterMember.unitId).skillId);
				isCoop = false;
			}
		}
		
		this.ChangeSkillName(skill, isCoop);
	}

	protected override int GetStatusMaxPage()
	{
		// Matches the % 4 cycle in OnUpdatePage: two members times two views.
		return 4;
	}
}
