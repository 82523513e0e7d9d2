/*
 * Shows a tappable bonus balloon for one jewel entry. On tap, it sends that entry's first or
 * regular bonus data to a target object as OnPressJewelBonus. SetBonusType picks the sprites and
 * the handler name the button message calls. SetTarget and SetJewelIndex must be called before a
 * tap, because the handlers read sendTarget and jewelIndex.
 */
using UnityEngine;


public class GemBonusIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite balloonIcon;
    [SerializeField]
    private UISprite arrow;
    [SerializeField]
    private BoxCollider tapCollider;
    [SerializeField]
    private UIButtonMessage buttonMessage;
    private GameObject sendTarget;
    private bool isEnabled;
    private int jewelIndex;
    /// <summary>
    /// These arrays are indexed by the JewelBonusType value, so First and Regular must cast to 0
    /// and 1 in the same order as these entries.
    /// </summary>
    static readonly string[] balloonSpriteNames = new string[]{"shop_tokuten", "shop_omaketsuki"};
    static readonly string[] arrowSpriteNames = new string[]{"tokuten_arrow", "omake_arrow"};
    static readonly string[] functionNames = { "OnPressFirstBonus", "OnPressRegularBonus" };

    #region properity
    public bool IsEnabled
    {
        get { return isEnabled; }
        set
        {
            isEnabled = value;
            ButtonEnabled(isEnabled);
        }
    }
    #endregion


    void ButtonEnabled(bool _isEnabled)
    {
        balloonIcon.gameObject.SetActive(_isEnabled);
        arrow.gameObject.SetActive(_isEnabled);
        tapCollider.enabled = _isEnabled;
    }

    public void SetBonusType(JewelBonusType type)
    {
        switch (type)
        {
            case JewelBonusType.First:
            case JewelBonusType.Regular:
                balloonIcon.spriteName = balloonSpriteNames[(int)type];
                arrow.spriteName = arrowSpriteNames[(int)type];
                buttonMessage.functionName = functionNames[(int)type];
                break;
            default:
                // Other types only hide the parts. isEnabled keeps its value, so IsEnabled can
                // still read true.
                ButtonEnabled(false);
                break;
        }
    }

    public void SetTarget(GameObject target)
    {
        sendTarget = target;
    }

    public void SetJewelIndex(int index)
    {
        jewelIndex = index;
    }

    private JewelBonusSetData GetItemData(JewelBonusType type)
    {
        switch (type)
        {
            case JewelBonusType.First:
                return GlobalObject.instance.GetJewelFirstBonus(jewelIndex);
            case JewelBonusType.Regular:
            // Any type other than First gets the regular bonus.
            default:
                return GlobalObject.instance.GetJewelRegularBonus(jewelIndex);
        }
    }

    private void OnPressFirstBonus()
    {
        sendTarget.SendMessage("OnPressJewelBonus", GetItemData(JewelBonusType.First));
    }

    private void OnPressRegularBonus()
    {
        sendTarget.SendMessage("OnPressJewelBonus", GetItemData(JewelBonusType.Regular));
    }
}
