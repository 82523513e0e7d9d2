/*
 * Keeps the character layer and the zoom layer scaled and panned inside a 640-unit square view,
 * and converts between map and screen coordinates from that state. Start fixes the character scale
 * and InitZoom resets the zoom. StartZoom, SetZoom and StartScroll then set targets that
 * UpdateZoom eases one frame per call. UpdateZoom passes the result to ZoomFromPosition, which
 * writes ZoomRoot and stores the scale and offsets that MapToScreen and ScreenToMap read back.
 */
using UnityEngine;

public class MapScrollManager : MonoBehaviour
{
    public const float defaultCharaScale = 1.0f;
    public const float arenaCharaScale = 0.75f;
    const float arenaMapOffsetY = 40.0f;
    const float zoomWidth = 640;
    const float zoomHeight = 640;
    const float zoomOriginY = -88;
    const float chipHalfWidth = 32.0f;
    const float chipHalfHeight = 32.0f;
    float charaScale = defaultCharaScale;
    GlobalObject go;
    Manager manager;
    VirtualResolution vr;
    public Transform charaRoot;
    public Transform ZoomRoot;
    bool isArena { get { return go.playerInfo.isArenaBattle; } }

    void Start()
    {
        go = GlobalObject.instance;
        manager = Manager.inctance;
        vr = manager.GetComponent<VirtualResolution>();

        if ( isArena )
        {
            SetCharaScale( arenaCharaScale );
        }
        else
        {
            SetCharaScale( defaultCharaScale );
        }
    }
    void Update()
    {

    }

    public void SetScale( float scale )
    {
        if ( charaScale != scale )
        {
            charaScale = scale;
            SetCharaScale( charaScale );
        }
    }

    /// <summary>
    /// Shrinks charaRoot about the centre of the 640-unit area: at scale 0.75 the 480-unit content
    /// is shifted by x = (640 − 480) × 0.5 = 80 and y = −80, leaving equal margins; z comes from
    /// this object's world position.
    /// </summary>
    void SetCharaScale( float scale )
    {
        //キャラのscaleとpositionを更新して、マップ外が見えないように調整する
        float x = ( zoomWidth - zoomWidth * scale ) * 0.5f;
        float y = -( zoomHeight - zoomHeight * scale ) * 0.5f;
        float z = this.transform.position.z;

        charaRoot.localPosition = new Vector3( x, y, z );
        charaRoot.localScale = new Vector3( scale, scale, 1.0f );
        charaScale = scale;
    }

    /// <summary>
    /// The zoom step reduces to (result + x/2) × charaScale × zoomScale − zoomOffset, using the
    /// values last written by ZoomFromPosition. It is skipped entirely at charaScale 1. In the
    /// arena y also shifts by zoomOriginY / charaScale, e.g. −88 / 0.75 ≈ −117.3.
    /// </summary>
    public Vector3 MapToScreen( Vector3 mapPosition )
    {
        Vector3 result = mapPosition;
        if ( isArena )
        {
            result.y += zoomOriginY / charaScale;
            result += manager.mapRootOrgPosition - new Vector3( chipHalfWidth, chipHalfHeight );
        }
        else
        {
            result += manager.mapRootOrgPosition - new Vector3( chipHalfWidth, chipHalfHeight );
        }

        Vector3 test = result;
        if ( charaScale != 1.0f )
        {
            float x = zoomWidth / ( charaScale * zoomScaleX ) - zoomWidth;
            float y = zoomHeight / ( charaScale * zoomScaleY ) - zoomHeight;
            test.x = (result.x + x * 0.5f) / ( zoomWidth / ( charaScale * zoomScaleX ) ) * zoomWidth - zoomOffsetX;
            test.y = (result.y + y * 0.5f) / ( zoomHeight / ( charaScale * zoomScaleY ) ) * zoomHeight - zoomOffsetY;
        }
        test.y += vr.headerHeight;
        return test;
    }

