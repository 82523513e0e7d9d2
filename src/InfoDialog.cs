/*
 * Shows the in-battle info dialog for a Defender. Open fills the status page through SetSimple,
 * sets the rarity stars, sets up skill-effect pages and spawns a fresh Defender icon. FixedUpdate
 * advances the shared frame counter and flips skill-effect pages, while Update pulses the rare
 * star, plays the icon's idle animation and cycles the status pages through the base class. Close
 * tweens out, and the object is deactivated only when the tween finishes.
 */
using System.Collections.Generic;

using UnityEngine;

public class InfoDialog : InfoDialogSimple
{
	[System.Serializable]
	
	public class RareStar {
		public Transform rareStars;
		public GameObject rareStarPrefab;
		public float rareInterval = 30;
		
		int frame;
		UISprite rareStarSprite;
		Vector3 srcScale;
		
		public void InitRareStar()
		{
			this.rareStarSprite = rareStarPrefab.Instantiate<UISprite>(this.rareStars, new Vector3(0, 0, 0));
			this.srcScale = this.rareStarSprite.transform.localScale;
			// A random starting frame offsets the phase of the alpha pulse.
			this.frame = Rnd.Range(0, 65536);
		}
	
		public void UpdateRare(int rare, string rareStarSpriteName)
		{
			this.rareStarSprite.spriteName = rareStarSpriteName;
			// rare is decremented first: rarity 1 hides the sprite, and rarity 4 stretches it to 3
			// times its original x scale.
			this.rareStarSprite.enabled = --rare > 0;
			if (this.rareStarSprite.enabled)
			{
				Vector3 scale = this.srcScale;
				scale.x *= rare;
				this.rareStarSprite.transform.localScale = scale;
			}
		}
	
		public void UpdateRareAnimation()
		{
			if (!this.rareStarSprite.enabled) { return; }
			++this.frame;
			float cycle = 64;
			// phase runs 0 to 63; alpha is 1 at phase 0, falls to 0.75 at phase 32 and rises back.
			float phase = this.frame & 63;
			float alphaMax = 1.0f;
			float alphaMin = 0.75f;
			float a = alphaMax;
			if (phase < cycle)
			{
				a -= (alphaMax - alphaMin) * (0.5f - 0.5f * Mathf.Cos(2.0f * Mathf.PI * phase / cycle));
			}
			this.rareStarSprite.alpha = a;
		}
	}
	
	public RareStar rareStar;	// レア度☆
	public Transform rareRoot;
	
	public BoxCollider outerCollider;

	[HideInInspector]
	public Defender defender;

    /// <summary>
    /// Pages change when the counter exceeds this value, so 60 means every 61 fixed steps.
    /// </summary>
    public int SkillEffectPageFrame = 60;

    public List<SkillEffectItem> skillEffectItems;

    public Transform skillEffectRoot;

    public UILabel skillEffectPageLabel;

    public int skillEffectPage;

    protected int skillEffectPageCount;

    protected int skillEffectFrame;

    public GameObject defenderPrefab;

    protected override void OnStart()
    {
        this.rareStar.InitRareStar();
        this.UpdateActive();
    }

    public void Open(Defender defender)
	{
		this.defender = defender;
        tween.isOn = true;

        this.UpdateActive();
        this.outerCollider.enabled = true;

		// ステータスページ
		MemberInfo member = new MemberInfo(defender);
		SetSimple(defender.unit, defender.skill, member, true);

        rareStar.UpdateRare(defender.unit.rare, GetRareStarSpriteName(defender.isDoubleCharacter));

        this.SetSkillExecPoint(defender);
        this.skillEffectRoot.gameObject.SetActive(true);
        // Ceiling division: 5 effects on 3 items give (5 + 2) / 3 = 2 pages, and 0 effects give 0
        // pages.
        this.skillEffectPageCount = (defender.skillEffects.Count + this.skillEffectItems.Count - 1) / this.skillEffectItems.Count;
		if (this.skillEffectPageCount > 0) {
			// Keeps a page left over from an earlier open inside range. With 0 pages the value is
			// left as is, and UpdateSkillPage hides every item.
			this.skillEffectPage = Mathf.Clamp(this.skillEffectPage, 0, this.skillEffectPageCount - 1);
		}

		this.skillEffectRoot.gameObject.SetActive(true);
		UpdateSkillPage(defender);
		
        // Defender
        if (this.icon != null)
        {
            Destroy(this.icon.gameObject);
        }

        // Each Open destroys the old icon and creates a new one; only isDoubleCharacterSub and
        // charaType are copied to it.
        Defender _defender = this.defenderPrefab.Instantiate<Defender>(this.iconRoot, new Vector3(0, 0, 0));
        this.icon = _defender;
		_defender.isDoubleCharacterSub = defender.isDoubleCharacterSub;
		_defender.charaType = defender.charaType;
        SetParamGraph(defender);
		ChangeSkillName(this.icon.skill, false);
    }

