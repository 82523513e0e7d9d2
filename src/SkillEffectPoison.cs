/*
 * Poison loss effect holding an interval, a flat damage, a life frame count and a percent.
 * ExportParam saves these as four slash-separated integers in that order, and the SkillEffectParam
 * constructor reads them back.
 */
using UnityEngine;

public class SkillEffectPoison : SkillEffect {
	public int intervalFrame;
	public int damage;
	public int lifeFrame;
    public int damagePercent;

	public SkillEffectPoison(SkillEffectParam sep):base(sep)
	{
		var words = sep.paramText.Split('/');
		intervalFrame = int.Parse(words[0]);
		damage = int.Parse(words[1]);
		lifeFrame = int.Parse(words[2]);
        damagePercent = int.Parse(words[3]);
	}
	public SkillEffectPoison(Skill skill,int frame,int intervalFrame,int damage,
						 int damagePercent = 0):base(skill,frame)
	{
		this.damage = damage;
		this.intervalFrame = intervalFrame;
		// lifeFrame is copied from restFrame after the base constructor has run.
		this.lifeFrame = restFrame;
        this.damagePercent = damagePercent;
	}
	public override bool IsLoss()
	{
		return true;
	}
	public override string ExportParam()
	{
        return intervalFrame.ToString() + "/" + damage.ToString() + "/" + lifeFrame.ToString() + "/" + damagePercent.ToString();
	}
    /// <summary>
    /// Returns -1 on frames that are not a multiple of intervalFrame. On a tick, a positive percent
    /// takes precedence over the flat damage; for example, maxHp 1000 at 5 percent passes 50 to
    /// ApplyResistPoison.
    /// </summary>
    public override int PoisonDamage(Chara chara)
    {
        int value = -1;
        if (frame % intervalFrame == 0)
        {
            if (damagePercent > 0)
                value = chara.ApplyResistPoison(chara.maxHp * damagePercent / 100);
            else
                value = damage;
        }

        return value;
    }
    public override bool IsPoisoned()
    {
        return true;
    }
}
