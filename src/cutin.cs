/*
 * Animates a cut-in overlay from ClipEventBase's frame. With InFrame 60 and OutFrame 30, Update
 * poses the entrance for frames 0 to 60 and the exit for frames 61 to 90. Outside frames 0 to 89
 * it disables the UIPanel. FixedUpdate advances frameFrame so a pulse keeps looping while the
 * cut-in holds at InFrame. Start caches the original scales that the scale animations multiply.
 */
using UnityEngine;

/// <summary>
/// カットイン演出
/// </summary>
public class CutIn : ClipEventBase
{
    // ルート
    public Transform baseTransform;

    // パーツ
    public UISprite backSprite;
    public UISprite stripeSprite;
    public UISprite lettersSprite;
    public UISprite lettersTopSprite;
    public UISprite lettersUnderSprite;
    public UISprite frameSprite;
    public UITexture cutInTexture;
    public UISprite hightensionSprite;
    public UISprite paanSprite;
    public UISprite frame2Sprite;
    public UISprite whiteSprite;
    public UISprite fadeSprite;

    /// <summary>
    /// Counts frames from the start of the entrance and keeps counting during the hold, which
    /// drives the 18-frame pulse.
    /// </summary>
    private int frameFrame;
	private Vector3 orgCutInTextureScale;
	private Vector3 orgFrameSpriteScale;

    public override int InFrame
    {
        get { return 60; }
    }

    public override int OutFrame
    {
        get { return 30; }
    }

