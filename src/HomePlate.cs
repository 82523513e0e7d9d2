/*
 * Drives one team-member plate on the home screen. Init must run once before anything else,
 * because it wires the button target, seeds the swing animation and creates the material and the
 * loading controller that later steps use. Assigning memberInfo runs OnUpdate, which resolves the
 * unit and decides whether this is a double-character plate. It then reshapes the layout when that
 * flag flips, recolors the frame and background, and updates the header and attribute sprites. It
 * also flags a pending image load, which LoadImage later performs. The change guards compare
 * against _wasDoubleCharacter, which OnUpdate sets only at its end, so every guard sees a flip.
 */
using UnityEngine;

public class HomePlate : MonoBehaviour
{
    public UISprite bgSprite;
    public UITexture charaTexture;
    public UISprite frameSprite;
    public UISprite headerSprite;
    public UISprite attrLSprite;
    public UISprite attrRSprite;
    public UISprite subAttrRSprite; // 右サブ属性
    public UISprite loadingSprite;
    public UIButtonMessage buttonMessage;
    private bool isPlateForDoubleCharacter = false;
    private LoadingPlateController loadingPlateCtrl;

    public bool IsDoubleCharacterMain { get; set; }
    public bool IsDoubleCharacterSub  { get; set; }
    /// <summary>
    /// Background tint per unit type, read through bgIndex with the index clamped to 0..8.
    /// </summary>
    private static Color[] bgSpriteColors = new Color[]
    {
        Color.white,
        new Color(255f/255f,0f/255f,37F/255f),
        new Color(28f/255f,155f/255f,255f/255f),
        new Color(255f/255f,255f/255f,0f/255f),
        new Color(255f/255f,28f/255f,139f/255f),
        new Color(120f/255f,66f/255f,255f/255f),

        Color.white,
        new Color(153f/255f,255f/255f,96f/255f),
        new Color(153f/255f,255f/255f,96f/255f),
    };

    private static Color[] frameSpriteColors = new Color[]
    {
        Color.white,
        new Color(246f/255f,108f/255f,111f/255f),
        new Color(137f/255f,235f/255f,255f/255f),
        new Color(255f/255f,227f/255f,106f/255f),
        new Color(255f/255f,137f/255f,237f/255f),
        new Color(175f/255f,119f/255f,255f/255f),

        Color.white,
        new Color(51f/255f,255f/255f,52f/255f),
        new Color(51f/255f,255f/255f,52f/255f),
    };

    /// <summary>
    /// Clamps out-of-range types to the ends of the table, so -1 gives entry 0 and 12 gives entry
    /// 8.
    /// </summary>
    public static Color GetFrameSpriteColor(int type)
    {
        type = Mathf.Clamp(type, 0, frameSpriteColors.Length - 1);
        return frameSpriteColors[type];
    }

    /// <summary>
    /// Header sprite per slot in the single-character layout; slots 2 to 5 share one name.
    /// </summary>
    private static string[] headerSpriteNames = new string[]
    {
        "TeamLeader",
        "TeamMember",
        "TeamRelief",
        "TeamRelief",
        "TeamRelief",
        "TeamRelief",
    };

    // ダブルキャラ対応を追加
    private static string[] doubleCharacterHeaderSpriteNames = new string[]
    {
        "TeamLeader_Supporter",
        "TeamAttacker_Supporter",
    };

    /// <summary>
    /// Frame widths for the two layouts; GetPosX shifts double plates by half their difference.
    /// </summary>
    private static readonly float DOUBLE_FRAME_WIDTH = 262f;
    private static readonly float SINGLE_FRAME_WIDTH = 128f;
   
    private MemberInfo _memberInfo = null;
    public MemberInfo memberInfo
    {
        set
        {
            // A null value is stored but triggers no refresh, so the plate keeps what it last
            // drew.
            _memberInfo = value;
            if (_memberInfo != null)
            {
                OnUpdate();
            }
        }
        get
        {
            return _memberInfo;
        }
    }

