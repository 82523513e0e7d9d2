/*
 * Shows a card preview at a given position. OnLoad asks a lazily created loading controller to
 * load the card and moves the card root to the position, keeping its z. OnUnLoad and OnDisable
 * unload whatever card is current. ExecuteInEditMode makes these callbacks also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TreasureHunterNavigator : MonoBehaviour
{
    private LoadingController m_LoadCardController;
    [SerializeField] private Transform m_NaviCardRoot;
    [SerializeField] private UITexture m_CardTexture;
    [SerializeField] private UISprite m_LoadingSprite;
    private bool isShow = false;
    public Tween tween;

    void Awake()
    {
    }

    void Start()
    {
        tween = GetComponent<Tween>();
        if (tween != null) tween.isOn = isShow;
    }

    public bool CheckLoadCard(int cardId)
    {
        return Loader.CurrentId == cardId;
    }

    public void OnLoad(int cardId, Vector2 pos)
    {
        Loader.Load(cardId);
        m_NaviCardRoot.transform.localPosition = new Vector3(pos.x, pos.y, m_NaviCardRoot.transform.localPosition.z);
    }

    public void OnUnLoad()
    {
        Loader.Unload(Loader.CurrentId);
    }

    void OnDisable()
    {
        Loader.Unload(Loader.CurrentId);
    }

    private LoadingController Loader
    {
        get
        {
            if (m_LoadCardController == null)
            {
                // Created on first use with the loading sprite and card texture, then its alpha
                // rate is set to 0.25.
                m_LoadCardController = LoadingController.Create<LoadingCardController>(this.gameObject, m_LoadingSprite, m_CardTexture);
                m_LoadCardController.AlphaRate = 0.25f;
            }
            return m_LoadCardController;
        }
    }
}
