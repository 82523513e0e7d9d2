/*
 * Puts an object back to a serialized starting state so an effect can be replayed. Initialize
 * optionally activates it, removes its running iTween components, and restores local position,
 * rotation, scale and the colour of its UISprite or UITexture. The other public methods switch the
 * sprite's enabled flag or the object's active state only when it differs from the requested one.
 */
using UnityEngine;

/// <summary>
/// 原点戻しスクリプト
/// </summary>
public class EffectReseter : MonoBehaviour
{
    /// <summary> アクティブフラグ </summary>
    [SerializeField]
    private bool m_initializeSetActive = true;

    /// <summary> 初期ポジション </summary>
    [SerializeField]
    Vector3 m_initPosition = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary> 初期回転 </summary>
    [SerializeField]
    Vector3 m_initRotation = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary> 初期スケール </summary>
    [SerializeField]
    Vector3 m_initScale = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary> 初期色 </summary>
    [SerializeField]
    Color m_initColor = new Vector4(1, 1, 1, 1);

    //============================================================
    //<T>初期化処理</T>
    //<P>ポジション、回転、スケール、色、アニメーション、iTweenを初期化</P>
    //============================================================
    public void Initialize()
    {
        // When the flag is cleared, an inactive object stays inactive and is only reset.
        if (m_initializeSetActive)
        {
            gameObject.SetActive(true);
        }

        // Only iTween components on this object are removed, not those on its children; Unity
        // carries out Destroy at the end of the frame.
        iTween[] twList = GetComponents<iTween>();
        for (int i = twList.Length - 1; i >= 0; i--)
        {
            Destroy(twList[i]);
        }

        transform.localPosition = m_initPosition;
        // Rotation is stored as Euler angles in degrees, e.g. (0, 0, 90) turns the object a
        // quarter turn about Z.
        transform.localRotation = Quaternion.Euler(m_initRotation);
        transform.localScale = m_initScale;

        // An object with neither UI component keeps its colour; a sprite takes priority over a
        // texture when both are present.
        if (GetComponent<UISprite>() == null &&
            GetComponent<UITexture>() == null)
        {
            return;
        }

        if (GetComponent<UISprite>() != null)
        {
            GetComponent<UISprite>().color = m_initColor;
        }
        else
        {
            GetComponent<UITexture>().color = m_initColor;
        }
        
    }

    //============================================================
    //<T>エフェクト制御</T>
    //<P>任意でスプライトのEnableをTrueにする</P>
    //============================================================
    public void SpriteEnable()
    {
        // Requires a UISprite on this object, as does SpriteDisable.
        if (GetComponent<UISprite>().enabled == false)
        {
            GetComponent<UISprite>().enabled = true;
        }
    }

    //============================================================
    //<T>エフェクト制御</T>
    //<P>任意でスプライトのEnableをFalseにする</P>
    //============================================================
    public void SpriteDisable()
    {
        if (GetComponent<UISprite>().enabled == true)
        {
            GetComponent<UISprite>().enabled = false;
        }
    }

    //============================================================
    //<T>エフェクト制御</T>
    //<P>任意でゲームオブジェクトをアクティブにする</P>
    //============================================================
    public void OnActive()
    {
        if (this.gameObject.activeSelf == false)
        {
            this.gameObject.SetActive(true);
        }
    }

    //============================================================
    //<T>エフェクト制御</T>
    //<P>任意でゲームオブジェクトを非アクティブにする</P>
    //============================================================
    public void OffActive()
    {
        if (this.gameObject.activeSelf == true)
        {
            this.gameObject.SetActive(false);
        }
    }
}