    protected GlobalObject _go = null;
    protected GlobalObject go
    {
        get
        {
            if (_go == null)
            {
                _go = GlobalObject.instance;
            }
            return _go;
        }
    }

    private void CreateMaterial()
    {
        charaTexture.material = new Material(Shader.Find("UnlitPMA/Transparent Colored"));
    }

    private void CreateLoadingComponent()
    {
        loadingPlateCtrl = LoadingController.Create<LoadingPlateController>(this.gameObject, loadingSprite, this.charaTexture);
        loadingPlateCtrl.AlphaRate = 0.15f;
    }

    private int _bgIndex;    
    public int bgIndex
    {
        set
        {
            // The check compares the unclamped value with the stored clamped one, and the field
            // starts at 0, so assigning 0 to a fresh plate leaves the sprite's authored color in
            // place.
            if (_bgIndex != value)
            {
                _bgIndex = Mathf.Clamp(value, 0, bgSpriteColors.Length - 1);
                bgSprite.color = bgSpriteColors[_bgIndex];
            }
        }
        get
        {
            return _bgIndex;
        }
    }

    private int _frameIndex;
    public int frameIndex
    {
        set
        {
            if (_frameIndex != value)
            {
                _frameIndex = Mathf.Clamp(value, 0, frameSpriteColors.Length - 1);
                frameSprite.color = frameSpriteColors[_frameIndex];
            }
        }
        get
        {
            return _frameIndex;
        }
    }

    private int _slotIndex;
    private bool _wasDoubleCharacter = false;

    private void PlateHeaderUpdate(int index, bool isDoubleCharacter)
    {
        // Skips the work unless the slot or the layout changed; _wasDoubleCharacter holds the
        // layout from the last OnUpdate, so a layout flip always gets through.
        if (_slotIndex == index && _wasDoubleCharacter == isDoubleCharacter)
        {
            return;
        }
        Vector3 lScale = headerSprite.transform.localScale;

        if (isDoubleCharacter)
        {
            // The clamped index is what gets stored, so a plate at slot 3 that becomes double
            // reads back 1 from slotIndex afterwards.
            _slotIndex = Mathf.Clamp(index, 0, 1);
            headerSprite.spriteName = doubleCharacterHeaderSpriteNames[_slotIndex];
            lScale.x = 259f;
        }
        else
        {
            _slotIndex = Mathf.Clamp(index, 0, 5);
            headerSprite.spriteName = headerSpriteNames[_slotIndex];
            lScale.x = 128f;
        }

        headerSprite.transform.localScale = lScale;
        // UISpriteのShaderを更新するため
        // 読み込みのタイミングで更新されていないためUISprite.UpdateTextureで例外が出る現象を防止
        headerSprite.enabled = false;
        headerSprite.enabled = true;
    }

    public int slotIndex
    {
        set
        {
            // Uses the layout flag as it is right now, so an assignment made before OnUpdate has
            // set IsDoubleCharacterMain picks the single-character header list.
            PlateHeaderUpdate(value, IsDoubleCharacterMain);
        }
        get
        {
            return _slotIndex;
        }
    }
        
    private int _attrL;
    public int attrL
    {
        set
        {
            // Plate上でダブルキャラフラグが変化した場合の処理追加
            if (_attrL == value && _wasDoubleCharacter == IsDoubleCharacterMain)
            {
                return;
            }
            // This point is also reached when only the layout flipped since the last OnUpdate,
            // because both the sprite and its x position depend on the layout.
            _attrL = value;

            Vector3 lPos = attrLSprite.transform.localPosition;
            float x;
            if (IsDoubleCharacterMain)
            {
                attrLSprite.spriteName = HomeCRL.GetDoubleCharacterSpriteName();
                x = 112f;
            }
            else
            {
                attrLSprite.spriteName = HomeCRL.GetNenSpriteName(_attrL);
                x = 46f;
            }
            // Only x moves; y and z keep the sprite's current position.
            attrLSprite.transform.localPosition = new Vector3(x, lPos.y, lPos.z);
        }
        get
        {
            return _attrL;
        }
    }

