/*
 * Decides whether the battle's item-book button is shown and whether it can be pressed. Initialize
 * first runs the visibility checks and only then the use-count check, returning false if either
 * fails. UpdateEnable is public, so it can be called again later on its own.
 */
using UnityEngine;

public class AuraBookButton : MonoBehaviour
{
    [SerializeField]
    private BoxCollider m_Collider;
    [SerializeField]
    private UISprite m_BgSprite;

    public bool Initialize(BattleType battleType ,StageInfo stageInfo, AuraBookInfo setBook, int useCount)
    {
        if(!UpdateActive(battleType ,stageInfo , setBook))
        {
            return false;
        }

        if(!UpdateEnable(useCount))
        {
            return false;
        }

        return true;
    }


    private bool UpdateActive(BattleType battleType, StageInfo stageInfo, AuraBookInfo setBook)
    {
        var flag = CheckActive(battleType , stageInfo , setBook);
        SetActive(flag);

        return flag;
    }

    private bool CheckActive(BattleType battleType, StageInfo stageInfo, AuraBookInfo setBook)
    {
        // チュートリアル中ならボタンはいらない
        if (TutorialController.isReady && TutorialController.instance.isTutorial)
        {
            return false;
        }

        // タイプによっては処理しない
        if (battleType == BattleType.Arena)
        {
            return false;
        }

        // 持参数荷が０ならボタンいらない
        if (stageInfo != null && stageInfo.numItemBring < +1)
        {
            // Hidden when the stage allows fewer than one brought item; when stageInfo is null
            // this check is skipped.
            return false;
        }

        // セットされたものが有効ではない場合
        if (!setBook.IsValid())
        {
            return false;
        }

        return true;
    }

    private void SetActive(bool active)
    {
        if (gameObject.activeSelf == active)
        {
            return;
        }

        gameObject.SetActive(active);
    }

    public bool UpdateEnable(int useCount)
    {
        // Pressable and white only while useCount is below 1, that is, not yet used. Once it has
        // been used the collider is off and the sprite is grey.
        var flag = useCount < +1;
        m_Collider.enabled = flag;

        var setColor = flag ? Color.white : Color.grey;
        m_BgSprite.color = setColor;

        return flag;
    }


}