    /// <summary>
    /// Undoes MapToScreen in reverse order (header, zoom, then origin and arena offsets), so a
    /// round trip under the same zoom state returns the input.
    /// </summary>
    public Vector3 ScreenToMap( Vector3 screenPosition )
    {
        Vector3 result = screenPosition;
        result.y -= vr.headerHeight;

        float x, y;

        if ( charaScale != 1.0f )
        {
            x = zoomWidth / ( charaScale * zoomScaleX ) - zoomWidth;
            y = zoomHeight / ( charaScale * zoomScaleY ) - zoomHeight;
            result.x = ( result.x + zoomOffsetX ) / zoomWidth * ( zoomWidth / ( charaScale * zoomScaleX ) ) - x * 0.5f;
            result.y = ( result.y + zoomOffsetY ) / zoomHeight * ( zoomHeight / ( charaScale * zoomScaleY ) ) - y * 0.5f;
        }

        Vector3 test = Vector3.zero;
        if ( isArena )
        {
            test = result - manager.mapRootOrgPosition + new Vector3( chipHalfWidth, chipHalfHeight );
            test.y -= zoomOriginY / charaScale;
        }
        else
        {
            test = result - manager.mapRootOrgPosition + new Vector3( chipHalfWidth, chipHalfHeight );
        }
        return test;
    }

    public int zoomInFrame { get { return go.arenaZoomInSpeed; } }
    public int zoomOutFrame { get { return go.arenaZoomOutSpeed; } }

    public Vector2 zoomScaleInGame
    {
        get
        {
            if ( isArena )
            {
                // A percentage: arenaZoomScale 25 gives 1 + 25 / 100 = 1.25, the same factor used
                // outside the arena; ClampZoomScale later turns it into an increment of 0.25.
                float sc = 1 + go.arenaZoomScale / 100f;
                return new Vector2( sc, sc );
            }
            return new Vector2( 1.25f, 1.25f );
        }
    }

    float zoomRootOffsetY
    {
        get
        {
            if ( isArena )
            {
                return arenaMapOffsetY;
            }
            return 0;
        }
    }

    /// <summary>
    /// zoomBaseMaxFrame starts at 1 so the base easing in UpdateZoom never divides by zero before
    /// the first StartScroll.
    /// </summary>
    int zoomBaseFrame;
    int zoomBaseMaxFrame = 1;
    int zoomFrame;
    int zoomMaxFrame;
    int zoomDelay;
    bool zoomFade;
    Color zoomColor;

    float zoomScaleX, zoomScaleY;
    float zoomOffsetX, zoomOffsetY;

    float zoomBase = 1;
    float zoomBaseFrom = 1;
    float zoomBaseTo = 1;

    Vector2 zoomSpot = new Vector2( 320, 320 );
    Vector2 zoomSpotBefore = new Vector2( 320, 320 );
    Vector2 zoomScale = new Vector2( 0, 0 );

    /// <summary>
    /// Adds zoomRootOffsetY to ZoomRoot's current position rather than setting it, then centres the
    /// view at power 0. zoomBaseFrame is left alone, so a running scroll continues.
    /// </summary>
    public void InitZoom()
    {
        Vector3 _p = ZoomRoot.transform.localPosition;
        ZoomRoot.transform.localPosition = new Vector3( _p.x, _p.y + zoomRootOffsetY, _p.z );
        zoomFrame = zoomMaxFrame = 0;
        zoomDelay = go.arenaZoomDelay;
        zoomSpot = new Vector2( 320, 320 );
        zoomSpotBefore = zoomSpot;
        zoomScale = new Vector2( 0, 0 );
        zoomFade = false;
        ZoomFromSpot( zoomSpot, 0 );
    }

