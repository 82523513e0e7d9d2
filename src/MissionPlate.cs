/*
 * Displays a unit card image inside a clipped panel for a mission entry. LoadUnit creates the
 * material and loading controller once, stores the dungeon data, and positions the card from it.
 * Unloading goes through the loading controller and clears the stored data. OnDisable triggers the
 * unload, so a hidden plate releases its card.
 */
using UnityEngine;

public class MissionPlate : MonoBehaviour
{
    [SerializeField]
    private UITexture   m_UnitTexture;  // ユニットテクスチャ
    [SerializeField]
    private UISprite    m_LoadingSprite;
    [SerializeField]
    private UIPanel     m_UIPanel;
    [SerializeField]
    private GameObject  m_RootSRT;
    private LoadingCardController   m_LoadingCardCtrl;
    private DungeonData m_DungeonData;

    private static readonly Vector2 SIZE_CARD = new Vector2(371f, 525f);
    private bool IsInit { get; set; }

    void OnDisable()
    {
        UnloadUnit();
    }

    void CreateMaterial()
    {
        m_UnitTexture.material = new Material(Shader.Find("UnlitPMA/Transparent Colored"));
    }

    void CreateLoadingComponent()
    {
        m_LoadingCardCtrl = LoadingController.Create<LoadingCardController>(this.gameObject, m_LoadingSprite, m_UnitTexture);
        m_LoadingCardCtrl.AlphaRate = 0.15f;
    }

    public void Init()
    {
        // IsInit keeps the material and loading controller from being created again on repeated
        // loads.
        if (IsInit) return;
        IsInit = true;

        CreateMaterial();
        CreateLoadingComponent();
    }

    public void LoadUnit(DungeonData dungeonData)
    {
        if (!CheckUpdata(dungeonData)) return;
        m_DungeonData = dungeonData;

        OnUpdate();
    }

    public void UnloadUnit()
    {
        if (m_DungeonData == null) return;
        UnloadUnit(m_DungeonData.unitData.cardId);
    }

    private void UnloadUnit(int cardId)
    {
        m_LoadingCardCtrl.Unload(cardId);
        m_DungeonData = null;
    }

    public bool IsLoadingImage()
    {
        return m_LoadingCardCtrl.IsLoading() || m_LoadingCardCtrl.CheckColorTask();
    }

    public void SetUse(bool isUse)
    {
        gameObject.SetActive(isUse);
    }

    public bool IsUse()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Returns true in both branches; only the first load, or a load after an unload, reaches Init.
    /// </summary>
    private bool CheckUpdata(DungeonData dungeonData)
    {
        if (m_DungeonData == null)
        {
            Init();
            return true;
        }
        return true;
    }

    private void OnUpdate()
    {
        var d = m_DungeonData.unitData;
        // A card id of zero or less means no image, so whatever card the controller currently
        // holds is released.
        if (d.cardId <= 0)
        {
            UnloadUnit(m_LoadingCardCtrl.CurrentId);
            return;
        }
        if (d.cardId != m_LoadingCardCtrl.CurrentId)
		{
            m_LoadingCardCtrl.Load(d.cardId);
        }
        // Example: a scale of 150 gives 1.5 on every axis.
        var scale = d.scale * 0.01f; // 表示スケーリング
        m_RootSRT.transform.localScale = new Vector3(scale, scale, scale);
        // Shifts the root so the rect's centre lines up with the card's centre (185.5, 262.5),
        // mirrored on x. For example, a centre of (200, 300) gives (-14.5, 37.5).
        m_RootSRT.transform.localPosition = new Vector3(-1 * (d.rect.center.x - (SIZE_CARD.x * 0.5f)), d.rect.center.y - (SIZE_CARD.y * 0.5f));
        m_UIPanel.clipRange = new Vector4(0, 0, d.rect.width, d.rect.height);
    }
}