    /// <summary>
    /// Takes the whole unit because the double layout also looks up the pair unit through
    /// pairUnitId and shows its type on the sub sprite, which is hidden in the single layout.
    /// </summary>
    public void attrR(Unit unit)
    {
        int sAttrR = unit.type;
        if (_attrR == sAttrR && _wasDoubleCharacter == IsDoubleCharacterMain)
        {
            return;
        }
        this._attrR = sAttrR;
        var lPos = attrRSprite.transform.localPosition;
        float x, y;

        if (IsDoubleCharacterMain)
        {
            x = -108f;
            y = -143f;
            var pairUnit = go.GetPairUnit(unit.pairUnitId);
            subAttrRSprite.spriteName = HomeCRL.GetTypeSpriteName(pairUnit.type);
        }
        else
        {
            x = -44f;
            y = -143f;
        }
        attrRSprite.spriteName = HomeCRL.GetTypeSpriteName(this._attrR);
        this.attrRSprite.transform.localPosition = new Vector3(x, y, lPos.z);
        subAttrRSprite.enabled = IsDoubleCharacterMain;
    }

    private int _attrR;

    public int swingPhase;
    public int swingSpeed;
    public float swingY;
    public float swingTargetY;

    /// <summary>
    /// Advances a 16-bit phase by swingSpeed on each call, maps it to one sine period, and eases
    /// swingY 10% of the way toward that target. For example, phase 16384 gives an angle of π/2 and
    /// a target of 1; at speed 256 one period takes 256 calls.
    /// </summary>
    public void UpdateSwing()
    {
        swingPhase += swingSpeed;
        // The mask keeps the phase within 0..65535 even after the int wraps negative, so the angle
        // stays inside one period.
        float level = Mathf.PI * 2.0f * (swingPhase & 65535) / 65536f;
        swingTargetY = Mathf.Sin(level);
        swingY = Mathf.Lerp(swingY, swingTargetY, 0.1f);
    }

    bool isInit = false;

    public void Init(GameObject eventTarget, int plateIndex)
    {
        // Runs once per plate; later calls return without changing anything.
        if (isInit)
        {
            return;
        }
        isInit = true;
        buttonMessage.target = eventTarget;
        this.slotIndex = plateIndex;
        // Gives each plate its own speed and starting point in the swing.
        swingSpeed = Rnd.Range(192, 320);
        swingPhase = Rnd.Range(0, 65536);
        swingY = swingTargetY = 0;

        IsDoubleCharacterMain = false;

        // Both must exist before memberInfo is first assigned, since OnUpdate reads
        // loadingPlateCtrl.
        CreateMaterial();
        CreateLoadingComponent();
    }

    void OnUpdate()
    {
        var unit = go.GetDoubleCharacterUnit(memberInfo);

        // Both flags are set first because AdjustPlate, the header and the attribute setters all
        // read IsDoubleCharacterMain.
        IsDoubleCharacterMain = unit.pairUnitId > 0;
        IsDoubleCharacterSub = memberInfo.selfPairId > 0;

        AdjustPlate(unit);

        int iType = unit.type;
        int issType = 0;
        // A single plate keeps issType at 0, which SetColorfulFramePlate treats as out of range,
        // so it hides the two-color mesh; only double plates with both types in 1..8 get that
        // mesh.
        if (IsDoubleCharacterMain)
        {
            Unit unit2 = go.GetPairUnit(unit.pairUnitId);
            issType = unit2.type;
        }

        this.frameIndex = iType;
        SetColorfulFramePlate(iType, issType);
        PlateHeaderUpdate(this.slotIndex, IsDoubleCharacterMain);

        // Only flags a pending load when the image id differs; the load itself starts in
        // LoadImage.
        if (unit.cardImageId != loadingPlateCtrl.CurrentId)
        {
            loadingPlateCtrl.WaitLoad();
        }

        this.bgIndex = unit.type;

        this.attrL = unit.attr;
        attrR(unit);

        // Recorded last so that every guard above compared against the previous layout.
        _wasDoubleCharacter = IsDoubleCharacterMain;
    }