    /// <summary>
    /// The active flags are sampled before the decrements, so the call that reaches zero still
    /// renders; at zoomFrame 0 the zoom-out branch gives t = 0, ending zoomed out on zoomSpot.
    /// </summary>
    public void UpdateZoom()
    {
        if ( zoomFrame <= 0 && zoomBaseFrame <= 0 ) { return; }

        bool zoomera = zoomFrame > 0;
        bool scroll = zoomBaseFrame > 0;

        if ( zoomFrame > 0 )
        {
            if ( zoomDelay > 0 )
            {
                zoomDelay--;
            }
            else
            {
                // During the delay zoomFrame stays at zoomMaxFrame, which (with a positive
                // zoomInFrame) gives t = 0 and move = 0, so nothing moves yet.
                zoomFrame = Mathf.Max( --zoomFrame, 0 );
                if ( zoomFrame == 0 ) { zoomSpotBefore = zoomSpot; }
            }
        }
        if ( zoomBaseFrame > 0 )
        {
            zoomBaseFrame = Mathf.Max( --zoomBaseFrame, 0 );
            if ( zoomBaseFrame == 0 ) { zoomBaseFrom = zoomBaseTo; }
        }

        float base_t = Mathf.Sin( Mathf.PI * 0.5f * ( ( zoomBaseMaxFrame - zoomBaseFrame ) / (float)zoomBaseMaxFrame ) );
        float t = 1.0f, move = 1.0f;

        // With in 10, out 10 and 30 frames: 30 to 21 zoom in, with t rising on a sine curve and
        // the pan following it; 20 to 11 hold at t = 1; 10 to 0 zoom out while the pan stays on
        // the target.
        if ( zoomFrame <= zoomOutFrame )
        {
            t = Mathf.Sin( Mathf.PI * 0.5f * ( zoomFrame / (float)zoomOutFrame ) );
            move = 1.0f;
        }
        else if ( zoomMaxFrame - zoomFrame < zoomInFrame )
        {
            t = Mathf.Sin( Mathf.PI * 0.5f * ( ( zoomMaxFrame - zoomFrame ) / (float)zoomInFrame ) );
            move = t;
        }

        // With only a scroll running, the pan follows base_t through the Max below at power 0.
        if ( !scroll ) { base_t = 0.0f; }
        if ( !zoomera ) { t = move = 0.0f; }

        zoomBase = Mathf.Lerp( zoomBaseFrom, zoomBaseTo, base_t );
        move = Mathf.Max( base_t, move );

        Vector2 pos = Vector2.Lerp( SpotToPosition( zoomSpotBefore, zoomScale, t ), SpotToPosition( zoomSpot, zoomScale, t ), move );

        ZoomFromPosition( pos, t );
    }

    /// <summary>
    /// width is the overflow per side, and the result is clamped to −2·width…0 in x and 0…2·height
    /// in y, so the view never leaves the scaled area. With sx 1.25 (width 80): spot.x 320 gives
    /// −80 (centred), 200 gives 0 and 500 gives −160.
    /// </summary>
    public Vector2 SpotToPosition( Vector2 spot, Vector2 scale, float power )
    {
        float sx = zoomBase + scale.x * power;
        float sy = zoomBase + scale.y * power;
        float width = ( zoomWidth * Mathf.Max( 1f, sx ) - zoomWidth ) / 2.0f;
        float height = ( zoomHeight * Mathf.Max( 1f, sy ) - zoomHeight ) / 2.0f;
        float x = spot.x - 320.0f;
        float y = spot.y - 320.0f;
        float posx, posy;

        if ( x < 0 )
        {
            posx = -width + Mathf.Min( width, -x );
        }
        else
        {
            posx = -width + Mathf.Max( -width, -x );
        }
        if ( y < 0 )
        {
            posy = height + Mathf.Max( -height, y );
        }
        else
        {
            posy = height + Mathf.Min( height, y );
        }

        return new Vector2( posx, posy );
    }

    /// <summary>
    /// This is the inverse of the unclamped mapping, so SpotToSpot moves a spot into the reachable
    /// range: with width 80, spot.x 500 becomes position −160 and then spot 400.
    /// </summary>
    public Vector2 PositionToSpot( Vector2 pos, Vector2 scale, float power )
    {
        float sx = zoomBase + scale.x * power;
        float sy = zoomBase + scale.y * power;
        float width = ( zoomWidth * Mathf.Max( 1f, sx ) - zoomWidth ) / 2.0f;
        float height = ( zoomHeight * Mathf.Max( 1f, sy ) - zoomHeight ) / 2.0f;
        float spox = -width - pos.x;
        float spoy = -height + pos.y;
        spox += 320.0f;
        spoy += 320.0f;
        return new Vector2( spox, spoy );
    }

    public Vector2 SpotToSpot( Vector2 spot, Vector2 scale, float power )
    {
        return PositionToSpot( SpotToPosition( spot, scale, power ), scale, power );
    }

    void ZoomFromSpot( Vector2 spot, float power )
    {
        ZoomFromPosition( SpotToPosition( spot, zoomScale, power ), power );
    }

