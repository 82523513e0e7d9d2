/*
 * Drives one item placed on the map. Update picks the sprite name from two parallel tables using
 * the item kind, its rarity and whether it is open. OnFixedUpdate takes a Manager and hands the
 * step either to a Beetle handler or to one handler shared by every heal kind. Both handlers count
 * statFrame on each call and switch Appear to Idle after 30 frames. In Idle they shake or bob the
 * sprite and now and then spawn an effect for SRare items; in Open they raise the item, play a
 * sound and an effect once, and return true after 30 frames. The fields near the end hold the
 * item's effect kind and amount.
 */
using UnityEngine;
using System;

/// <summary>
/// マップに存在するアイテムと処理。
/// MapItemDataからパラメーテライズされて生成される。
/// </summary>
public class MapItem : MonoBehaviour
{
    public UISprite itemSprite;         // アイテムのテクスチャスプライト
    /// <summary>
    /// Added to baseLine in sortDeltaY; the Open state increases it every frame, which lifts the
    /// sort offset along with the item.
    /// </summary>
    public float riseY;                 //カバーと高さ合わせるための浮遊Ｙ座標
    public float baseLine = -20f;
    public float radius = 20f;

    public MainType mainType;
    public Type type;                   // アイテムのレアリティによるタイプ
    public Vector2      mapPosition;        // マップ上の座標

    // ドロップした時のメンバー(通常この２つは同じ値、ゆれアイテムでのみマップ上での位置が開始位置とずれる)
    public Vector2 mapStartPosition;       // マップ上でのドロップした時の座標

    /// <summary>
    /// With the defaults, -20 plus a riseY of 0 gives -20; during Open the open effect copies this
    /// value each frame so its sorting follows the rising item.
    /// </summary>
    public float sortDeltaY
    {
        get { return baseLine + this.riseY; }
    }


    /// <summary>
    /// Both tables hold 21 entries in seven blocks of three, one block per MainType in enum order
    /// and one entry per Type inside each block. Only the Beetle block differs between the closed
    /// (_c) and open tables; for every other kind both tables give the same name, so opening leaves
    /// the sprite unchanged.
    /// </summary>
    static string[] closeSpriteNames = new string[] {"UI_033_ItemBox_c" , "UI_031_ItemBox_c"
                                                    , "UI_029_ItemBox_c" , "UI_036_ItemHeal" , "UI_035_ItemHeal" ,"UI_034_ItemHeal"
                                                    , "UI_039_ItemHeal" , "UI_038_ItemHeal" , "UI_037_ItemHeal" , "UI_042_ItemSPHeal"
                                                    , "UI_041_ItemSPHeal" , "UI_040_ItemSPHeal" , "UI_045_ItemSPHeal" , "UI_044_ItemSPHeal"
                                                    , "UI_043_ItemSPHeal" , "UI_048_ItemDiffHeal" , "UI_047_ItemDiffHeal" , "UI_046_ItemDiffHeal"
                                                    , "UI_049_Itemfriend" , "UI_049_Itemfriend" , "UI_049_Itemfriend" };
    static string[] openSpriteNames = new string[] {"UI_033_ItemBox" , "UI_031_ItemBox"
                                                    , "UI_029_ItemBox" , "UI_036_ItemHeal" , "UI_035_ItemHeal" ,"UI_034_ItemHeal"
                                                    , "UI_039_ItemHeal" , "UI_038_ItemHeal" , "UI_037_ItemHeal" , "UI_042_ItemSPHeal"
                                                    , "UI_041_ItemSPHeal" , "UI_040_ItemSPHeal" , "UI_045_ItemSPHeal" , "UI_044_ItemSPHeal"
                                                    , "UI_043_ItemSPHeal" , "UI_048_ItemDiffHeal" , "UI_047_ItemDiffHeal" , "UI_046_ItemDiffHeal"
                                                    , "UI_049_Itemfriend" , "UI_049_Itemfriend" , "UI_049_Itemfriend"};