    public bool IsLoadingImage()
    {
        // True while the image is loading or while the controller's color task still reports work.
        return loadingPlateCtrl.IsLoading() || loadingPlateCtrl.CheckColorTask();
    }

    public void LoadImage()
    {
        if (memberInfo == null) return;

        Unit unit;
        
        // Sub members resolve their unit by pair id and others by unit id, whereas OnUpdate
        // resolves through GetDoubleCharacterUnit.
        if (memberInfo.IsDoubleCharacterSub())
        {
            unit = go.GetUnitFromPairId(memberInfo.unitId);
        }
        else
        {
            unit = go.GetUnit(memberInfo.unitId);
        }

        loadingPlateCtrl.Load(unit.cardImageId);
    }

    public void SetUse(bool isUse)
    {
        this.gameObject.SetActive(isUse);
    }

    public bool IsUse()
    {
        // activeSelf reflects this object's own flag, not whether its parents are active.
        return this.gameObject.activeSelf;
    }

    public void SetEnebled(bool enabled)
    {
        this.buttonMessage.enabled = enabled;
    }

    public float GetPosX(int deckIndex)
    {
        // Maps deck order to screen columns 2, 1, 3, 0, 4, so deck 0 lands in the centre at 64 +
        // 128 × 2 = 320; a deckIndex outside 0..4 throws.
        var posIndex = new int[] {2, 1, 3, 0, 4};
        float putX = 64f + 128 * posIndex[deckIndex];

        if (IsDoubleCharacterMain)
        {
            const float DEFAULT_POS_X_OFFSET = -5f;
            // The shift is (262 − 128) / 2 − 5 = 62. Deck 0 moves right to 382 and every other
            // deck moves left, so deck 1 goes from 192 to 130.
            float addItem = ((DOUBLE_FRAME_WIDTH - SINGLE_FRAME_WIDTH) / 2f) + DEFAULT_POS_X_OFFSET;
            if (deckIndex != 0)
            {
                addItem *= -1f;
            }
            putX += addItem;
        }
        return putX;
    }

    private void AdjustPlate(Unit unit)
    {

        // Runs only when the layout flips; isPlateForDoubleCharacter starts false, so the first
        // single-character update keeps the authored layout.
        if (isPlateForDoubleCharacter == IsDoubleCharacterMain)
        {
            return;
        }
        string pSpriteName = "PlateFlameMu";

        // ダブルキャラの場合はダブルキャラ用の計算にする.
        float posX = GetPosX(this.slotIndex);

        // Double plates shrink slightly overall, while the texture, background, frame and collider
        // widen to double width.
        float scaleSingleFactor = (!IsDoubleCharacterMain) ? 1f : 0.96f;
        float scaleTextureX = (!IsDoubleCharacterMain) ? 120 : 240;

        float scaleFrameSpriteX = (!IsDoubleCharacterMain) ? SINGLE_FRAME_WIDTH : DOUBLE_FRAME_WIDTH;
        float scaleBgSpriteX = (!IsDoubleCharacterMain) ? SINGLE_FRAME_WIDTH : DOUBLE_FRAME_WIDTH;

        Vector3 pPos = gameObject.transform.localPosition;
        // Position
        gameObject.transform.localPosition = new Vector3(posX, pPos.y, pPos.z);

        // Plate Scale
        Vector3 pScale = gameObject.transform.localScale;
        gameObject.transform.localScale = new Vector3(scaleSingleFactor, scaleSingleFactor, pScale.z);

        // Texture Scale
        pScale = charaTexture.gameObject.transform.localScale;
        charaTexture.gameObject.transform.localScale = new Vector3(scaleTextureX, pScale.y, pScale.z);

        // BackgroundSprite Scale
        pScale = bgSprite.gameObject.transform.localScale;
        bgSprite.gameObject.transform.localScale = new Vector3(scaleBgSpriteX, pScale.y, pScale.z);

        // FrameSprite Scale
        pScale = frameSprite.gameObject.transform.localScale;
        frameSprite.gameObject.transform.localScale = new Vector3(scaleFrameSpriteX, pScale.y, pScale.z);

        // In the double layout the sprite is hidden just below, so the two-color mesh from
        // SetColorfulFramePlate becomes the visible frame; the name set here still drives that
        // mesh's atlas lookups.
        frameSprite.spriteName = pSpriteName;

        // ダブルキャラでない場合は通常のPlateSpriteを表示.
        frameSprite.enabled = !IsDoubleCharacterMain;
        isPlateForDoubleCharacter = IsDoubleCharacterMain;

        // Expects a BoxCollider on this object; its width follows the layout, 256 or 128.
        var caaBoxCollider = GetComponent<BoxCollider>();
        var boxSize = caaBoxCollider.size;

        if (IsDoubleCharacterMain)
        {
            boxSize.x = 256;
        }
        else
        {
            boxSize.x = 128;
        }
        caaBoxCollider.size = boxSize;
    }

