/*
 * A single stage button. A manager writes stage data into its public fields, and the button swaps
 * its sprites between a selected and a deselected look. It also answers whether the stage can be
 * played against a given aura value. Status, background and number sprites come from small name
 * arrays indexed by enum value or by selection state, and the two tweens are switched on and off
 * to run the selected animation.
 */
using System.Linq;
using UnityEngine;

public class HMStageButton : MonoBehaviour
{
    public enum Status
    {
        None    = 0,    // なし
        New     = 1,    // 未クリア
        Clear   = 2,    // クリア済
    }

    /// <summary>
    /// Indexed by the Status value. None maps to null, which SetStatus takes as hiding the status
    /// sprite.
    /// </summary>
    private string[]    spriteNameStatus    = { null, "MissionFont_3", "ClearRogo" };
    private string[]    spriteNameBg        = { "MissionButton_5", "MissionButton_4" };
    /// <summary>
    /// Joined with the one-based display position, so stageIndex 2 gives the prefix followed by 3.
    /// </summary>
    private string[]    spriteNameNum       = { "MissionNumOn_", "MissionNumOff_" };

    // 画像
    public UISprite     spriteBg;           // 背景
    public UISprite     spriteStage;        // ステージ名
    public UISprite     spriteStatus;       // New/Clear表記

    // アニメーション
    public TweenColor   spriteBgColor;      // 背景Sprite Colorアニメーション
    public TweenScale   spriteStageScale;

    // 情報
    public int          stageIndex;         // 表示順位
    public int          stageId;            // ステージID
    public int          aura;               // オーラ
    public int          maps;               // 挑戦回数
    public string       nameStage;          // 名称
    public bool         isDecideButton;     // 決定可能？
    public bool         enableDisable;

    public bool         isAuraDown;         // オーラDOWN中か？
    public bool         isOnlyOnce;         // 限定ステージかどうか？

    // ステータス表示
    public void SetStatus(HMStageButton.Status status)
    {
        string status_image = spriteNameStatus[(int)status];

        if (status_image != null)
        {
            spriteStatus.spriteName = status_image;
            // The status sprite is sized to its atlas entry's pixel size. The lookup goes through
            // the stage sprite's atlas, so the status name must exist there.
            float width = spriteStage.atlas.GetSprite(status_image).outer.width;
            float height = spriteStage.atlas.GetSprite(status_image).outer.height;
            spriteStatus.transform.localScale = new Vector3(width, height, 1.0f);
            spriteStatus.gameObject.SetActive(true);
        }
        else
        {
            spriteStatus.gameObject.SetActive(false);
        }
    }

    // 選択時
    public void Select()
    {
        // 画像
        spriteBg.spriteName = spriteNameBg[0];
        spriteStage.spriteName = spriteNameNum[0] + (stageIndex + 1).ToString();
        
        // アニメ
        spriteBgColor.enabled = true;
        spriteStageScale.enabled = true;
    }

    // 非選択時
    public void Deselect()
    {
        // 画像
        spriteBg.spriteName = spriteNameBg[1];
        spriteStage.spriteName = spriteNameNum[1] + (stageIndex + 1).ToString();

        // アニメ
        spriteBgColor.enabled = false;
        spriteStageScale.enabled = false;
        // With the tweens disabled, color and scale are set back to the tween start values so the
        // button does not stay frozen mid-animation.
        spriteBg.color = spriteBgColor.from;
        spriteStage.transform.localScale = spriteStageScale.from;
    }

    // 表示
    public void Show()
    {
        gameObject.SetActive(true);
    }

    // 非表示
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    // 表示中か
    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    // 最大オーラからプレイ可能かどうか
    public bool IsDecide(int playerMaxAura)
    {
        // True only when the stage was marked decidable and its aura cost does not exceed the
        // given value; aura 30 against 30 passes.
        return ((enableDisable == true) && (aura <= playerMaxAura));
    }

    // 現在オーラからプレイ可能かどうか
    public bool IsEnoughAura( int playerAura )
    {
        return ((enableDisable == true) && (aura <= playerAura));
    }

    // オーラの文字列取得（オーラDOWN中ならば色付き）
    public string GetAuraString()
    {
        // Prefixes an NGUI color tag, white normally and yellow while aura is down; aura 15 while
        // down gives [ffff00]15.
        return string.Format( "{0}{1}", isAuraDown == false ? "[ffffff]" : "[ffff00]", aura );
    }
}
