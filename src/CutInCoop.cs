/*
 * Animates a two-layer character cut-in: the character texture, plus an optional black copy offset
 * by shadowSlide as its shadow. SetCharaTexture assigns the texture and sets which layers are
 * visible. Update then poses both layers each frame from the frame counter inherited from
 * ClipEventBase. From frame 0 through InFrame (45) both layers are fully shown. After that, alpha
 * comes from ClampLerp over up to OutFrame (6) frames. Once frame falls outside 0..TotalFrame, the
 * counter is parked at -1 and the UIPanel is disabled.
 */
using UnityEngine;

public class CutInCoop : ClipEventBase {
    public UITexture shadowTexture;
    public UITexture charaTexture;
    public bool isShadowEnable;
    public Vector2 shadowSlide;
    UIPanel _panel;
    /// <summary>
    /// Looks up the UIPanel on first use and caches it for later calls.
    /// </summary>
    UIPanel panel { get {
        if(_panel == null) {
            _panel = GetComponent<UIPanel>();
        }
        return _panel;
    }}
    
    public void SetCharaTexture(Texture2D texture) {
        charaTexture.mainTexture = texture;
        charaTexture.enabled = (texture != null);
        if (isShadowEnable) {
            shadowTexture.mainTexture = texture;
            shadowTexture.enabled = (texture != null);
        } else {
            // With the shadow turned off, the shadow layer stays hidden even when a texture is
            // set.
            shadowTexture.enabled = false;
        }
    }


    public override int InFrame { get { return 45; } }
    public override int OutFrame { get{return 6; } }

	// Use this for initialization
	void Start () {
	}
	
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }
	// Update is called once per frame
	void Update () {

        // A negative frame means idle: no layer is posed, but the activity check below still runs.
        if (frame < 0) {
        } else if (frame >= 0 && frame <= InFrame) {
            // The layers are sized to the texture's pixel size divided by cardImageScale, and to
            // zero when no texture is set.
            Vector2 targetScale = charaTexture.mainTexture ? (new Vector2(charaTexture.mainTexture.width, charaTexture.mainTexture.height)
                / ImageScale.cardImageScale) : Vector2.zero;
            Vector2 offset = new Vector2(320, -320);
            charaTexture.transform.localPosition = new Vector3(
                offset.x,
                offset.y,
                charaTexture.transform.localPosition.z
            );
            charaTexture.transform.localScale = new Vector3(
                targetScale.x,
                targetScale.y,
                1
            );
            charaTexture.color = new Color(1, 1, 1);
            
            // The shadow sits at the character's fixed position plus shadowSlide.
            offset += shadowSlide;
            shadowTexture.transform.localPosition = new Vector3(
                offset.x,
                offset.y,
                shadowTexture.transform.localPosition.z
            );
            shadowTexture.transform.localScale = new Vector3(
                targetScale.x,
                targetScale.y,
                1
            );
            shadowTexture.color = new Color(0, 0, 0, 0.5f);
        } else {
            Vector2 targetScale = charaTexture.mainTexture ? (new Vector2(charaTexture.mainTexture.width, charaTexture.mainTexture.height)
                / ImageScale.cardImageScale) : Vector2.zero;
            
            
            // Counts frames since InFrame, capped at OutFrame: frame 48 gives 3, and frame 60
            // gives 6.
            int outFrame = Mathf.Min(frame - InFrame, OutFrame);
            Vector2 offset = new Vector2(320, -320);
            float scalex = 1f;
            float alpha = ClipEventBase.ClampLerp(0, 1, 6, 0f, outFrame);
            charaTexture.transform.localPosition = new Vector3(
                offset.x,
                offset.y,
                charaTexture.transform.localPosition.z
            );
            charaTexture.transform.localScale = new Vector3(
                targetScale.x * scalex,
                targetScale.y,
                1
            );
            charaTexture.color = new Color(1, 1, 1,alpha);

            offset += shadowSlide;
            shadowTexture.transform.localPosition = new Vector3(
                offset.x,
                offset.y,
                shadowTexture.transform.localPosition.z
            );
            shadowTexture.transform.localScale = new Vector3(
                targetScale.x * scalex,
                targetScale.y,
                1
            );
            // The shadow keeps half of the character's alpha, so both fade together.
            shadowTexture.color = new Color(0, 0, 0, 0.5f * alpha);
        }
        bool isActive = IsActive;
		if (!isActive) {
			// Parking the counter at -1 sends later Updates into the idle branch.
			frame = -1;
		}
        panel.enabled = isActive;
	}

    bool IsActive{get{
        return frame >= 0 && frame < TotalFrame;
    }}
}
