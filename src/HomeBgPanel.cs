/*
 * Switches the home background between a default and an arena texture based on the screen being
 * entered. ChangeBgPanel picks a panel type from the TransitMode and maps it through textureIds to
 * a texture id. It swaps texture.mainTexture only when that id differs from the one last applied.
 */
using UnityEngine;

public class HomeBgPanel : MonoBehaviour {
    private enum BgPanelType {
        Default = 0,
        Arena,
    }

    private enum TextureId {
        Default = 0,
        Arena,
    }

    public UITexture texture;
    public Texture[] textures;

    private BgPanelType bgPanelType;
    private TextureId textureId;
    private TextureId[] textureIds = new TextureId[] {
        TextureId.Default,
        TextureId.Arena,
    };

    void Start()
    {
    }

    void Update()
    {
    }

    public void ChangeBgPanel(TransitMode transitMode) {
        BgPanelType type;

        switch (transitMode) {
        case TransitMode.ArenaTop:
        case TransitMode.ArenaReward:
        case TransitMode.ArenaRanking:
        case TransitMode.ArenaConfirm:
        case TransitMode.ArenaResult:
        case TransitMode.ArenaExhibition:
            type = BgPanelType.Arena;
            break;
        case TransitMode.ToGame:
           // Entering the game counts as arena only when the player info marks the battle as an
           // arena battle.
           if (GlobalObject.instance.playerInfo.isArenaBattle) {
               type = BgPanelType.Arena;
           } else {
               type = BgPanelType.Default;
           }
           break;
        default:
           type = BgPanelType.Default;
           break;
        }

        TextureId newTextureId = textureIds[(int)type];
        // textureId starts as Default, so a first call that resolves to Default keeps whatever
        // texture the UITexture already shows. textures must hold at least two entries, indexed by
        // TextureId.
        if (textureId != newTextureId) {
            textureId = newTextureId;
            texture.mainTexture = textures[(int)textureId];
        }
    }
}
