/*
 * Represents one numbered page marker on the world map and derives from DataObjectPool. SetPageId
 * stores the id in SeqId and shows it counting from one. Select and Deselect switch the label
 * colour between yellow and white and toggle the highlight sprite.
 */
using UnityEngine;
using CYSAREX;

/// <summary>
/// ワールドマップに表示する座標などを管理するデータマネージャー
/// </summary>
public class HMWorldMarker : DataObjectPool
{
	[SerializeField]
	UILabel m_MarkerLabel;

    [SerializeField]
    UISprite m_SelectSprite;

    /// <summary>
    /// マーカーの表示位置
    /// </summary>
    public Vector3 LocalPosition
    {
        set
        {
            this.transform.localPosition = value;
        }
    }

    /// <summary>
    /// マーカーの表示位置のx座標を指定する
    /// </summary>
    public void SetPosition(float x)
    {
        // Only x changes; y and z keep their current values.
        this.transform.localPosition = new Vector3(x, this.transform.localPosition.y, this.transform.localPosition.z);
    }

    Color[] labelColors = { new Color(1.0f, 1.0f, 1.0f), new Color(1.0f, 1.0f, 0.0f) };

    public void Select()
    {
        m_MarkerLabel.color = labelColors[1];
        m_SelectSprite.gameObject.SetActive(true);
    }

    public void Deselect()
    {
        m_MarkerLabel.color = labelColors[0];
        m_SelectSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// 表示状態のページ id をセットする
    /// </summary>
    public void SetPageId(int pageId)
    {
        SeqId = pageId;

        // Page ids start at 0, so page 0 is labelled 1.
        m_MarkerLabel.text = (pageId + 1).ToString();
    }

    public void OnUse(int pageId)
    {
    }

    public void OnUnUse()
	{
	}
}
