/*
 * Sets the world map backdrop's look for the current dungeon type and exposes its size and its
 * rectangle on screen. Awake caches the VirtualResolution and GlobalObject instances the other
 * members use, and with ExecuteInEditMode this also runs in the editor. The colour and gradation
 * tables are indexed by GlobalObject.dungeonTypeIndex, so each needs an entry for every index in
 * use, four as shown. SetGradation also applies the tween colours, so one call updates both.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HMWorldMapUIManager : MonoBehaviour
{
    [SerializeField]
    private UITexture m_WorldMapTexture;
    [SerializeField]
    private GameObject m_Gradation;
    [SerializeField]
    private UISprite m_GradationSprite;
    [SerializeField]
    private GameObject m_SelectCursor;

    GameObject m_Parent;

    VirtualResolution m_VirtualResolution;

    GlobalObject go;

    Color[] m_TweenColorFromList = {
        Color.white,
        Color.white,
        Color.white,
        new Color(150.0f/255.0f, 116.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f),
    };

    static readonly Color DEFAULT_TCTO_COLOR = new Color(0, 171.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f);
    Color[] m_TweenColorToList = {
        DEFAULT_TCTO_COLOR,
        DEFAULT_TCTO_COLOR,
        DEFAULT_TCTO_COLOR,
        new Color(26.0f/255.0f, 66.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f),
    };

    string[] m_GradationSpriteNames = {
        string.Empty,
        string.Empty,
        "Mission_redgrad",
        "Mission_Purplegrad",
    };

    void Awake()
    {
        // A VirtualResolution that is already assigned is kept; only a null field triggers the
        // scene search.
        m_VirtualResolution = m_VirtualResolution ?? FindObjectOfType(typeof(VirtualResolution)) as VirtualResolution;

        go = GlobalObject.instance;
    }

    /// <summary>
    /// ワールド空間の仮想スクリーンサイズ
    /// </summary>
    public Vector2 GetVirtualScreenSize()
    {
        return new Vector2(m_VirtualResolution.virtualWidth, m_VirtualResolution.virtualHeight);
    }

    public Vector3 WorldMapSize
    {
        get
        {
            return m_WorldMapTexture.transform.localScale;
        }
    }

    public Rect WorldMapRect
    {
        get
        {
            Vector3 pos = m_VirtualResolution.TransformToVirtual(m_WorldMapTexture.transform.position).FlipY();
            // The rectangle is centred on the texture's virtual-space position; at (0,0) with a
            // 640 by 480 scale it spans x -320 to 320 and y -240 to 240.
            return new Rect(pos.x - WorldMapSize.x * 0.5f, pos.y - WorldMapSize.y * 0.5f, WorldMapSize.x, WorldMapSize.y);
        }
    }

    public void ShowGradation()
    {
        m_Gradation.SetActive(true);
    }

    public void HideGradation()
    {
        m_Gradation.SetActive(false);
    }

    public void SetGradation()
    {
        switch ((HomeManager.DungeonType)go.dungeonTypeIndex)
        {
        case HomeManager.DungeonType.Event:
        case HomeManager.DungeonType.HardQuest:
            if (m_GradationSprite)
            {
                m_GradationSprite.spriteName = m_GradationSpriteNames[go.dungeonTypeIndex];
            }
            ShowGradation();
            break;
        default:
            HideGradation();
            break;
        }
        SetWorldMapAnimationColor();
    }

    public void ShowSelectCursor(Transform parent)
    {
        // The cursor becomes a child of the given transform and is placed 4 units above its origin
        // at unit scale, so it follows whichever object it was attached to.
        m_SelectCursor.transform.parent = parent;
        m_SelectCursor.transform.localPosition = new Vector3(0, 4.0f, 0);
        m_SelectCursor.transform.localScale = Vector3.one;

        m_SelectCursor.SetActive(true);
    }

    public void HideSelectCursor()
    {
        m_SelectCursor.SetActive(false);
    }

    public void SetWorldMapAnimationColor()
    {
        TweenColor tweenColor = m_WorldMapTexture.GetComponent<TweenColor>() as TweenColor;
        tweenColor.from = m_TweenColorFromList[go.dungeonTypeIndex];
        tweenColor.to = m_TweenColorToList[go.dungeonTypeIndex];
        // This replaces any earlier onFinished handler with one that does nothing.
        tweenColor.onFinished = (tweener) => { return; };
    }
}
