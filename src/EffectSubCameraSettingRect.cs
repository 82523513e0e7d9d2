using UnityEngine;

/// <summary>
/// サブカメラ用
/// 座標から座標までの長方形のRectを作成
/// </summary>
[RequireComponent(typeof(VirtualResolution))]
public class EffectSubCameraSettingRect : MonoBehaviour
{
    /// <summary> 左上ポジション </summary>
    [SerializeField]
    private GameObject m_tl_position;
    /// <summary> 右下ポジション </summary>
    [SerializeField]
    private GameObject m_br_position;
    /// <summary> 左上ポジション </summary>
    [SerializeField]
    private GameObject m_draw_position_tl;
    /// <summary> 右下ポジション </summary>
    [SerializeField]
    private GameObject m_draw_position_br;

    /// <summary> スクリーンのサイズ </summary>
    Vector3 m_screenSize;
    /// <summary> 描画のサイズ </summary>
    Vector3 m_drawSize;
    /// <summary> 描画の間隔 </summary>
    Vector3 m_drawSpace;

    /// <summary> セット不良 </summary>
    bool m_isSetError;

    //============================================================
    //<T>Rect設定準備</T>
    //<P>Rectを計算する前の事前準備を行う</P>
    //============================================================
    void Start()
    {
        // A missing reference only sets the error flag; SetRect then leaves the viewport
        // unchanged.
        if (m_tl_position == null ||
            m_br_position == null ||
            m_draw_position_tl == null ||
            m_draw_position_br == null)
        {
            m_isSetError = true;
        }

        SetRect();
    }

    //============================================================
    //<T>Rect設定</T>
    //<P>VirtualResolutionにDrawCameraのRectを設定するため
    //   イベントから受け取った座標で長方形のRectを作成し、Refreshする</P>
    //============================================================
    void SetRect()
    {
        if (m_isSetError)
        {
            return;
        }

        //シーン外を描画して重ねたときに綺麗に映るように長方形のRect作成
        GetComponent<VirtualResolution>().viewport =
            GetScreenRect(m_tl_position, m_br_position, m_draw_position_tl, m_draw_position_br);
        // Refresh applies the new viewport to the camera.
        GetComponent<VirtualResolution>().Refresh();
    }

    //============================================================
    //<T>Rect取得</T>
    //<P>描画範囲から見たスクリーンサイズを計算する。
    //   それを行うために座標空間precalc_tl_posiition,precalc_br_posiitionの
    //   大きさを割り出す
    //   そして、描画間隔で計算を試みるとカメラが縦にずれるため再清算</P>
    //[Params] scr_tl    : 左上ポジション
    //         scr_br    : 右下ポジション
    //         drw_tl    : 左上ポジション
    //         drw_br    : 右下ポジション
    //[Return]          : Rect
    //============================================================
    Rect GetScreenRect(GameObject scr_tl, GameObject scr_br, GameObject drw_tl, GameObject drw_br)
    {
        Rect _screenSize = new Rect(0, 0, 1, 1);

        float headerValueByTwo = 0.0f;
        // Half the header height trims both screen corners inward, so the header is shared between
        // top and bottom.
        headerValueByTwo = GetComponent<VirtualResolution>().headerHeight / 2;

        // These writes move the scene objects themselves, so calling this again shifts them
        // further.
        scr_tl.transform.localPosition = 
            new Vector3(scr_tl.transform.localPosition.x, scr_tl.transform.localPosition.y - headerValueByTwo, scr_tl.transform.localPosition.z);
        scr_br.transform.localPosition = 
            new Vector3(scr_br.transform.localPosition.x, scr_br.transform.localPosition.y + headerValueByTwo, scr_br.transform.localPosition.z);

        //スクリーンのサイズを計算
        m_screenSize = new Vector3(
            -scr_tl.transform.position.x + scr_br.transform.position.x,
            scr_tl.transform.position.y - scr_br.transform.position.y,
            scr_tl.transform.position.z - scr_br.transform.position.z
            );
        //描画範囲のサイズを計算
        m_drawSize = new Vector3(
            -drw_tl.transform.position.x + drw_br.transform.position.x,
            drw_tl.transform.position.y - drw_br.transform.position.y,
            drw_tl.transform.position.z - drw_br.transform.position.z
            );

        m_drawSpace = new Vector3(
            -scr_tl.transform.position.x + drw_tl.transform.position.x,
            scr_tl.transform.position.y - drw_tl.transform.position.y,
            scr_tl.transform.position.z - drw_tl.transform.position.z
            );


        //中心座標からのスケール係数算出
        _screenSize = new Rect(m_drawSpace.x / m_screenSize.x, m_drawSpace.y / m_screenSize.y,
                                    m_drawSize.x / m_screenSize.x, m_drawSize.y / m_screenSize.y);



        //描画カメラのYが少しずれている問題に対する応急対応
        float positionDiffY = scr_tl.transform.position.y;
        // The top-left marker is moved down a second time, and the change, as a fraction of the
        // screen height, is taken off the rect's y.
        scr_tl.transform.localPosition =
            new Vector3(scr_tl.transform.localPosition.x, scr_tl.transform.localPosition.y - headerValueByTwo, scr_tl.transform.localPosition.z);
        positionDiffY -= scr_tl.transform.position.y;

        // The world-space distance is scaled to a viewport fraction before it is subtracted.
        _screenSize.y -= positionDiffY / m_screenSize.y;

        return _screenSize;
    }
}