    void ZoomFromPosition( Vector2 pos, float power )
    {
        float sx = zoomBase + zoomScale.x * power;
        float sy = zoomBase + zoomScale.y * power;
        float width = ( zoomWidth * Mathf.Max( 1f, sx ) - zoomWidth ) / 2.0f;
        float height = ( zoomHeight * Mathf.Max( 1f, sy ) - zoomHeight ) / 2.0f;
        // Added to y, this equals 88 × sy − 88 (22 at sy 1.25). The offsets below are the pan away
        // from centre: −(pos.x + width) and pos.y − height, both 0 when centred.
        float positionZ = -( zoomOriginY * sy - zoomOriginY );
        zoomScaleX = sx;
        zoomScaleY = sy;
        zoomOffsetX = -( pos.x - ( -width + Mathf.Max( -width, 0f ) ) );
        zoomOffsetY = pos.y - ( height + Mathf.Min( height, 0f ) );

        ZoomRoot.localPosition = new Vector3( pos.x, zoomRootOffsetY + positionZ + pos.y, 0 );
        ZoomRoot.localScale = new Vector3( sx, sy, 1 );

        if ( zoomFade )
        {
            if ( zoomFrame == 0 )
            {
                manager.fadeSprite.enabled = false;
            }
            else
            {
                manager.fadeSprite.enabled = true;
                manager.fadeSprite.color = new Color( zoomColor.r, zoomColor.g, zoomColor.b, power * 0.5f );
            }
        }
    }

    /// <summary>
    /// Turns a total factor into a non-negative increment over zoomBase: 1.25 → 0.25, 0.8 → 0.
    /// </summary>
    Vector2 ClampZoomScale( Vector2 scale )
    {
        Vector2 ret = Vector2.zero;
        ret.x = Mathf.Max( scale.x - 1.0f, 0.0f );
        ret.y = Mathf.Max( scale.y - 1.0f, 0.0f );
        return ret;
    }

    float ClampZoomBaseScale( float scale )
    {
        return Mathf.Max( scale, 1f );
    }

    /// <summary>
    /// Pans from the previous spot. The length is raised to zoomInFrame + zoomOutFrame, so 5
    /// becomes 20 when both are 10. This overload hides the fade sprite at once.
    /// </summary>
    public void StartZoom( Vector2 spot, Vector2 scale, int frame )
    {
        zoomSpotBefore = zoomSpot;
        zoomFrame = zoomMaxFrame = Mathf.Max( frame, zoomInFrame + zoomOutFrame );
        zoomDelay = go.arenaZoomDelay;
        zoomSpot = spot;
        zoomScale = ClampZoomScale( scale );
        zoomFade = false;
        manager.fadeSprite.enabled = false;
    }

    public void StartZoom( Vector2 spot, Vector2 scale, int frame, Color color )
    {
        zoomSpotBefore = zoomSpot;
        zoomFrame = zoomMaxFrame = Mathf.Max( frame, zoomInFrame + zoomOutFrame );
        zoomDelay = go.arenaZoomDelay;
        zoomSpot = spot;
        zoomScale = ClampZoomScale( scale );
        zoomFade = true;
        zoomColor = color;
    }

    public void StartZoom( Vector2 spot, int frame )
    {
        StartZoom( spot, zoomScaleInGame, frame );
    }

    public void StartZoom( Vector2 spot, int frame, Color color )
    {
        StartZoom( spot, zoomScaleInGame, frame, color );
    }

    /// <summary>
    /// Jumps straight to full zoom (power 1) with no animation, but only when no zoom is running,
    /// unless isForce is set.
    /// </summary>
    public void SetZoom( Vector2 spot, Vector2 scale, bool isForce )
    {
        if ( zoomFrame == 0 || isForce )
        {
            zoomSpot = spot;
            zoomSpotBefore = zoomSpot;
            zoomScale = ClampZoomScale( scale );
            zoomFrame = 0;
            ZoomFromSpot( spot, 1 );
        }
    }

    public void StartScroll( Vector2 spot, float scale, int frame, bool isForce )
    {
        zoomBaseFrame = zoomBaseMaxFrame = frame;
        zoomBaseFrom = zoomBase;
        zoomBaseTo = ClampZoomBaseScale( scale );
        zoomSpotBefore = zoomSpot;
        zoomSpot = spot;

        if ( isForce ) { zoomFrame = 0; }
    }

    /// <summary>
    /// Setting 1 makes the next decrement, after any remaining delay, end the zoom on its
    /// zoomed-out frame.
    /// </summary>
    public void ResetZoom()
    {
        if ( zoomFrame > 0 ) { zoomFrame = 1; }
    }

    public bool IsZooming()
    {
        return zoomBaseFrame > 0 || zoomFrame > 0;
    }
}
