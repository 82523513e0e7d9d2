/*
 * Unity UI row that shows one skill effect. SetSkillDetail copies the effect's label text and
 * picks a background icon sprite from its status type, hiding the sprite for types without an
 * icon. The phase property turns a frame count into a whole-number countdown on the phase label.
 * Start hides that label, so the countdown stays invisible unless other code enables the label
 * again.
 */
using UnityEngine;

public class SkillEffectItem : MonoBehaviour
{
    public UILabel skillLabel;
    public UISprite phaseBGSprite;
    public UILabel phaseLabel;

    private int _phase;
    /// <summary>
    /// The setter is private, so only code inside this class can change the count and refresh the
    /// label.
    /// </summary>
    public int phase
    {
        get { return _phase; }
        private set
        {
            _phase = value;
            // Rounds up to whole groups of 60 frames using integer division before FloorToInt. For
            // example, 1 frame gives 1, 60 gives 1, 61 gives 2 and 0 gives 0.
            var s = Mathf.FloorToInt((phase + 59) / 60);
            // Caps the shown number at two digits; 6000 frames works out to 100 and is shown as
            // 99.
            s = Mathf.Min(s, 99);
            // Any negative count shows "--" instead of a number.
            phaseLabel.text = phase >= 0 ? s.ToString() : "--";
        }
    }

    /// <summary>
    /// Several status types share one sprite name: Spd and Asp, NoDamage and Def, DamageReturn and
    /// ReflectNormal, and HP, Regenerate and Absorb. Each listed case re-enables the sprite,
    /// because an earlier call may have reached the default case and disabled it.
    /// </summary>
    public void SetSkillDetail(SkillEffect skillEffect)
    {
        skillLabel.text = skillEffect.labelText;
        switch (skillEffect.SkillStatusType)
        {
            case SkillEffect.StatusType.DamageReturn:
                phaseBGSprite.spriteName = "status_icon_8";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.NoDamage:
                phaseBGSprite.spriteName = "status_icon_6";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.Spd:
                phaseBGSprite.spriteName = "status_icon_3";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.Rng:
                phaseBGSprite.spriteName = "status_icon_4";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.Rsp:
                phaseBGSprite.spriteName = "status_icon_5";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.Asp:
                phaseBGSprite.spriteName = "status_icon_3";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.Def:
                phaseBGSprite.spriteName = "status_icon_6";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.Atk:
                phaseBGSprite.spriteName = "status_icon_2";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.HP:
                phaseBGSprite.spriteName = "status_icon_1";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.MSP:
                phaseBGSprite.spriteName = "status_icon_9";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.ReflectNormal:
                phaseBGSprite.spriteName = "status_icon_8";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.Regenerate:
                phaseBGSprite.spriteName = "status_icon_1";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.RangeAttack:
                phaseBGSprite.spriteName = "status_icon_11";
                phaseBGSprite.enabled = true;
                break;
            case SkillEffect.StatusType.Absorb:
                phaseBGSprite.spriteName = "status_icon_1";
                phaseBGSprite.enabled = true;
                break;
            // Any status type not listed above leaves the background sprite hidden.
            default:
                phaseBGSprite.enabled = false;
                break;
        }
    }

    void Start()
    {
        phaseLabel.enabled = false;
    }
}
