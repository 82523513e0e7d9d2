/*
 * Drives a unit detail card: it builds a display mask from the view mode, view type and the
 * current unit, then places and scales the card root to match. SetView stores the mode and type,
 * then SetMask resets the display mode to Top before UpdateMask applies the layout.
 * NextDisplayMode and ResetDisplayMode, like ChangeCharacter, run a coroutine that fades the fader
 * in, applies the change while the screen is covered, then fades it out and calls the callback.
 * OnSetMember restores the skill label scroll state cached in Awake and places the
 * double-character cursor, while Update pulses the rarity star every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 図鑑・カード表示クラス
/// </summary>
public class UnitDetailBook : UnitDetail
{
    /// <summary>
    /// Holds one rarity sprite, created under rareStars, whose x scale is stretched by the rarity
    /// and whose alpha pulses; InitRareStar must run before UpdateRare or UpdateRareAnimation,
    /// which use the sprite without a null check.
    /// </summary>
    [Serializable]
    public class RareStar
    {
        private const string SINGLE_RARE_SPRITE_NAME = "RareMark";
        private const string DOUBLE_RARE_SPRITE_NAME = "RareMark_W_s";

        // レアアニメーションのサイン波の振動率の初期値
        public float rareInterval = 30f;

        // sin波の尺度に使用する
        private int frame = 0;

        // レアスプライトのテンプレート用Transform(レアごとに色を変える)
        public Transform rareStars;

        // レアスプライトのプレハブ
        public GameObject rareStarPrefab;

        // レアスプライトへの参照
        private UISprite rareStarSprite;

        // レアスプライトの元々のスケール
        private Vector3 srcScale;

        /// <summary>
        /// スコアランク用スター初期化
        /// </summary>
        public void InitRareStar()
        {
            // Tier表示用のスターを作成
            rareStarSprite = rareStarPrefab.Instantiate<UISprite>(rareStars, new Vector3(0f, 0f, 0f));
            // The original scale is kept so each UpdateRare scales from it rather than from the
            // last stretched value; for example, rare 4 followed by rare 3 ends at x × 2, not x ×
            // 6.
            srcScale = rareStarSprite.transform.localScale;
            // Only the low six bits of frame feed the animation, so this starting value sets where
            // in the 64-frame pulse the star begins.
            frame = Rnd.Range(0, 65536);
        }

        /// <summary>
        /// ランク情報更新
        /// </summary>
        public void UpdateRare(int rare)
        {
            /* ★(-1)する */
            rare--;

            // After the decrement, a rare of 1 or less hides the star; rare 3 becomes 2, which
            // shows it stretched to twice the cached width.
            rareStarSprite.enabled = (rare > 0);
            if (rareStarSprite.enabled)
            {
                // Only x is multiplied, so with srcScale (1,1,1) and rare 5 the sprite becomes
                // (4,1,1).
                Vector3 scale = srcScale;
                scale.x *= rare;
                rareStarSprite.transform.localScale = scale;
            }
        }

        /// <summary>
        /// ランク情報更新（ダブルキャラ対応）
        /// </summary>
        public void UpdateRare(int rare, bool isDoubleUnit)
        {
            // The sprite name is set before the scale update, so the stretched mark uses the
            // double or the single sprite.
            rareStarSprite.spriteName = isDoubleUnit ? DOUBLE_RARE_SPRITE_NAME : SINGLE_RARE_SPRITE_NAME;
            UpdateRare(rare);
        }

        /// <summary>
        /// レア表示状態更新
        /// </summary>
        public void UpdateRareAnimation()
        {
            // Hidden stars do not advance frame, so their phase is held until they are shown
            // again.
            if (!rareStarSprite.enabled)
            {
                return;
            }
            frame++;

            const int period = 64;
            // Masking with 63 gives frame mod 64 in the range 0..63, and this stays in range even
            // after frame wraps to a negative value.
            int modFrame = frame & (period - 1);
            float max = 1.0f;
            float min = 0.75f;

            float param = max;

            if (modFrame < period)
            {
                // Cosine ease between max and min: modFrame 0 gives alpha 1.0, 16 gives 0.875, and
                // 32 gives 0.75, then it climbs back to 1.0 by frame 64.
                param = param - (param - min) * (0.5f - 0.5f * Mathf.Cos(2 * Mathf.PI * modFrame / period));
            }

            rareStarSprite.alpha = param;
        }
    }

    /// <summary>
    /// Local positions of cardRoot for each mask group chosen in UpdateMask; scaleZoom is applied
    /// only for the zoom layout, and every other layout uses scale one.
    /// </summary>
    [Serializable]
    public class CardLayout
    {
        public GameObject cardRoot;
        public Vector3 positionNormal;
        public Vector3 positionMaterial;
        public Vector3 positionZoom;
        public Vector3 scaleZoom;
    }

    /// <summary>
    /// Wraps the home favorite icon so OnSetMember can update it with a single call.
    /// </summary>
    [Serializable]
    public class FavoriteIcon
    {
        public HomeFavoriteIcon favoriteIcon;

        /// <summary>
        /// お気に入りアイコン更新
        /// </summary>
        public void UpdateFavorite(bool isFavorite)
        {
            favoriteIcon.SetFavorite(isFavorite);
        }
    }

    /// <summary>
    /// NextDisplayMode adds 1 to the mode, so Zoom becomes End; UpdateDisplayMode sends End, like
    /// any value other than Zoom, through its default branch, which resets to Top.
    /// </summary>
    public enum DisplayMode
    {
        Top,
        Zoom,

        End
    }

    /// <summary>
    /// 画面全体を覆う暗幕
    /// </summary>
    [Serializable]
    public class FaderMask
    {
        /// <summary>遷移演出用のフェーダー</summary>
        public UISprite fader;

        /// <summary>Action</summary>
        public Action action;
    }

    // 画面遷移を伴う拡大表示フェードアニメーション時間
    private const float FADE_TIME = 0.4f;

    /// <summary>
    /// Split into two halves around the mode switch in the coroutines, so the fader stays fully
    /// covering for WAIT_TIME in total.
    /// </summary>
    private const float WAIT_TIME = 0.1f;

    [SerializeField]
    public CardLayout cardLayout;

    /// <summary>レアスターの情報</summary>
    [SerializeField]
    public RareStar rareStar;

    /// <summary>お気に入りアイコン</summary>
    [SerializeField]
    public FavoriteIcon favoriteIcon;

    // 表示変更用のボタン
    [SerializeField]
    public Transform changeDisplayButton;
    
    // 表示変更用のボタンのコライダー
    [SerializeField]
    public BoxCollider changeDoubleCharaButton;

    /// <summary>
    /// Its fader alpha is raised to 1 and lowered back to 0 by OnChangeDisplayMode and
    /// OnChangeCharacter.
    /// </summary>
    public UnitDetailBook.FaderMask faderMask;

    public HomeSkillView skillView;

    public UIPanel m_skillInfoLabelPanel;

    private GameObject m_skillInfoLabelObject;

    /// <summary>
    /// Together with the clip center below, this is cached in Awake and written back in
    /// OnSetMember, so each newly set member starts with the skill label at its initial offset.
    /// </summary>
    private float m_skillInfoLabelPositionY = 0f;

    private float m_skillInfoLabelClippingCenterY = 0f;

    public Transform m_doubleCharaCursorTransform = null;

    private UISprite m_doubleCharaCursorSprite = null;

    /// <summary>
    /// Index 0 is the main character's cursor position and index 1 is the sub's; the array is
    /// rebuilt in OnSetMember and read using selectedDoubleCharacterIndex.
    /// </summary>
    private Vector2[] m_doubleCharaCursorPosition;

    /// <summary>
    /// Worked values: MULTIPLE = 700/525 ≈ 1.333, WIDTH ≈ 371 × 0.8 × 1.333 ≈ 395.7, HEIGHT = 525 ×
    /// 0.8 × 1.333 = 560, X ≈ 440 − 197.9 ≈ 242.1, and Y = −335 + 280 = −55, which is the card's
    /// top-left corner used as the origin for the cursor coordinates.
    /// </summary>
    static readonly float /* カード画像の元サイズ(371px x 525px) */
        CARD_IMAGE_ORIGINAL_WIDTH = 371, CARD_IMAGE_ORIGINAL_HEIGHT = 525,
        /* カードの配置サイズ */
        CARD_IMAGE_MULTIPLE = 700f / CARD_IMAGE_ORIGINAL_HEIGHT,
        CARD_IMAGE_WIDTH = CARD_IMAGE_ORIGINAL_WIDTH * 0.8f * CARD_IMAGE_MULTIPLE,
        CARD_IMAGE_HEIGHT = CARD_IMAGE_ORIGINAL_HEIGHT * 0.8f * CARD_IMAGE_MULTIPLE,
        /* 配置位置 */
        CARD_IMAGE_X =  440 - CARD_IMAGE_WIDTH / 2,
        CARD_IMAGE_Y = -335        + CARD_IMAGE_HEIGHT / 2;

    /// <summary>表示モード</summary>
    private DisplayMode displayMode = DisplayMode.Top;
    /// <summary>ビューモード</summary>
    private TransitMode viewMode;
    /// <summary>ビュータイプ</summary>
    private HomeManager.PageViewUnit.Type viewType;

    /// <summary>
    /// Always 0 or 1; InitChangeDoubleCharaButton sets it from the member and ChangeDoubleCharacter
    /// flips it.
    /// </summary>
    private int selectedDoubleCharacterIndex = 0;

    /// <summary>
    /// 起動
    /// </summary>
    protected override void Awake()
    {
        // The base runs first, and the star is created here so that Update, which runs every
        // frame, has its sprite.
        base.Awake();

        rareStar.InitRareStar();

        if (m_skillInfoLabelPanel != null)
        {
            // The starting clip center and label y are captured once, so OnSetMember can undo any
            // scrolling done while viewing a previous member.
            Vector4 clipRange = m_skillInfoLabelPanel.clipRange;
            m_skillInfoLabelClippingCenterY = clipRange.y;
            m_skillInfoLabelObject = m_skillInfoLabelPanel.gameObject;
            m_skillInfoLabelPositionY = m_skillInfoLabelObject.transform.localPosition.y;
        }

        if (m_doubleCharaCursorTransform != null)
        {
            // SetDoubleCharacterCursorActive and SetDoubleCharacterCursorPosition use this sprite
            // without a check, so OnSetMember needs the cursor transform assigned and carrying a
            // UISprite.
            m_doubleCharaCursorSprite = m_doubleCharaCursorTransform.gameObject.GetComponent<UISprite>();
        }
    }

    /// <summary>
    /// True only in ViewUnit mode when viewType has the value 0.
    /// </summary>
    private bool IsFavoriteIcon()
    {
        // ユニットビュー画面でなければ表示しない
        if (viewMode != TransitMode.ViewUnit)
        {
            return false;
        }
        // 全てのユニットから選択された場合以外は表示しない
        if (viewType != 0)
        {
            return false;
        }
        return true;
    }

    private bool IsBook()
    {
        return (viewMode == TransitMode.Book);
    }

    private bool IsChangePage()
    {
        return (viewMode == TransitMode.ViewUnit) || IsBook();
    }

    /// <summary>
    /// Starts from Normal, adds the Favorite flag, clears the notice bits for units that cannot
    /// battle (choosing which bits by the second evolution material check), clears Item in book
    /// mode, and adds ChangePage in ViewUnit or book mode; it reads the current unitId, so a member
    /// must already be set.
    /// </summary>
    private UnitDetail.DispMask GetMask ()
    {
        UnitDetail.DispMask dispMask = UnitDetail.DispMask.Normal;

        // お気に入りアイコンのマークを表示
        if (IsFavoriteIcon())
        {
            dispMask |= (UnitDetail.DispMask)UnitDetail.MaskFlag.Favorite;
        }
        Unit unit = GlobalObject.instance.GetUnit(unitId);
        if(!unit.CanBattle) {
            if (!unit.IsEvo2Material) {
                /*--- 通知情報 ---*/
                dispMask &= ~UnitDetail.DispMask.NoticeList;
            }else{
                dispMask &= ~UnitDetail.DispMask.NoticeListEvo2Material;
            }
        }
        // その他モードでは、「はずす」ボタンが表示されないようにする
        if (IsBook())
        {
            dispMask &= ~UnitDetail.DispMask.Item;
        }
        // ユニット画面、その他モードでは、「変更」ボタンを表示する
        if (IsChangePage())
        {
            dispMask |= (UnitDetail.DispMask)UnitDetail.MaskFlag.ChangePage;
        }

        return dispMask;
    }

    /// <summary>
    /// 表示モード変更
    /// </summary>
    public void SetView(TransitMode _viewMode, HomeManager.PageViewUnit.Type _viewType)
    {
        // Both fields are stored first because GetMask reads them through IsFavoriteIcon, IsBook
        // and IsChangePage.
        viewMode = _viewMode;
        viewType = _viewType;

        SetMask(GetMask());
        
        AdjustChangeDisplayButtonPosition();
    }

    /// <summary>
    /// マスク定義設定
    /// </summary>
    /// <param name="dispMask"></param>
    public override void SetMask(DispMask dispMask)
    {
        // Any new mask puts the display mode back to Top, so the next NextDisplayMode call always
        // goes to Zoom.
        ResetDisplayMode();
        UpdateMask(dispMask);
    }

    private bool CheckValidUnitNo(int _no)
    {
        // -1 marks a member with no valid unit number.
        return (-1 != _no);
    }

    private void UpdateMask(DispMask dispMask)
    {
        // ユニット情報欄の文言変更制御
        if (CheckValidUnitNo(no) == false)
        {
            // With no valid number, the level text is turned off before the base applies the mask.
            dispMask &= ~DispMask.ShowLevel;
        }

        base.SetMask(dispMask);

        // 02_Cardオブジェクトの移動制御
        UnitDetail.DispMask visibleMask = dispMask & UnitDetail.DispMask.Normal;
        // The checks run in order (Normal or LvMax, then the strength-mix-only variants, then
        // Material, then Zoom) and the first match wins; a mask that matches none falls back to
        // the normal position at scale one.
        if (visibleMask == UnitDetail.DispMask.Normal || visibleMask == UnitDetail.DispMask.LvMax)
        {
            SetCardPosition(cardLayout.positionNormal);
            SetCardScale(Vector3.one);
            return;
        }
        visibleMask = dispMask & UnitDetail.DispMask.StrMixOnly;

        if (visibleMask == UnitDetail.DispMask.StrMixOnly || visibleMask == UnitDetail.DispMask.StrMixOnly_LvMax)
        {
            SetCardPosition(cardLayout.positionMaterial);
            SetCardScale(Vector3.one);
            return;
        }
        visibleMask = dispMask & UnitDetail.DispMask.Material;
        if (visibleMask == UnitDetail.DispMask.Material)
        {
            SetCardPosition(cardLayout.positionMaterial);
            SetCardScale(Vector3.one);
            return;
        }
        // Zoom is the only layout that changes scale as well as position.
        UnitDetail.DispMask equalMask = UnitDetail.DispMask.Zoom;
        if (equalMask == (dispMask & UnitDetail.DispMask.Zoom))
        {
            SetCardPosition(cardLayout.positionZoom);
            SetCardScale(cardLayout.scaleZoom);
            return;
        }
        SetCardPosition(cardLayout.positionNormal);
        SetCardScale(Vector3.one);
    }

    /// <summary>カードの位置を設定する</summary>
    private void SetCardPosition (Vector3 localPosition)
    {
        cardLayout.cardRoot.transform.localPosition = localPosition;
    }

    /// <summary>カードの拡大縮小を設定する</summary>
    private void SetCardScale (Vector3 localScale)
    {
        cardLayout.cardRoot.transform.localScale = localScale;
    }

    private void ResetDisplayMode()
    {
        displayMode = DisplayMode.Top;
    }

    /// <summary>
    /// 値を更新する
    /// </summary>
    protected override void OnSetMember(MemberInfo memberInfo, int friendUserId, bool isParamBoost = false)
    {
        base.OnSetMember(memberInfo, friendUserId);

        GlobalObject go = GlobalObject.instance;

        // A friend id other than -1 looks up the friend's favorite state; -1 means the player's
        // own unit, which is looked up by member number.
        bool isFavorite = friendUserId != -1
            ? go.playerInfo.isFavoriteFriend(friendUserId)
            : go.playerInfo.isFavoriteUnit(memberInfo.no);

        // お気に入りアイコンを更新する
        favoriteIcon.UpdateFavorite(isFavorite);

        abilityManager.SetCollider(true);

        if (m_skillInfoLabelPanel != null)
        {
            // Only the clip center y is restored; the other clip range components keep their
            // current values.
            Vector4 clipRange = m_skillInfoLabelPanel.clipRange;
            clipRange.y = m_skillInfoLabelClippingCenterY;
            m_skillInfoLabelPanel.clipRange = clipRange;
        }

        if (m_skillInfoLabelObject != null)
        {
            Vector3 localPosition = m_skillInfoLabelObject.transform.localPosition;
            localPosition.y = m_skillInfoLabelPositionY;
            m_skillInfoLabelObject.transform.localPosition = localPosition;
        }

        int baseUnitId = memberInfo.unitId;
        // A sub character's cursor entry is stored under its main unit, so the id is resolved
        // through the pair lookup before searching.
        if (memberInfo.IsDoubleCharacterSub())
        {
            var unit = go.GetUnitFromPairId(memberInfo.unitId);
            baseUnitId = unit.id;
        }

        var cursor = go.doubleCharacterCursors.Find((tmp) => { return tmp.unitId == baseUnitId; });
        // A new array is made on each call; when no cursor entry matches, both positions stay at
        // (0,0).
        m_doubleCharaCursorPosition = new Vector2[2];
        if (cursor != null)
        {
            // Normalized cursor coordinates are mapped onto the card, with y running downward; for
            // example, main (0.5, 0.25) gives x ≈ 242.1 + 197.9 = 440 and y = −55 − 140 = −195.
            m_doubleCharaCursorPosition[0].x = CARD_IMAGE_X + cursor.main.x * CARD_IMAGE_WIDTH;
            m_doubleCharaCursorPosition[0].y = CARD_IMAGE_Y - cursor.main.y * CARD_IMAGE_HEIGHT;
            m_doubleCharaCursorPosition[1].x = CARD_IMAGE_X + cursor.sub.x * CARD_IMAGE_WIDTH;
            m_doubleCharaCursorPosition[1].y = CARD_IMAGE_Y - cursor.sub.y * CARD_IMAGE_HEIGHT;
        }
        // Enabling happens first because SetDoubleCharacterCursorPosition returns early while the
        // sprite is disabled.
        SetDoubleCharacterCursorActive(memberInfo.IsDoubleCharacter());
        SetDoubleCharacterCursorPosition();
    }

    /// <summary>
    /// 全領域の更新
    /// </summary>
    public override void OnUpdateAll()
    {
        base.OnUpdateAll();

        // The double rarity sprite is used for both the main and the sub side of a double
        // character.
        bool isDoubleUnit = isDoubleCharacterSub || GlobalObject.instance.GetUnit(unitId).IsDoubleCharacterMain;
        rareStar.UpdateRare(rare, isDoubleUnit);
    }

    /// <summary>
    /// 表示状態確認
    /// </summary>
    public bool CheckMode(DisplayMode displayMode)
    {
        return this.displayMode == displayMode;
    }

    /// <summary>
    /// 通常の表示モードに戻す
    /// </summary>
    public void ResetDisplayMode(Action callback)
    {
        ResetDisplayMode();
        StartCoroutine(OnChangeDisplayMode(callback));
    }

    /// <summary>
    /// 現在の表示状態からモードを１つ進める
    /// </summary>
    public void NextDisplayMode(Action callback)
    {
        displayMode = displayMode + 1;
        StartCoroutine(OnChangeDisplayMode(callback));
    }

    /// <summary>
    /// 現在の表示状態を開始する
    /// </summary>
    private void UpdateDisplayMode()
    {
        switch (displayMode)
        {
            // Top, End and any other value reset to Top and rebuild the full mask; Zoom keeps only
            // the bits in ZoomMask.
            default: ResetDisplayMode(); UpdateMask(GetMask()); break;
            case DisplayMode.Zoom: UpdateMask(ZoomMask); break;
        }
    }

    /// <summary>
    /// 表示モードの更新開始
    /// </summary>
    private IEnumerator OnChangeDisplayMode(System.Action callback)
    {
        CYSAREX.InternalTimer displayTimer = new CYSAREX.InternalTimer();

        // フェードアウト処理
        while (true)
        {
            displayTimer.Update();
            float rate = Mathf.Min(1.0f, displayTimer.GetRateTime(FADE_TIME));
            faderMask.fader.alpha = rate;
            // Exact comparison works because Mathf.Min clamps the rate to exactly 1.0f.
            if (rate == 1.0f)
            {
                break;
            }
            yield return null;
        }

        // 少しだけ待つ
        yield return new WaitForSeconds(WAIT_TIME / 2);

        // ここでモード変更のみ行う
        UpdateDisplayMode();

        // 瞬間的に処理の切り替わりが分からないのを防ぐため、少しだけ待つ
        yield return new WaitForSeconds(WAIT_TIME / 2);

        // The timer is reset so the fade back starts at rate 0 instead of at the finished fade-out
        // time.
        displayTimer.Reset();

        // フェードイン処理
        while (true)
        {
            displayTimer.Update();
            float rate = Mathf.Min(1.0f, displayTimer.GetRateTime(FADE_TIME));
            faderMask.fader.alpha = 1.0f - rate;
            if (rate == 1.0f)
            {
                break;
            }
            yield return null;
        }

        // Runs only once the fader is back at alpha 0; the callback must be non-null.
        callback();
    }

    /// <summary>
    /// キャラクタ変更
    /// </summary>
    public void ChangeCharacter(MemberInfo memberInfo, System.Action callback)
    {
        StartCoroutine(OnChangeCharacter(memberInfo, callback));
    }

    /// <summary>
    /// 表示切替ボタンの位置修正
    /// </summary>
    private void AdjustChangeDisplayButtonPosition()
    {
        if (changeDisplayButton == null)
        {
            return;
        }

        var unit = GlobalObject.instance.GetUnit(unitId);
        Vector3 pos = changeDisplayButton.localPosition;
        // Material units place the button 170 units lower, at −605 instead of −435.
        pos.y = unit.IsMaterial() ? (-170f - 435f) : (-435f);
        changeDisplayButton.localPosition = pos;
    }

    private void SetDoubleCharacterCursorActive(bool active)
    {
        m_doubleCharaCursorSprite.enabled = active;
    }

    private void SetDoubleCharacterCursorPosition()
    {
        if (!m_doubleCharaCursorSprite.enabled)
        {
            return;
        }

        Vector3 pos = m_doubleCharaCursorTransform.localPosition;
        pos.x = m_doubleCharaCursorPosition[selectedDoubleCharacterIndex].x;
        pos.y = m_doubleCharaCursorPosition[selectedDoubleCharacterIndex].y;
        m_doubleCharaCursorTransform.localPosition = pos;
    }

    /// <summary>
    /// 二人の書ボタンを初期化する
    /// </summary>
    public void InitChangeDoubleCharaButton(MemberInfo member)
    {
        // A selfPairId of 0 or less is the combined main entry (index 0); a positive value is one
        // side of the pair (index 1).
        changeDoubleCharaButton.enabled = member.IsDoubleCharacter();
        // 表示しているのが二人の書ならば[0]を, 片方の覚ならば[1]を表示している
        selectedDoubleCharacterIndex = (member.selfPairId <= 0) ? 0 : 1;
    }

    /// <summary>
    /// 二人を切り替える
    /// </summary>
    public void ChangeDoubleCharacter()
    {
        // 文字状態反転
        selectedDoubleCharacterIndex = 1 - selectedDoubleCharacterIndex;

        // The edits below go to the Clone() result, not to the info stored on HomeManager.
        MemberInfo info = CYSAREX.Singleton<HomeManager>.Instance.unitDetailMemberInfo.Clone();
        // Index 1 on a main entry switches to the pair unit, and index 0 on a sub entry switches
        // back to the main unit with selfPairId 0; any other combination calls SetMember with the
        // info left as it is.
        if ((selectedDoubleCharacterIndex != 0) && (info.IsDoubleCharacterMain()))
        {
            Unit unit = GlobalObject.instance.GetUnit(info.unitId);
            info.unitId = unit.pairUnitId;
            info.selfPairId = unit.pairUnitId;
        }
        else if ((selectedDoubleCharacterIndex == 0) && (info.IsDoubleCharacterSub()))
        {
            Unit unit = GlobalObject.instance.GetUnitFromPairId(info.selfPairId);
            info.unitId = unit.id;
            info.selfPairId = 0;
        }

        // Unlike ChangeCharacter, this applies the member at once, with no fade.
        SetMember(info);
    }

    /// <summary>
    /// キャラクター変更処理
    /// </summary>
    private IEnumerator OnChangeCharacter(MemberInfo memberInfo, System.Action callback)
    {
        // Same fade out, wait and fade in sequence as OnChangeDisplayMode, but the middle step
        // sets the member with friend id -1, so the favorite state comes from the player's own
        // units.
        CYSAREX.InternalTimer displayTimer = new CYSAREX.InternalTimer();
        // フェードアウト処理
        while (true)
        {
            displayTimer.Update();
            float rate = Mathf.Min(1.0f, displayTimer.GetRateTime(FADE_TIME));
            faderMask.fader.alpha = rate;
            if (rate == 1.0f)
            {
                break;
            }
            yield return null;
        }

        // 少しだけ待つ
        yield return new WaitForSeconds(WAIT_TIME / 2);

        // ここで情報だけ格納しておく
        SetMember(memberInfo, -1);
        AdjustChangeDisplayButtonPosition();
        // In Zoom mode the mask is not rebuilt, so the zoomed layout stays after the character
        // changes.
        if (displayMode != DisplayMode.Zoom)
        {
            UpdateMask(GetMask());
        }

        // 瞬間的に処理の切り替わりが分からないのを防ぐため、少しだけ待つ
        yield return new WaitForSeconds(WAIT_TIME / 2);

        displayTimer.Reset();

        // フェードイン処理
        while (true)
        {
            displayTimer.Update();
            float rate = Mathf.Min(1.0f, displayTimer.GetRateTime(FADE_TIME));
            faderMask.fader.alpha = 1.0f - rate;
            if (rate == 1.0f)
            {
                break;
            }
            yield return null;
        }

        callback();
    }

    /// <summary>
    /// 表示状態の更新
    /// </summary>
    private void Update()
    {
        // Advances the rarity pulse once per frame.
        rareStar.UpdateRareAnimation();
    }

    // *** ここからAWL3.0(T4)用の追加メソッド *** //

    /// <summary>
    /// サポートスキルを表示する
    /// </summary>
    /// <param name="_supportSkillName"></param>
    /// <param name="_supportSkillExplain"></param>
    protected override void SetSupportSkill(string _supportSkillName, string _supportSkillExplain)
    {
        // The support skill text is passed on to skillView.
        skillView.SetSupportSkill(_supportSkillName, _supportSkillExplain);
    }

    /// <summary>
    /// Keeps only the bits of the current mask that belong to the ChangePage flag, so the zoom view
    /// drops every other element.
    /// </summary>
    private UnitDetail.DispMask ZoomMask => (GetMask() & (DispMask)MaskFlag.ChangePage);

}