    public void Close()
    {
        tween.isOn = false;
        // UpdateActive waits for the tween-out, so the dialog stays active while it fades.
        tween.callWhenTweenOut = () => UpdateActive();
        this.outerCollider.enabled = false;
    }

    protected void UpdateSkillPage(Defender defender)
	{
		
		for (int i = 0; i < this.skillEffectItems.Count; ++i)
		{
			var item = this.skillEffectItems[i];
			// Page 1 with 3 items shows effects 3, 4 and 5; slots past the last effect are hidden.
			var index = this.skillEffectPage * this.skillEffectItems.Count + i;
			if (index < defender.skillEffects.Count)
			{
                item.gameObject.SetActive(true);
				item.SetSkillDetail(defender.skillEffects[index]);
                        
			}else
			{
				item.gameObject.SetActive(false);
			}
		}

        if (this.skillEffectPageCount <= 1)
        {
            this.skillEffectPageLabel.text = string.Empty;
        }
        else
        {
            this.skillEffectPageLabel.text = string.Format("{0}/{1}", this.skillEffectPage + 1, this.skillEffectPageCount);
        }
	}

    void Update()
    {
        rareStar.UpdateRareAnimation();
		if (this.icon != null) {
			// A dead defender is held on frame 0 of the idle animation.
			this.icon.SetIdleAnim(this.defender.isAlive ? this.frame : 0);
		}
        UpdateStatusFrame();
    }
    
    void FixedUpdate()
    {
        this.frame++;
        
		if (this.skillEffectPageCount > 0) {
	        if (++this.skillEffectFrame > this.SkillEffectPageFrame)
			{
				this.skillEffectFrame = 0;
				this.skillEffectPage = (this.skillEffectPage + 1) % this.skillEffectPageCount;
				UpdateSkillPage(this.defender);
			}
		}
    }


    /// <summary>
    /// Page 0 shows the normal graph, the main skill and the trigger points. Page 1 shows the
    /// hidden graph and the coop skill when the icon is a double-character defender.
    /// </summary>
    protected override void OnUpdatePage(int nextPage)
    {
        Skill skill = null;
        bool isCoop = false;

        if (nextPage == 0)
        {
            if (this.paramGraph)
			{
				this.paramGraph.gameObject.SetActive(true);
			}
			if (this.hiddenParamGraph)
			{
				this.hiddenParamGraph.gameObject.SetActive(false);
			}
            skill = this.icon.skill;
            isCoop = false;
            this.EnableSkillExecPoint(true);
        }
        else
        {
            if (this.paramGraph)
			{
				this.paramGraph.gameObject.SetActive(false);
			}
			if (this.hiddenParamGraph)
			{
				this.hiddenParamGraph.gameObject.SetActive(true);
			}
            // The isDefender check guards the casts to Defender.
            if (this.icon.isDefender && ((Defender)this.icon).isDoubleCharacter)
            {
                skill = ((Defender)this.icon).coopSkill;
                isCoop = true;
            }
            else
            {
                skill = this.icon.skill;
                isCoop = false;
            }
            this.EnableSkillExecPoint(false);
        }
        this.ChangeSkillName(skill, isCoop);
    }

    protected override int GetStatusMaxPage()
    {
        return 2;
    }
}