    public Color32 GetFrameColor(int unitType)
    {
        // Clamps the same way as GetFrameSpriteColor and converts the result to Color32 for use as
        // vertex colors.
        int pType = Mathf.Clamp(unitType, 0, frameSpriteColors.Length - 1);
        return frameSpriteColors[pType];
    }

    Mesh mesh;
    MeshFilter meshFilter;
    MeshRenderer meshRenderer;

    /// <summary>
    /// Builds a mesh that replaces the frame sprite. The frame image is cut into border and middle
    /// bands so the borders keep their pixel size while the middle stretches. The left half is
    /// tinted with unitType1's frame color and the right half with unitType2's; passing only one
    /// type colors both halves alike.
    /// </summary>
    public void SetColorfulFramePlate(int unitType1, int unitType2 = -1)
    {
        if (unitType2 == -1)
        {
            unitType2 = unitType1;
        }

        // Each type must lie in 1..8, so a type of 0 fails this check; on failure an existing mesh
        // renderer is hidden and nothing is built.
        if (unitType1 <= 0 || unitType1 >= frameSpriteColors.Length || unitType2 <= 0 || unitType2 >= frameSpriteColors.Length)
        {
            if (meshRenderer != null)
            {
                meshRenderer.enabled = false;
            }
            return;
        }
        GameObject ob = frameSprite.gameObject;

        // Without an atlas texture the mesh is not rebuilt, and a renderer that was already
        // enabled stays as it was.
        if (frameSprite.atlas.texture == null)
        {
            return;
        }

        meshFilter = ob.GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (meshFilter == null)
        {
            meshFilter = ob.AddComponent(typeof(MeshFilter)) as MeshFilter;
        }

        // outerUV spans the whole sprite in the atlas and innerUV its stretchable centre; their
        // differences give the border sizes in UV units.
        var outUV = frameSprite.outerUV;
        var inUV = frameSprite.innerUV;

        var width = frameSprite.atlas.GetSprite(frameSprite.spriteName).outer.width;
        var height = frameSprite.atlas.GetSprite(frameSprite.spriteName).outer.height;

        {
            // The scale serves as the drawn size in pixels; the vertex positions below are divided
            // by it because the transform scales them back up.
            float nWidth = frameSprite.gameObject.transform.localScale.x;
            float nHeight = frameSprite.gameObject.transform.localScale.y;

            float uvWidth = inUV.xMin - outUV.xMin;
            float uvHeight = inUV.yMin - outUV.yMin;

            // Converts the borders to pixels: uvUL is the band above the inner area, uvBL the band
            // below it, and uvVL the stretched middle. A 64-pixel-high sprite with 16-pixel bands,
            // drawn 128 high, gives 16, 16 and 96.
            float uvUL = (height) * (outUV.height - uvHeight - inUV.height) / outUV.height;
            float uvBL = (height) * (uvHeight) / outUV.height;
            float uvVL = nHeight - uvUL - uvBL;

            // The same split across the width: uvUW is the band right of the inner area, uvBW the
            // band left of it, and uvVW the middle.
            float uvUW = (width) * (outUV.width - uvWidth - inUV.width) / outUV.width;
            float uvBW = (width) * (uvWidth) / outUV.width;
            float uvVW = nWidth - uvUW - uvBW;

            float ppriceUpUV = uvUL / nHeight;
            float ppriceVaUV = uvVL / nHeight;
            float ppriceUpUVW = uvUW / nWidth;
            float ppriceVaUVW = uvVW / nWidth;

            // Positions lie in a unit square centred on the origin, -0.5..0.5 on each axis. The
            // first vertical cut sits uvUW in from the left edge, and the color split falls at the
            // centre of the stretched part.
            float normalizedTop = 0.5f;
            float normalizedUpper = normalizedTop;
            float normalizedLow = normalizedTop - ppriceUpUV;
            float normalizedBottom = normalizedTop - ppriceUpUV - ppriceVaUV;
            float normalizedLeft = -normalizedTop;
            float normalizedBalance10 = -normalizedTop + ppriceUpUVW;
            float normalizedBalance = -normalizedTop + ppriceUpUVW + ppriceVaUVW / 2;
            float normalizedRight = -normalizedTop + ppriceUpUVW + ppriceVaUVW;

            // Eight vertex columns of four rows, indexed column × 4 + row; the columns come in
            // pairs at each inner x, so each of the four vertical strips owns its own vertices,
            // colors and UVs.
            Vector3[] vertices = new Vector3[32];
            Color32[] colors = new Color32[32];

            int[] triangles = new int[72];
            Vector2[] uvs = new Vector2[32];

            // 描く順 [0,1,2,3]
            vertices[0] = new Vector3(normalizedLeft, normalizedUpper, 0);
            vertices[1] = new Vector3(normalizedLeft, normalizedLow, 0);
            vertices[2] = new Vector3(normalizedLeft, normalizedBottom, 0);
            vertices[3] = new Vector3(normalizedLeft, -normalizedTop, 0);
            // 描く順 [4,5,6,7]
            vertices[4] = new Vector3(normalizedBalance10, normalizedUpper, 0);
            vertices[5] = new Vector3(normalizedBalance10, normalizedLow, 0);
            vertices[6] = new Vector3(normalizedBalance10, normalizedBottom, 0);
            vertices[7] = new Vector3(normalizedBalance10, -normalizedTop, 0);
            // 描く順 [8,9,10,11]
            vertices[8] = new Vector3(normalizedBalance10, normalizedUpper, 0);
            vertices[9] = new Vector3(normalizedBalance10, normalizedLow, 0);
            vertices[10] = new Vector3(normalizedBalance10, normalizedBottom, 0);
            vertices[11] = new Vector3(normalizedBalance10, -normalizedTop, 0);
            // 描く順 [12,13,14,15]
            vertices[12] = new Vector3(normalizedBalance, normalizedUpper, 0);
            vertices[13] = new Vector3(normalizedBalance, normalizedLow, 0);
            vertices[14] = new Vector3(normalizedBalance, normalizedBottom, 0);
            vertices[15] = new Vector3(normalizedBalance, -normalizedTop, 0);
            // 描く順 [16,17,18,19]
            vertices[16] = new Vector3(normalizedBalance, normalizedUpper, 0);
            vertices[17] = new Vector3(normalizedBalance, normalizedLow, 0);
            vertices[18] = new Vector3(normalizedBalance, normalizedBottom, 0);
            vertices[19] = new Vector3(normalizedBalance, -normalizedTop, 0);
            // 描く順 [20,21,22,23]
            vertices[20] = new Vector3(normalizedRight, normalizedUpper, 0);
            vertices[21] = new Vector3(normalizedRight, normalizedLow, 0);
            vertices[22] = new Vector3(normalizedRight, normalizedBottom, 0);
            vertices[23] = new Vector3(normalizedRight, -normalizedTop, 0);
            // 描く順 [24,25,26,27]
            vertices[24] = new Vector3(normalizedRight, normalizedUpper, 0);
            vertices[25] = new Vector3(normalizedRight, normalizedLow, 0);
            vertices[26] = new Vector3(normalizedRight, normalizedBottom, 0);
            vertices[27] = new Vector3(normalizedRight, -normalizedTop, 0);
            // 描く順 [28,29,30,31]
            vertices[28] = new Vector3(normalizedTop, normalizedUpper, 0);
            vertices[29] = new Vector3(normalizedTop, normalizedLow, 0);
            vertices[30] = new Vector3(normalizedTop, normalizedBottom, 0);
            vertices[31] = new Vector3(normalizedTop, -normalizedTop, 0);

            // 左半分は unitType1、右半分は unitType2 の色
            for (int i = 0; i < 8; i++)
            {
                colors[i] = GetFrameColor(unitType1);
                colors[8 + i] = GetFrameColor(unitType1);
                colors[16 + i] = GetFrameColor(unitType2);
                colors[24 + i] = GetFrameColor(unitType2);
            }

            // Strip c uses vertices 8c to 8c+7, and each of its three row bands becomes two
            // triangles, giving 4 × 3 × 6 = 72 indices; for strip 0, row 0 is 0, 5, 1 and 0, 4, 5.
            for (int column = 0; column < 4; column++)
            {
                for (int row = 0; row < 3; row++)
                {
                    var triIndex = column * 18 + row * 6;
                    var vertIndex = column * 8;
                    triangles[triIndex + 0] = vertIndex + row;
                    triangles[triIndex + 1] = vertIndex + 5 + row;
                    triangles[triIndex + 2] = vertIndex + 1 + row;

                    triangles[triIndex + 3] = vertIndex + row;
                    triangles[triIndex + 4] = vertIndex + 4 + row;
                    triangles[triIndex + 5] = vertIndex + 5 + row;
                }
            }

            {
                float outerUVxMin = outUV.xMin;
                float outerUVyMin = outUV.yMin;
                float outerUVWidth = outUV.width;
                float outerUVHeight = outUV.height;

                float innerBottom = uvHeight;
                float innerTop = innerBottom + inUV.height;
                float innerLeft = uvWidth;
                float innerCenter = innerLeft + inUV.width / 2f;
                float innerRight = innerLeft + inUV.width;

                // U per vertex column; the repeated values match the paired columns, and the
                // middle splits at innerCenter to line up with the color split.
                float[] columnU = new float[]
                {
                    outerUVxMin,
                    outerUVxMin + innerLeft,
                    outerUVxMin + innerLeft,
                    outerUVxMin + innerCenter,
                    outerUVxMin + innerCenter,
                    outerUVxMin + innerRight,
                    outerUVxMin + innerRight,
                    outerUVxMin + outerUVWidth,
                };
                // V per row, top first, to match the vertex row order.
                float[] rowV = new float[]
                {
                    outerUVyMin + outerUVHeight,
                    outerUVyMin + innerTop,
                    outerUVyMin + innerBottom,
                    outerUVyMin,
                };

                for (int column = 0; column < columnU.Length; column++)
                {
                    for (int row = 0; row < rowV.Length; row++)
                    {
                        uvs[column * 4 + row] = new Vector2(columnU[column], rowV[row]);
                    }
                }
            }

            // A new Mesh and a new Material are created on every call and replace the ones
            // assigned before.
            mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.colors32 = colors;
            mesh.uv = uvs;
            mesh.Optimize();
            meshFilter.mesh = mesh;
            
            // Looks up the shader by name and gives it the atlas texture, which is drawn tinted by
            // the vertex colors.
            Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
            material.mainTexture = frameSprite.atlas.texture;

            meshRenderer = ob.GetComponent<MeshRenderer>();
            if (meshRenderer == null)
            {
                meshRenderer = ob.AddComponent<MeshRenderer>();
            }
            meshRenderer.material = material;
            meshRenderer.enabled = true;
        }

    }
}//class
