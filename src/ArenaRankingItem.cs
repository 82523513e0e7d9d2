/*
 * Holds one row of the arena ranking list: the widgets that the ranking page fills, plus setters
 * for background color, medal, separator and exhibition state. A click on the exhibition element
 * is forwarded through Unity SendMessage to the HomeManager's hma object, carrying this row.
 */
using UnityEngine;

public class ArenaRankingItem : MonoBehaviour
{
    public UISprite bgSprite;                    // 自分：緑、一位：金、二位：銀、三位：銅、その他：白
    public ArenaSpriteNumber rankNumber;              // ランキング順位.
    public UILabel arankLabel;                   // ランク名.
    public UISprite medalSprite;                 // メダル画像.
    public UILabel nameLabel;                    // プレイヤー名.
    public UILabel arenaLabel;                   // グランドアリーナポイント.
    public UILabel recordLabel;                  // W点-L敗.
    public MUnit munit;                          // 表示ユニット.
    public UILabel rankLabel;                    // HR.
    public UISprite separatorSprite;             // 自分の下に表示されるのセパレータ
    public ArenaExhibitionButton exhibitionButton;  // 出品要素
    public ArenaRank arenaRank;

    public void Awake()
    {

    }

    public void Update()
    {

    }

    public void SetSeparator(bool enable)
    {
        // The separator is hidden through alpha, so the sprite stays in place.
        separatorSprite.alpha = enable ? 1 : 0;
    }

    public void SetArenaRank(ArenaRank arenaRank)
    {
        this.arenaRank = arenaRank;
    }

    public void SetExhibition(bool enable)
    {
        exhibitionButton.SetEnable(enable);
    }

    /// <summary>
    /// The player's own row is always green, and other rows use gold, silver and copper colors for
    /// places 1-3. Both cases show the matching medal for ranks 1-3 and hide it for any other rank,
    /// including 0. For example, isMe with rank 2 gives a green row with a silver medal.
    /// </summary>
    public void SetColor(int rank, bool isMe)
    {
        if (isMe)
        {
            bgSprite.color = Color.green;
            if (rank == 1)
            {
                medalSprite.spriteName = "emblem_gold";
                medalSprite.alpha = 1.0f;
            }
            else if (rank == 2)
            {
                medalSprite.spriteName = "emblem_silver";
                medalSprite.alpha = 1.0f;
            }
            else if (rank == 3)
            {
                medalSprite.spriteName = "emblem_bronze";
                medalSprite.alpha = 1.0f;
            }
            else
            {
                medalSprite.alpha = 0.0f;
            }
        }
        else
        {
            if (rank == 1)
            {
                bgSprite.color = ArenaApi.ToColorCode(0xFFD700);
                medalSprite.spriteName = "emblem_gold";
                medalSprite.alpha = 1.0f;
            }
            else if (rank == 2)
            {
                bgSprite.color = ArenaApi.ToColorCode(0xC0C0C0);
                medalSprite.spriteName = "emblem_silver";
                medalSprite.alpha = 1.0f;
            }
            else if (rank == 3)
            {
                bgSprite.color = ArenaApi.ToColorCode(0xB87333);
                medalSprite.spriteName = "emblem_bronze";
                medalSprite.alpha = 1.0f;
            }
            else
            {
                bgSprite.color = Color.white;
                medalSprite.alpha = 0.0f;
            }
        }
    }

    private void OnClickExhibition()
    {
        // The receiver gets this row and can read the arenaRank stored by SetArenaRank.
        HomeManager hm = CYSAREX.Singleton<HomeManager>.Instance;
        hm.hma.SendMessage("OnClickExhibition", this);
    }
}
