/*
 * Drives a stage selection panel. It fills a fixed list of stage buttons by index, tracks which
 * one is selected, and mirrors the selected stage's name, aura and try count into three labels.
 * The full-argument SetStageInfo writes a button's data and shows it. SelectStageButton then
 * compares each visible button's stored stageIndex with the requested one, selecting the match and
 * deselecting the rest. OnShow and OnHide toggle the button colliders and the panel tween and set
 * the flag IsUpdate reports, so that flag is true only between a show and the next hide. The
 * static helpers map day counts and event types to icon sprite names.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HMStageManager : MonoBehaviour
{
    // ステージ選択中
    private const int NOT_SELECTED = -1;

	[SerializeField] private Tween m_StageTween;

	[SerializeField] private UISprite m_spriteIconType;
	[SerializeField] private UILabel m_labelMission;
	[SerializeField] private UILabel m_labelDate;

	[SerializeField] private List<HMStageButton> m_StageButtonList;

	[SerializeField] private UILabel m_labelStage;					// ステージ名
	[SerializeField] private UILabel m_labelAura;					// オーラ
	[SerializeField] private UILabel m_labelMap;					// マップ

    private bool isUpdate;              // 条件書き込み可能か

    /// <summary>
    /// Used later as a position in the button list. Buttons filled through SetStageInfo store the
    /// same index they sit at, which keeps stageIndex and list position in step.
    /// </summary>
    private int m_selectedButtonIndex = NOT_SELECTED;   // 選択中のボタンのインデックス

    // 残日数用のスプライト
	private static string[] m_NumSpriteName = 
	{	
		"G_MissionNumOn_1",
		"G_MissionNumOn_2",
		"G_MissionNumOn_3",
		"G_MissionNumOn_4",
		"G_MissionNumOn_5",
	};

	// 切り替わりアイコン用のスプライト
    private static string[] m_IconSpriteName =
    {
		"MissionMarker_day",
		"MissionMarker_strong",
		"MissionMarker_jenny",
		"MissionMarker_revo",
		"MissionMarker_kourin",
		"MissionMarker_choukyuu",
		"MissionMarker_yakusai",
		"MissionMarker_ankoku",
		"MissionMarker_kyokucarnival",
		"MissionMarker_jewelcarnival",
		"MissionMarker_playercarnival",
		"MissionMarker_daychoukyou", // 全国大激震
		"MissionMarker_LPcarnival", // LPフェス
		"BeginnerSign", // 新人限定クエスト
    };

    /// <summary>
    /// 残日数用のスプライト名取得
    /// </summary>
	public static string GetNumSpriteName( int index )
	{
		// Out-of-range indices are clamped instead of throwing: -3 gives the first name and 9
		// gives the fifth.
		return m_NumSpriteName[ Mathf.Clamp( index, 0, m_NumSpriteName.Length - 1 ) ];
	}

    /// <summary>
    /// 切り替わりアイコン用のスプライト名取得
    /// </summary>
    public static string GetIconSpriteName(int index)
    {
        // Same clamping; an index past the table, such as 20, falls back to the last entry.
        return m_IconSpriteName[Mathf.Clamp(index, 0, m_IconSpriteName.Length - 1)];
    }

    /// <summary>
    /// 起きたら初期化
    /// </summary>
    private void Awake()
    {
        // 条件書き込みできない状態で初期化
        isUpdate = false;
    }

    /// <summary>
    /// ステージボタンを初期化
    /// </summary>
    /// <param name="stageButton"></param>
    private void InitializeStats(HMStageButton stageButton)
    {
    }

    /// <summary>
    /// Show開始時
    /// </summary>
    public void OnShow()
    {
        // ステージボタンのコライダーを有効に
        foreach (HMStageButton button in m_StageButtonList)
        {
            // Every button needs a Collider, since the GetComponent result is used unchecked;
            // enabled colliders let the buttons take taps while the panel is shown.
            button.GetComponent<UnityEngine.Collider>().enabled = true;
        }


        if (m_StageTween != null)
        {
            // 手動でInスタートしたとき
            if (m_StageTween.isOn == true)
            {
                // ステージをIN状態に。
                m_StageTween.SetStartIn(m_StageTween.type);
            }
            else
            {
                // 通常tweenフル再生
                m_StageTween.isOn = true;
            }
        }

        // 条件書き込み可能に
        isUpdate = true;
    }

    /// <summary>
    /// Hide開始時
    /// </summary>
    public void OnHide()
    {
        // ステージボタンのコライダーを無効に
        foreach (HMStageButton button in m_StageButtonList)
        {
            button.GetComponent<UnityEngine.Collider>().enabled = false;
        }

        if (m_StageTween != null)
        {
            m_StageTween.isOn = false;
        }

        // 条件書き込み不可能に
        isUpdate = false;
    }

    /// <summary>
    /// ミッションアイコン設定
    /// 残日数 or 期間限定時のアイコン
    /// </summary>
    public void SetMissionIcon(int number, DungeonIcon iconType)
    {
        // The icon hides only when the day number is outside 0 to 4 and no event icon is given. A
        // day number in range wins over an event icon, so number 2 with an event type still shows
        // the day sprite.
        if ((number < 0 || number >= 5) && iconType == DungeonIcon.None)
        {
            m_spriteIconType.gameObject.SetActive(false);
        }
        else
        {
            // 残日数アイコン設定
            if (number >= 0 && number < 5)    // 残り日数が絞れているものならば
            {
                m_spriteIconType.gameObject.SetActive(true);

                string spriteName = GetNumSpriteName(number);

                // 残数に載っている文字スプライトで場合わけ
                switch (spriteName)
                {
                    case "MissionNumOn_5":      // 24時間
                    case "MissionNumOn_4":      // 48時間
                    case "MissionNumOn_3":      // 48時間
                    case "MissionNumOn_2":      // 48時間
                    case "MissionNumOn_1":      // 残りわずか
                    default:                    // 未定義ならばここの値を参照
                        {
                            m_spriteIconType.spriteName = spriteName;
                            // The sprite is scaled to its atlas pixel size and raised 2.5 units,
                            // while event icons below sit at y 0.
                            float width = m_spriteIconType.atlas.GetSprite(spriteName).outer.width;
                            float height = m_spriteIconType.atlas.GetSprite(spriteName).outer.height;
                            m_spriteIconType.transform.localScale = new Vector3(width, height, 1.0f);

                            m_spriteIconType.transform.localPosition = new Vector3(0, 2.5f, m_spriteIconType.transform.localPosition.z);
                        }
                        break;
                }
            }
            else if( iconType != DungeonIcon.None )   // 期間限定アイコン設定
            {
                m_spriteIconType.gameObject.SetActive(true);

                // The numeric value of the icon type indexes the icon table, clamped to its last
                // entry.
                string spriteName = GetIconSpriteName( (int)iconType );

                m_spriteIconType.spriteName = spriteName;
                float width = m_spriteIconType.atlas.GetSprite(spriteName).outer.width;
                float height = m_spriteIconType.atlas.GetSprite(spriteName).outer.height;
                m_spriteIconType.transform.localScale = new Vector3(width, height, 1.0f);

                m_spriteIconType.transform.localPosition = new Vector3(0, 0, m_spriteIconType.transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// ミッション名設定
    /// </summary>
    public void SetMissionName(string missionName)
    {
        m_labelMission.text = missionName;
    }

    /// <summary>
    /// 日時文字列設定
    /// </summary>
    public void SetDateLabel(string text)
    {
        m_labelDate.text = text;
    }

    /// <summary>
    /// ステージ情報設定
    /// </summary>
    public void SetStageInfo(
        int     stageIndex,     // インデックス番号
        int     stageId,        // ステージID
        string  titleName,      // タイトル名
        int     aura,           // オーラ
        int     maps,           // 挑戦回数
        bool    isClear,        // クリア
        bool    isNew,          // 未クリア
        bool    enableDecide,   // 挑戦可能
        bool    isAuraDown,     // オーラDOWN中
        bool    isOnlyOnce      // 限定ステージかどうか？
        )
    {
        // Throws if stageIndex is outside the serialized button list, since the indexer reads the
        // list directly.
        HMStageButton button = this[ stageIndex ];
        this.InitializeStats( button );

        // ステータス設定
        if (isClear == true)
        {
            // Clear takes priority over New when both flags are set.
            button.SetStatus(HMStageButton.Status.Clear);
        }
        else if (isNew == true)
        {
            button.SetStatus(HMStageButton.Status.New);
        }
        else
        {
            button.SetStatus(HMStageButton.Status.None);
        }

        // 引数から情報を取得
        button.stageIndex = stageIndex;
        button.stageId = stageId;
        button.aura = aura;
        button.maps = maps;
        button.nameStage = titleName;
        button.isDecideButton = enableDecide;
        // Both flags get the same value; IsDecide and IsEnoughAura read enableDisable.
        button.enableDisable = enableDecide;
        button.isAuraDown = isAuraDown;
        button.isOnlyOnce = isOnlyOnce;

        // 各ボタンを表示する
        button.Show();
    }

    public void ResetStageInfo(int index)
    {
        // Only hides the button and keeps its stored data. A later SelectStageButton treats it as
        // unselectable because IsActive is false.
        HMStageButton button = this[index];

        // 各ボタンを非表示にする
        button.Hide();

    }


    /// <summary>
    /// ステージボタンを選択する
    /// </summary>
    public void SelectStageButton(int index)
    {
        // 選択しているインデックスを保持しなおす
        m_selectedButtonIndex = NOT_SELECTED;
        // ステージ名、オーラ、マップの表示を消す
        ResetStageInfo();

        // 選択したボタン以外は非選択状態にする
        foreach( HMStageButton button in m_StageButtonList )
        {
            // Hidden buttons are always deselected. Asking for an index whose button is hidden
            // leaves nothing selected and the labels cleared.
            if( button.IsActive() == true && button.stageIndex == index )
            {
                m_selectedButtonIndex = index;
                // ステージ名、オーラ、マップの情報を表示する
                SetStageInfo( button );
                // 各ボタンを選択状態の見た目にする
                button.Select();
            }
            else
            {
                // 各ボタンを非選択状態の見た目にする
                button.Deselect();
            }
        }

    }

    /// <summary>
    /// すべてのステージボタンを非選択状態にする
    /// </summary>
    public void DeselectStageButton()
    {
        // 選択しているインデックスを保持しなおす
        m_selectedButtonIndex = NOT_SELECTED;
        // ステージ名、オーラ、マップの表示を消す
        ResetStageInfo();

        // すべてのボタンを非選択状態の見た目にする
        foreach (HMStageButton button in m_StageButtonList)
        {
            button.Deselect();
        }
    }


    public void SetStageInfo(HMStageButton stageButton)
    {
        m_labelStage.text = stageButton.nameStage;
        m_labelAura.text = stageButton.GetAuraString();
        m_labelMap.text = stageButton.maps.ToString();
    }

    public void ResetStageInfo()
    {
        m_labelStage.text = string.Empty;
        // Aura and map labels fall back to 0 rather than empty text.
        m_labelAura.text = "0";
        m_labelMap.text = "0";
    }


    private HMStageButton this[ int index ]
    {
        get
        {
            // No bounds check; an out-of-range index throws from the list.
            return m_StageButtonList[index];
        }
    }

    public HMStageButton GetStageButton(int index)
    {
        return this[index];
    }

    // 現在のステージボタン
    public HMStageButton SelectedStageButton
    {
        get
        {
            // Null when nothing is selected, so callers must check before use.
            if (m_selectedButtonIndex != NOT_SELECTED)
            {
                return m_StageButtonList[m_selectedButtonIndex];
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// 条件書き込み可能かどうか
    /// </summary>
    public bool IsUpdate()
    {
        return isUpdate;
    }
}
