/*
 * Builds one selectable mission entry on the world map from an icon, an info panel, campaign
 * badges with a connecting line, and a limited icon, and passes show, hide and layout calls on to
 * them. Initialize fills the info panel first so its width is known when the panel is nudged
 * inside the horizontal limits. A click on the icon goes to HomeManager.OnClickMission unless the
 * tutorial blocks map selection, and when the icon's hide tweens end MissionUIManager removes the
 * entry. Every frame, Update fades the campaign badges and advances them, with even and odd grid
 * columns in opposite phase.
 */
using UnityEngine;

public class HMWorldMapSelectUI : CYSAREX.DataObjectPool
{
    /// <summary>
    /// Bit flags for where the info panel sits; the combined values group the six single positions
    /// by row or column, so Top matches TopRight, TopLeft and TopCenter.
    /// </summary>
    public enum InfoAnchor
    {
        TopRight = (1 << 0),
        BottomRight = (1 << 1),
        TopLeft = (1 << 2),
        BottomLeft = (1 << 3),
        TopCenter = (1 << 4),
        BottomCenter = (1 << 5),
        Top = TopRight | TopLeft | TopCenter,
        Bottom = BottomRight | BottomLeft | BottomCenter,
        Right = TopRight | BottomRight,
        Left = TopLeft | BottomLeft,
        Center = TopCenter | BottomCenter
    }

    private const float LABEL_LEFT_LIMIT = -280.0f;
    private const float LABEL_RIGHT_LIMIT = 280.0f;

    public InfoAnchor _InfoAnchor { get; private set; }

    const int CAMPAIGN_ICON_FADE_FRAME = 120;

    int m_gridX;
    public int GridX
    {
        get { return m_gridX; }
        set { m_gridX = value; }
    }

    int m_gridY;
    public int GridY
    {
        get { return m_gridY; }
        set { m_gridY = value; }
    }

    [SerializeField]
    private Vector2 m_InfoOffset;

    [SerializeField]
    private HMWorldMapIcon m_MapIcon;

    [SerializeField]
    private HMWorldMapInfo m_MapInfo;

    [SerializeField]
    private HMWorldMapCampaign m_MapCampaign;

    [SerializeField]
    private HMWorldMapCampaignLine m_MapCampaignLine;

    [SerializeField]
    private HMWorldMapDate m_MapDate;

    [SerializeField]
    private HMWorldLimitedIcon m_MapLimitedIcon;

    private int m_OpenDate;
    private int m_CloseDate;

    private int[] m_StageIds;

    private int m_Number;
    private DungeonIcon m_IconType;

    private bool m_existCampaign;

    private Color[] m_MapIconColor = {
        Color.blue,
        Color.red,
        Color.green,
        Color.magenta,
    };

    void Awake()
    {
        m_MapIcon.OnClickEvent = () =>
            {
                if (TutorialController.isReady && TutorialController.instance.isTutorial
                && TutorialController.instance.homeConfig.dungeon.disableMapSelect)
                {
                    return;
                }

                CYSAREX.Singleton<HomeManager>.Instance.OnClickMission(this);
            };

        m_MapIcon.OnHideEvent = () =>
        {
            CYSAREX.Singleton<MissionUIManager>.Instance.RemoveWorldMapSelector(this);
        };
    }

    void Update()
    {
        int frame = CAMPAIGN_ICON_FADE_FRAME;
        bool isEven = (GridX % 2) == 0;
        // Alpha follows one sine cycle every 120 frames, mapped from -1..1 to 0..1; at frame 30 of
        // the cycle the sine is 1, and at frame 90 it is -1.
        float alpha = (Mathf.Sin(2.0f * Mathf.PI * ((Time.frameCount) % frame) / frame) + 1.0f) / 2.0f;

        // Even columns use the inverted curve, so neighbouring columns fade in opposite phase.
        if (isEven)
        {
            alpha = 1.0f - alpha;
        }

        m_MapCampaign.SetCampaignAlpha(alpha);

        // Each column changes badge when its own alpha is 0: even columns at frame 30, where the
        // inverted alpha is 1-1=0, and odd columns at frame 90, where the alpha is (-1+1)/2=0.
        if (isEven)
        {
            if ((Time.frameCount % frame) == (frame / 4))
              m_MapCampaign.SetNextIcon();
        }
        else
        {
            if ((Time.frameCount % frame) == (frame / 4) * 3)
            {
                m_MapCampaign.SetNextIcon();
            }
        }
    }

