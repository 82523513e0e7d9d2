/*
 * Base for unit info dialogs. It holds the shared Inspector widgets and the helpers that fill in
 * name, level, skill, support skill, type, attribute, abilities, parameter graphs and limit plate;
 * most helpers skip a widget that isn't assigned. Start zeroes the x position and then calls the
 * subclass's OnStart. Subclasses call UpdateStatusFrame every frame: every three seconds it
 * advances statusPage modulo GetStatusMaxPage and passes the new page to OnUpdatePage.
 * UpdateActive matches the object's active state to the tween and resets paging.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class InfoDialogBase : MonoBehaviour
{
    public UIPanel panel;

    public Tween tween;
    public UILabel nameLabel;
	public UILabel levelLabel;
    public Transform skillRoot;
	public UISprite skillSprite;
    public UILabel skillNameLabel;
    public UILabel skillInfoLabel;
    public UILabel skillParamLabel;
    public UILabel supportSkillNameLabel;
    public UILabel supportSkillInfoLabel;
    public UISprite attrSprite;
    public MarkIcon typeIcon1;
    public MarkIcon typeIcon2;
    public Transform iconRoot;
    public Transform abilityRoot;
	public List<AbilityItem> abilityItems;
    public ParameterGraphControllerInGame paramGraph;
	public HiddenParameterGraphControllerInGame hiddenParamGraph;
	public LimitPlateBattleDetail limitPlate;

    protected Chara icon;
    /// <summary>
    /// Advanced by subclasses, such as InfoDialog in FixedUpdate.
    /// </summary>
    protected int frame;
    /// <summary>
    /// Seconds since the last status page change.
    /// </summary>
    protected float statusFrame;
    protected int statusPage;

    protected string[] markSpriteNames;

    protected abstract void OnStart();

    protected abstract void OnUpdatePage(int nextPage);


    protected InfoDialogBase()
    {
        // Indexed by unit.type - 1 in SetType.
        this.markSpriteNames = new string[] { "Type1_Fighter", "Type2_Sniper", "Type3_Tanker", "Type4_Healer", "Type5_Wizard", "Type6_Lord" };
    }

    protected void SetName(Unit unit, bool isDouble)
    {
        if (this.nameLabel)
        {
            this.nameLabel.text = unit.GetName();
            if (isDouble)
            {
                // Double-character units are named in yellow.
                this.nameLabel.color = Color.yellow;
            }else
            {
                this.nameLabel.color = Color.white;
            }
        }
    }
    
    protected void SetLevel(int level, int maxLevel)
    {
        if (this.levelLabel)
        {
            string limitLevelString = level.ToString();
            // "[-]" is the NGUI tag that restores the previous color; at max level it becomes
            // orange.
            string FColor = "[-]";
            if (maxLevel <= level)
            {
                limitLevelString = "MAX";
                FColor = "[ffa500]";
            }

            // Level 5 of 50 gives "Lv." then "  5 /  50", each number right-aligned to 3
            // characters. Level 50 of 50 shows "MAX" in orange.
            this.levelLabel.text = string.Format("[00FFFF]Lv. {0}{1,3} [ffffff]/ {2,3}", FColor, limitLevelString, maxLevel);
        }
    }

    protected void SetSkill(Skill skill)
    {
        this.skillRoot.gameObject.SetActive(true);
        if (this.skillNameLabel)
        {
            this.skillNameLabel.text = skill.nameJP;
        }
        if (this.skillInfoLabel)
        {
            this.skillInfoLabel.text = skill.explanationJP;
        }
    }
    
    protected void SetSkillExecPoint(Defender defender)
    {
        if (this.skillParamLabel)
        {
            // The localized format gets the skill point, skill limit and skill level, in that
            // order.
            this.skillParamLabel.text = string.Format(GlobalObject.instance.homeStringList.GetString(HomeGenericDialogEnum.InfoDialog_TriggerPoint), defender.skillPoint, defender.skillLimit, defender.skillLevel);
        }
        EnableSkillExecPoint(true);
    }
    
	public void EnableSkillExecPoint(bool enabled)
	{
		if (this.skillParamLabel)
        {
            this.skillParamLabel.gameObject.SetActive(enabled);
        }
	}
	
    protected void SetSupportSkill(LeaderSkill leaderSkill)
    {
        if (this.supportSkillNameLabel)
        {
            this.supportSkillNameLabel.text = leaderSkill.nameJP;
        }
        if (this.supportSkillInfoLabel)
        {
            // Pads each slash with full-width spaces.
            this.supportSkillInfoLabel.text = leaderSkill.explanation.Replace("/", "　/　");
        }
    }

    protected void SetType(Unit unit)
    {
        if (this.typeIcon1)
        {
            // Unit types start at 1, so type 1 maps to MarkIcon value 6 and sprite
            // "Type1_Fighter".
            this.typeIcon1.type = (MarkIcon.Type)(6 + (unit.type - 1));
            int k = Mathf.Clamp(unit.type - 1, 0, this.markSpriteNames.Length);
            this.typeIcon1.sprite.spriteName = this.markSpriteNames[k];
        }
        
        if (this.typeIcon2)
        {
			// type2 0 means no second type, and the sprite is hidden. Otherwise only the MarkIcon
			// type is set and the sprite name is left as is.
			if (unit.type2 == 0) {
				this.typeIcon2.sprite.enabled = false;
			}else{
				this.typeIcon2.type = (MarkIcon.Type)(6 + (unit.type2 - 1));
	            this.typeIcon2.sprite.enabled = true;
			}
        }
    }
    
    protected void SetAttr(Unit unit)
    {
        if (this.attrSprite)
        {
            // attr is clamped to 0..7 before it indexes the sprite table.
            this.attrSprite.spriteName = Unit.attrSpriteNames[Mathf.Clamp(unit.attr, 0, 7)];
        }
    }
    
	protected virtual void UpdateAbilityPage(MemberInfo memberInfo, bool isUpdateAbility)
    {
        GlobalObject g = GlobalObject.instance;
		
		for (int i = 0; i < this.abilityItems.Count; ++i)
		{
			AbilityItem abilityItem = this.abilityItems[i];
			
			// Assumes AbilityId() returns at least as many entries as there are ability items; an
			// id of 0 or less disables the slot.
			if (memberInfo.AbilityId()[i] > 0)
		    {
				AbilitySkill abilitySkill = g.GetAbilitySkill(memberInfo.AbilityId()[i]);
				
				if (abilitySkill != null)
				{
					// Slots at or past abilityLevel are flagged: with abilityLevel 2, slots 0 and
					// 1 get false and later slots get true.
					bool isLearn = i >= memberInfo.abilityLevel;
					
					abilityItem.SetAbilityDetail(abilitySkill, isLearn, isUpdateAbility);
				}else
				{
					abilityItem.DisableAbilityDetail();
				}
		    }else
		    {
				abilityItem.DisableAbilityDetail();
		    }
		}
    }
    
    protected void SetParamGraph(Defender defender)
    {
        if (this.paramGraph)
        {
            this.paramGraph.SetUnit(defender);
        }
		if (this.hiddenParamGraph)
		{
			this.hiddenParamGraph.SetUnit(defender);
		}
    }
    
    protected void SetParamGraph(MemberInfo member)
    {
        if (this.paramGraph)
        {
            this.paramGraph.SetUnit(member);
        }
		if (this.hiddenParamGraph)
		{
			this.hiddenParamGraph.SetUnit(member);
		}
    }
    
    protected void SetLimitPlate(Defender defender)
	{
        if (this.limitPlate)
        {
            this.limitPlate.SetMember(defender);
        }
	}

    protected void SetLimitPlate(MemberInfo members)
    {
        if (this.limitPlate)
        {
            this.limitPlate.SetMember(members, LimitPlateBase.Attr.All);
        }
    }
	
    void Start()
    {
        // The x position is forced to 0 before the subclass runs its OnStart.
        this.transform.localPosition = new Vector3(0, this.transform.localPosition.y, this.transform.localPosition.z);
        this.OnStart();
    }

    protected void UpdateActive()
    {
        // Unity objects test false once destroyed, so a destroyed object or tween skips the
        // activation step.
        if (this.gameObject && this.tween) {
            this.gameObject.SetActive(this.tween.isOn);
        }
		this.statusPage = 0;
		this.statusFrame = 0;
		// The hidden graph is reset only when the normal graph is assigned.
		if (this.paramGraph)
		{
			this.paramGraph.gameObject.SetActive(true);
			if (this.hiddenParamGraph)
			{
				this.hiddenParamGraph.gameObject.SetActive(false);
			}
		}
    }

    protected void UpdateStatusFrame()
    {
        this.statusFrame += Time.deltaTime;
        // With a max of 2 pages, the status view alternates 0, 1, 0 every three seconds of game
        // time.
        if (this.statusFrame > 3.0f)
        {
            this.statusFrame = 0;
            this.statusPage ++;

            if (this.statusPage >= GetStatusMaxPage())
            {
                this.statusPage = 0;
            }

            this.OnUpdatePage(this.statusPage);
        }
    }

    protected virtual int GetStatusMaxPage()
    {
        return 2;
    }

    public void ClearPage()
    {
        this.statusFrame = 0;
        this.statusPage = 0;
    }

    public void ChangeSkillName(Skill skill, bool isCoop)
    {
        // A null skill leaves the labels and the panel sprite unchanged.
        if (skill == null) { return; }
        if (this.skillNameLabel)
        {
            this.skillNameLabel.text = skill.nameJP;
        }
        if (this.skillInfoLabel)
        {
            this.skillInfoLabel.text = skill.explanationJP;
        }
        if (this.skillSprite)
        {
            // Coop skills use the double panel and all other skills use the simple one.
            if (isCoop)
            {
                this.skillSprite.spriteName = "CharaSkillPanel_4";       // ダブル
            }else
            {
                this.skillSprite.spriteName = "CharaSkillPanel_3";       // シンプル
            }
        }
    }
    
    public string GetRareStarSpriteName(bool isDouble)
    {
        // Double-character units get the "W" variant of the rarity star.
        if (isDouble)
        {
            return "RareMark_W";
        }else
        {
            return "RareMark";
        }
    }
}