    /// <summary>
    /// The index is (int)type plus three times the MainType's position. For example, Heal with Rare
    /// gives 1 + 3 = 4, which is UI_035_ItemHeal. Any stat other than Open reads the closed table,
    /// and an unlisted MainType throws.
    /// </summary>
    void Update()
    {
        switch (this.mainType)
        {
            case MainType.Beetle:
                this.itemSprite.spriteName
                    = this.stat != Stat.Open ? MapItem.closeSpriteNames[(int)this.type]
                                             : MapItem.openSpriteNames[(int)this.type];
                break;

            case MainType.Heal:
                this.itemSprite.spriteName
                    = this.stat != Stat.Open ? MapItem.closeSpriteNames[(int)this.type + 3]
                                             : MapItem.openSpriteNames[(int)this.type + 3];
                break;

            case MainType.HealAll:
                this.itemSprite.spriteName
                    = this.stat != Stat.Open ? MapItem.closeSpriteNames[(int)this.type + 6]
                                             : MapItem.openSpriteNames[(int)this.type + 6];
                break;

            case MainType.HealSP:
                this.itemSprite.spriteName
                    = this.stat != Stat.Open ? MapItem.closeSpriteNames[(int)this.type + 9]
                                             : MapItem.openSpriteNames[(int)this.type + 9];
                break;
                
            case MainType.HealAllSP:
                this.itemSprite.spriteName
                    = this.stat != Stat.Open ? MapItem.closeSpriteNames[(int)this.type + 12]
                                             : MapItem.openSpriteNames[(int)this.type + 12];
                break;

            case MainType.healDefense:
                this.itemSprite.spriteName
                    = this.stat != Stat.Open ? MapItem.closeSpriteNames[(int)this.type + 15]
                                             : MapItem.openSpriteNames[(int)this.type + 15];
                break;

            case MainType.healSummonFriend:
                this.itemSprite.spriteName
                    = this.stat != Stat.Open ? MapItem.closeSpriteNames[(int)this.type + 18]
                                             : MapItem.openSpriteNames[(int)this.type + 18];
                break;

           default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Beetle has its own handler, and all six heal kinds share one. The result is true once the
    /// Open or Disappear state has lasted 30 frames, and false otherwise.
    /// </summary>
    public bool OnFixedUpdate( Manager manager )
    {
        switch (this.mainType)
        {
            case MainType.Beetle:
                return this.OnFixedUpdateBeetle(manager);
            
            case MainType.Heal:
            case MainType.HealAll:
            case MainType.HealSP:
            case MainType.HealAllSP:
            case MainType.healDefense:
            case MainType.healSummonFriend:
                return this.OnFixedUpdateHeal(manager);

            default:
                throw new NotImplementedException();
        }
    }

    bool OnFixedUpdateBeetle(Manager manager)
    {
        // The counter is raised before the switch, so the first call in a state sees 1 only if
        // statFrame was 0 when stat was set. Open's one-time sound and effect depend on this.
        ++this.statFrame;
        // 状態別処理
        switch (this.stat)
        {
        case Stat.Appear:
            // 現在は昇る処理なし
            if (30 <= this.statFrame)
            {
                // statFrame is not reset here; Idle never reads it.
                this.stat = Stat.Idle;
            }
            break;

        case Stat.Idle:
            // エフェクト
            ++this.effectFrame;
            // Only SRare items take this path: more than 36 frames must have passed since the last
            // spawn, and then there is a 1% chance per frame. Resetting effectFrame keeps spawns
            // at least 37 frames apart.
            if (Type.SRare == this.type && 36 < this.effectFrame && Rnd.value < 0.01f)
            {
                CharaAnimEffect effect = manager.CreateCharaAnimEffect(this.mapPosition, 5044, "Loop", 50.0f);
                effect.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
                effect.transform.localPosition = this.transform.localPosition;
                this.effectFrame = 0;
            }

            // 振動
            ++this.vibrationFrame;
            float    offset = 0.0f;
            // The shake runs while the low byte is below 40, which is the first 40 of every 256
            // frames; for the rest of the cycle the sprite sits at x = 0.
            if (40 > (this.vibrationFrame & 0xff))
            {
                // Shifting left by 14 and masking with 0xffff keeps only the frame's two lowest
                // bits, so the phase steps by quarter turns. Frame 1 gives 16384/65536 = 0.25 and
                // sin(π/2)·2 = 2; frame 2 gives about 0; frame 3 gives -2; frame 4 gives 0. The
                // result is a four-frame horizontal jitter of ±2.
                offset = Mathf.Sin((Mathf.PI * 2) * (((this.vibrationFrame << 14) & 0xffff) / (float)0x10000)) * 2.0f;
            }
            this.itemSprite.transform.localPosition = new Vector3( offset, 0.0f, 0.0f );
            break;

        case Stat.Open:
            {
                //浮遊処理
                float energy = statFrame * 2.0f;
                // The rise speeds up: each step adds 2×statFrame, so after n frames riseY has
                // grown by n(n+1), for example 2+4+6 = 12 after three frames and 930 by frame 30.
                this.riseY += energy;

                // 最初の一回エフェクトとSEを再生する
                if(statFrame == 1)
                {
                    GlobalObject.instance.PlaySe("get_item");
                    
                    // The effect is kept in a field so that later Open frames can keep realigning
                    // it.
                    openEffect = manager.CreateCharaAnimEffect(mapPosition, 5044, "Open", 50);
                }

                // カバーのエフェクトに埋もれるので最初に作られたのが自分より後ろになるように下げる
                // 現在は位置同期処理があるので位置を合わせる
                if (openEffect != null)
                {
                    openEffect.transform.localScale = new Vector3(transform.localScale.x * 0.5f, transform.localScale.y * 0.5f, 1.0f);
                    openEffect.transform.localPosition = transform.localPosition;
                    // This runs every frame because sortDeltaY keeps changing while riseY grows.
                    openEffect.baseLine = this.sortDeltaY;
                
                }

                // フレームアウトしたら終了
                if (30 <= this.statFrame)
                {
                    return true;
                }
            }
            break;

        case Stat.Disappear:
            // Disappear only waits out its 30 frames; nothing is animated in this state.
            if (30 <= this.statFrame)
            {
                return true;
            }
            break;
        }
        return false;
    }

    /// <summary>
    /// Matches the Beetle handler except for the Idle movement, which is a continuous vertical bob
    /// instead of periodic horizontal shake bursts.
    /// </summary>
    bool OnFixedUpdateHeal(Manager manager)
    {
        ++this.statFrame;

        // 状態別処理
        switch (this.stat)
        {
        case Stat.Appear:
            // 現在は昇る処理なし
            if (30 <= this.statFrame)
            {
                this.stat = Stat.Idle;
            }
            break;

        case Stat.Idle:
            // エフェクト
            ++this.effectFrame;
            if (Type.SRare == this.type && 36 < this.effectFrame && Rnd.value < 0.01f)
            {
                CharaAnimEffect effect = manager.CreateCharaAnimEffect(this.mapPosition, 5044, "Loop", 50.0f);
                effect.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
                effect.transform.localPosition = this.transform.localPosition;
                this.effectFrame = 0;
            }

            ++this.vibrationFrame;
            // vibrationFrame / π / 4 equals frame/(4π), which gives a period of 8π², about 79
            // frames, and an amplitude of 5 on the Y axis.
            float offset = Mathf.Sin( this.vibrationFrame / Mathf.PI / 4) * 5.0f;
            this.itemSprite.transform.localPosition = new Vector3( 0.0f, offset, 0.0f );
            break;

        case Stat.Open:
            {
                //浮遊処理
                float energy = statFrame * 2.0f;
                this.riseY += energy;

                // 最初の一回エフェクトとSEを再生する
                if (statFrame == 1)
                {
                    GlobalObject.instance.PlaySe("get_item");

                    openEffect = manager.CreateCharaAnimEffect(mapPosition, 5044, "Open", 50);
                }

                // カバーのエフェクトに埋もれるので最初に作られたのが自分より後ろになるように下げる
                // 現在は位置同期処理があるので位置を合わせる
                if (openEffect != null)
                {
                    openEffect.transform.localScale = new Vector3(transform.localScale.x * 0.5f, transform.localScale.y * 0.5f, 1.0f);
                    openEffect.transform.localPosition = transform.localPosition;
                    openEffect.baseLine = this.sortDeltaY;
                }

                // フレームアウトしたら終了
                if (30 <= this.statFrame)
                {
                    return true;
                }
            }
            break;

        case Stat.Disappear:
            if (30 <= this.statFrame)
            {
                return true;
            }
            break;
        }
        return false;
    }
    public enum MainType
    {
        Beetle,
        Heal,
        HealAll,
        HealSP,
        HealAllSP,
        healDefense,
        healSummonFriend,
    }
    public enum Type
    {
        Normal,
        Rare,
        SRare,

        /// <summary>
        /// Count equals the number of rarity values, which is 3.
        /// </summary>
        Count,
    }

    public Stat         stat;               // 現在の状態
    public int          statFrame;          // 状態が開始してからのフレーム数

    /// <summary>
    /// Frames since the last idle SRare effect was spawned, reset to 0 on each spawn.
    /// </summary>
    public int          effectFrame;
    /// <summary>
    /// Created on the first Open frame and then rescaled to half the item's scale and repositioned
    /// on each Open frame.
    /// </summary>
    public CharaAnimEffect openEffect;
    public int          vibrationFrame;     // 振動のためのカウンタ

    public enum Stat
    {
        Idle,
        Appear,
        Open,
        Disappear,
    }

    // アイテムの中身
    public Item item;               // アイテムの効果の種類
    public int  itemValue;

    public enum Item
    {
        Money = 0,
        SelfHealRate,
        AllHealRate,
        SelfHealAdd,
        AllHealAdd,
        Count,
    }

    /// <summary>
    /// Fixed value tables with three entries each. The summon-friend group has only an add list,
    /// while the other groups pair an add list with a rate list.
    /// </summary>
    public class Constants
    {
        public static readonly int[] healAddList   = { 100 , 200 , 500 };          //回復用の定数リスト固定値
        public static readonly int[] healRateList  = {  40  , 70  , 100 };

        public static readonly int[] healSPAddList = { 3  , 5  , 10 };          //回復用の定数リスト固定値
        public static readonly int[] healSPRateList = { 40 , 70 , 100 };

        public static readonly int[] healDefenseAddList  = { 1  , 2  , 3 };
        public static readonly int[] healDefenseRateList = { 40 , 70 , 100 };

        public static readonly int[] healSummonFriendAddList = { 1 , 2 , 3 };
    }
}