    void Start()
    {
        // Must be cached before Update scales these transforms, since every scaled value is
        // relative to these originals.
        orgCutInTextureScale = cutInTexture.transform.localScale;
        orgFrameSpriteScale = frameSprite.transform.localScale;
	}

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Only advances while frame holds at InFrame, which happens when isOn is true.
        if (frame == InFrame)
        {
            frameFrame++;
        }
    }

    void Update()
    {
        // 未起動中
        if (frame < 0)
        {
        }
        // 全体の設定
        else if (frame <= InFrame) // 登場
        {
            // 登場
            int f = frame;

            // 背景
            fadeSprite.color = new Color(0, 0, 0, ClampLerp(0, 0, 8, 0.85f, f));

            // ルートの設定
            baseTransform.localPosition = new Vector3(0, baseTransform.localPosition.y, baseTransform.localPosition.z);

            // スライド背景
            backSprite.transform.localPosition = new Vector3(ClampLerp(0, 640, 6, 370, f), 0, backSprite.transform.localPosition.z);
            // The back plate slides from x 640 to 370 over frames 0 to 6 and grows from 600x50 to
            // 1000x270 over frames 0 to 10.
            backSprite.transform.localScale = new Vector3(ClampLerp(0, 600, 10, 1000, f), ClampLerp(0, 50, 10, 270, f), 1);
            backSprite.color = new Color(1, 1, 1, 1);

            // 素材背景
            stripeSprite.transform.localPosition = new Vector3(ClampLerp(12, -400, 21, 1040, f), 0, stripeSprite.transform.localPosition.z);

            // 文字とフレーム
            lettersTopSprite.color = lettersSprite.color = lettersUnderSprite.color = new Color(1, 1, 1, f < 25 ? ClampLerp(12, 0, 25, 1, f) : ClampLerp(25, 1, 38, 0, f));

            // フレームとキャラ
            if (frame < InFrame)
            {
                // 登場中
                float frameScaleY = ClampLerp(17, 0.05f, 25, 1, f);
                // The frame opens from 0.2 by 0.05 to full size over frames 17 to 25. At f = 21,
                // the Y scale is 0.05 + 0.95 * 0.5 = 0.525.
                float frameScaleX = ClampLerp(17, 0.2f, 25, 1.0f, f);
                frameSprite.transform.localScale = new Vector3(orgFrameSpriteScale.x * frameScaleX, orgFrameSpriteScale.y * frameScaleY, 1);
                // Squaring eases the fade in. At f = 20, t = 3/13 ≈ 0.23, so alpha ≈ 0.053.
                frameSprite.color = new Color(1, 1, 1, Mathf.Pow(ClampLerp(17, 0, 30, 1, f), 2.0f));
                // Keeps frameFrame equal to frame so the hold pulse continues from the entrance
                // count.
                frameFrame = frame;
            }
            else
            {
                // 登場完了して出力待ち
                int f2 = frameFrame % 18;
                // Loops every 18 frames, scaling from 1 to 1.1 while fading out. For frameFrame
                // 69, f2 = 15, scale ≈ 1.083 and alpha ≈ 0.167.
                float scale = ClampLerp(0, 1, 18, 1.1f, f2);
                frameSprite.transform.localScale = new Vector3(orgFrameSpriteScale.x * scale, orgFrameSpriteScale.y * scale, 1);
                frameSprite.color = new Color(1, 1, 1, ClampLerp(0, 1, 18, 0, f2));
            }

            cutInTexture.transform.localPosition = new Vector3(320, 0, cutInTexture.transform.localPosition.z);
            cutInTexture.color = new Color(1, 1, 1, ClampLerp(25, 0, 30, 1, f));
			// The portrait opens vertically from 1% to full height over frames 25 to 30, fading in
			// at the same time.
			cutInTexture.transform.localScale = new Vector3(orgCutInTextureScale.x, orgCutInTextureScale.y * ClampLerp(25, 0.01f, 30, 1, f), 1);

            hightensionSprite.transform.localPosition = new Vector3(320, 0, hightensionSprite.transform.localPosition.z);
            // The glow fades in to 0.8 over frames 33 to 40 and is kept there for the rest of the
            // entrance.
            hightensionSprite.color = new Color(1, 1, 1, ClampLerp(33, 0, 40, 0.8f, f));

            // 二枚目
            paanSprite.color = new Color(1, 1, 1, f != InFrame ? ClampLerp(28, 0, 29, 1, f) : 0);
            // Steps one image every 4 frames from f = 29. For example, f = 41 gives index 3.
            // Before frame 29 the index clamps to 0, and from frame 57 it stays at 7. At InFrame
            // the alpha is 0.
            int index = Mathf.Clamp((f - 29) / 4, 0, 7);
            paanSprite.spriteName = string.Format("base_c_{0:D3}", index);

            // シート
            frame2Sprite.color = new Color(1, 1, 1, 0);

            // 白フラッシュ
            whiteSprite.color = new Color(1, 1, 1, 0);
        }
        else // 終了
        {
            // 退場
            int f = Mathf.Min(frame - InFrame, OutFrame);

            // 背景
            fadeSprite.color = new Color(0, 0, 0, ClampLerp(OutFrame - 6, 0.85f, OutFrame, 0, f));

            // ルートの設定
            baseTransform.localPosition = new Vector3(0, baseTransform.localPosition.y, baseTransform.localPosition.z);

            // スライド背景
            backSprite.transform.localPosition = new Vector3(370, 0, backSprite.transform.localPosition.z);
            // The exit starts from the final entrance pose of the back plate and fades it out over
            // exit frames 16 to 20.
            backSprite.transform.localScale = new Vector3(1000, 270, 1);
            backSprite.color = new Color(1, 1, 1, ClampLerp(16, 1, 20, 0, f));

            // 素材背景
            stripeSprite.color = new Color(1, 1, 1, 0);

            // 文字とフレーム
            lettersTopSprite.color = lettersSprite.color = lettersUnderSprite.color = new Color(1, 1, 1, 0);

            // フレームとキャラ
            frameSprite.color = new Color(1, 1, 1, ClampLerp(15, 1, 20, 0, f));
            // The portrait fades over exit frames 10 to 20 and the frame sprite over frames 15 to
            // 20, so the frame outlasts the portrait.
            cutInTexture.color = new Color(1, 1, 1, ClampLerp(10, 1, 20, 0, f));

            hightensionSprite.color = new Color(1, 1, 1, ClampLerp(0, 0.8f, 20, 0, f));

            // 二枚目
            paanSprite.color = new Color(1, 1, 1, 0);

            // シート
            frame2Sprite.color = new Color(1, 1, 1, ClampLerp(20, 0.75f, OutFrame, 0, f));
            // The sheet grows from 1.5 to 3.5 times its 255x384 base over exit frames 10 to 30,
            // fading from 0.75 to 0 over frames 20 to 30.
            float scale = ClampLerp(10, 1.5f, OutFrame, 3.5f, f);
            frame2Sprite.transform.localScale = new Vector3(255 * scale, 384 * scale, 1);

            // 白フラッシュ
            float alpha = ClampLerp(20, 1, 21, 0, f);
            // The white layer is fully opaque up to exit frame 20 and hidden from frame 21 on.
            whiteSprite.color = new Color(1, 1, 1, alpha);

            // Advances one image every 3 exit frames. For example, f = 10 gives "c035_0004", and
            // the index stops at 8 from f = 21.
            int index = 1 + Mathf.Clamp(f / 3, 0, 7);
            whiteSprite.spriteName = string.Format("c035_{0:D4}", index);
        }

        // 素材画像のアニメーション
        if (frame >= 0)
        {
            // Cycles images 1 to 8, one every 4 fixed frames. For example, animFrame 37 gives 9 &
            // 7 = 1, so image 2.
            int animIndex = 1 + ((animFrame / 4) & 7);
            hightensionSprite.spriteName = string.Format("hightension_{0:D3}", animIndex);
        }

        // このウィンドウ自体の表示状態
        var panel = GetComponent<UIPanel>();
        // The panel shows only while frame is between 0 and TotalFrame - 1, so it hides both when
        // idle and once the exit reaches frame 90.
        panel.enabled = frame >= 0 && frame < TotalFrame;
    }
}