    public void Initialize(string missionName, System.Collections.Generic.List<HMWorldMapCampaign.CampaignType> campaignTypes, Vector2 localPosition, InfoAnchor anchor)
    {
        m_MapInfo.SetMissionName(missionName);

        m_MapCampaign.ResetDrawIconState();

        foreach (HMWorldMapCampaign.CampaignType campaignType in campaignTypes)
        {
            m_MapCampaign.AddDrawIcon(campaignType);
        }
        m_MapCampaign.SetNextIcon();

        // Stored so that OnShow and OnHide animate the campaign parts only when at least one
        // campaign type was given.
        m_existCampaign = campaignTypes.Count > 0;

        ResetScale();

        SetPosition(localPosition);

        Vector2 infoOffset = m_InfoOffset;
        float width = m_MapInfo.InfoWidth;
        // The panel is kept between x -280 and 280 by shifting the offset. At x -250 with width
        // 100 the left edge is -300, so the offset moves right by 20. The check uses the entry's
        // position, not the serialized offset.
        float left = localPosition.x - width * 0.5f;
        float right = localPosition.x + width * 0.5f;
        if (left < LABEL_LEFT_LIMIT)
        {
            infoOffset.x += LABEL_LEFT_LIMIT - left;
        }
        if (right > LABEL_RIGHT_LIMIT)
        {
            infoOffset.x -= right - LABEL_RIGHT_LIMIT;
        }
        
        //パネル、ラベルの初期位置セット
        m_MapInfo.Initialize(infoOffset, anchor);

        m_MapIcon.Initialize();

        // dungeonTypeIndex selects one of the four icon colours, so it must be 0 to 3.
        m_MapIcon.SetColor(m_MapIconColor[GlobalObject.instance.dungeonTypeIndex]);

        m_MapCampaign.Initialize(Vector2.zero, anchor);
    }

    /// <summary>
    /// この要素が表示されたときに呼ばれる。
    /// </summary>
    public void OnShow()
    {
        m_MapIcon.OnShow();

        if (m_existCampaign)
        {
            m_MapCampaign.OnShow();

            m_MapCampaignLine.OnShow();
        }
    }

    public void SelectTween()
    {
    }

    public void UnSelectTween()
    {
    }

    public void OnHide()
    {
        // Hiding runs in the reverse order of showing; the icon's hide, whose completion removes
        // this entry through OnHideEvent, starts last.
        if (m_existCampaign)
        {
            m_MapCampaignLine.OnHide();
            m_MapCampaign.OnHide();
        }
        m_MapIcon.OnHide();

        if (m_MapLimitedIcon.IsActive())
        {
            m_MapLimitedIcon.OnHide();
        }
    }

    public string GetMissionName()
    {
        return m_MapInfo.GetMissionName();
    }

    public void ResetScale()
    {
        this.transform.localScale = Vector3.one;
    }

    public void SetPosition(Vector3 localPosition)
    {
        this.transform.localPosition = localPosition;
    }

    public Vector2 InfoOffset
    {
        get { return m_InfoOffset; }
    }

    public int OpenDate
    {
        get { return m_OpenDate; }
        set { m_OpenDate = value; }
    }

    public int CloseDate
    {
        get { return m_CloseDate; }
        set { m_CloseDate = value; }
    }

    public int[] StageIds
    {
        get { return m_StageIds; }
        set { m_StageIds = value; }
    }

    public int Number
    {
        get { return m_Number; }
        set { m_Number = value; }
    }

    public DungeonIcon IconType
    {
        get { return m_IconType; }
        set { m_IconType = value; }
    }

    public void SetNumber(int index)
    {
        m_MapIcon.SetNumber(index);
    }

    public void SetIconType(DungeonIcon iconType)
    {
        m_MapIcon.SetIconType(iconType);
    }

    public void SetNew(bool enable)
    {
        m_MapIcon.SetNew(enable);
    }

    public void SetLimited(bool enable)
    {
        if (enable)
            m_MapLimitedIcon.OnShow();
        else
            m_MapLimitedIcon.ActiveOff();
    }

    public void MovePosition(Vector2 localPosition)
    {
        // The line sprite is refreshed after the badge moves, so it follows the badge's new
        // position.
        m_MapCampaign.MovePosition(localPosition);

        m_MapCampaignLine.UpdateLineSprite();
    }

    public Vector3 CampaignCenter
    {
        get
        {
            // The badge position is local to this entry, so adding the entry's own local position
            // places it in the parent's space; the sum ignores scale, which ResetScale keeps at
            // one.
            return m_MapCampaign.CampaignCenter + this.transform.localPosition;
        }
    }

    public float CampaignWidth
    {
        get
        {
            return m_MapCampaign.CampaignWidth;
        }
    }

    public float CampaignHeight
    {
        get
        {
            return m_MapCampaign.CampaignHeight;
        }
    }

    public Vector3 IconCenter
    {
        get
        {
            return m_MapIcon.IconCenter + this.transform.localPosition;
        }
    }

    public float IconWidth
    {
        get
        {
            return m_MapIcon.IconWidth;
        }
    }

    public float IconHeight
    {
        get
        {
            return m_MapIcon.IconHeight;
        }
    }

    public Transform IconTransform
    {
        get { return m_MapIcon.transform; }
    }
}
