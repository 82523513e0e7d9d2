/*
 * Shows one mark sprite chosen by a Type value, which is looked up in a parallel array of sprite
 * names. A Vip mark also gets a fixed position and size once, when Start runs.
 */
using UnityEngine;

public class MarkIcon : MonoBehaviour
{

    public enum Type
    {
        Leader,
        Friend,
        Boss,
        Vip,
        Assault,    // 伝説の十二将
        Skill,      // エモーション(スキル) 
        Type1,      // キャラタイプ
        Type2,
        Type3,
        Type4,
        Type5,
        Type6,
        Type7,
        Type8,
        Attr1,      //属性
        Attr2,
        Attr3,
        Attr4,
        Attr5,
        Attr6,
        Attr7,
        SelfHpOver,
        SelfHpUnder,
        PartnerHpOver,
        PartnerHpUnder,
        AttackerCount,
        DefenderCount,
        MapTime,
        Partner,    // グループ
        Group,      // チーム

        Count
    };

    public UISprite sprite;

    Type _type = Type.Leader;
    /// <summary>
    /// Indexed by (int)Type, so the order must match the enum. Type6 to Type8 share one sprite, and
    /// the self and partner HP marks share two. Count equals the array length, so assigning it
    /// throws IndexOutOfRangeException.
    /// </summary>
    string[] spriteNames =
    {
        "mark_leader",
        "mark_friend",
        "mark_boss",
        "mark_vip",
        "mark_assault",
        "mark_skill",
        "IconType1Fighter",
        "IconType2Sniper",
        "IconType3Tanker",
        "IconType4Healer",
        "IconType5Wizard",
        "IconType6Lord",
        "IconType6Lord",
        "IconType6Lord",
        "IconNen1Ky",
        "IconNen2He",
        "IconNen3Ho",
        "IconNen4Gu",
        "IconNen5So",
        "IconNen6To",
        "IconNen7Mu",
        "IconSS1HpUp",
        "IconSS2HpDown",
        "IconSS1HpUp",
        "IconSS2HpDown",
        "IconSS4EnemyMore",
        "IconSS3More",
        "IconSS7Map",
        "IconSS8Chara",
        "IconSS10Team",
    };

    public Type type
    {
        set
        {
            _type = value;
            sprite.spriteName = spriteNames[(int)_type];
        }
        get
        {
            return _type;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Checked once here, so a later change to Vip doesn't move the sprite. Until type is
        // assigned, the sprite keeps whatever name it already has.
        if (type == Type.Vip)
        {
            sprite.transform.localPosition = new Vector3(0.0f, 137.0f, 0.0f);
            sprite.transform.localScale = new Vector3(58.0f, 30.0f, 1.0f);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
