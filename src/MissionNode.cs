/*
 * Positions one pooled node under the mission guide and slides it into place with a TweenPosition.
 * Initialize must run before BeginTween: it sets the target from the map coordinates and places
 * the start point beside the target, offset horizontally. BeginTween then restarts the tween from
 * that start point.
 */
using UnityEngine;

/// <summary>
/// ミッションガイド下のノード
/// </summary>
public class MissionNode : CYSAREX.DataObjectPool
{
  [SerializeField]
  private UISprite     m_NodeSprite;
  [SerializeField]
  private TweenPosition m_TweenPosition;

  /// <summary>
  /// 座標などのデータを設定
  /// </summary>
  public void Initialize(Vector2 mapPosition, Vector2 basePosition, Vector2 uiSize, float virtualWidth)
  {
    // トゥイーン動作の設定
    m_TweenPosition.to = new Vector3(basePosition.x + mapPosition.x * uiSize.x, 
                                     basePosition.y + mapPosition.y * uiSize.y);

    // The node comes in from the side matching the sign of mapPosition.x, and a value of exactly 0
    // counts as the left side. Example: x=0.3, sprite scale.x 100 and virtualWidth 640 give offset
    // 0.6*100 + 0.5*640 = 380, so the node starts 380 units right of its target.
    float   direction   = (mapPosition.x > 0.0f) ? 1.0f : -1.0f;
    float   offset      = direction * m_NodeSprite.transform.localScale.x * 0.6f + direction * virtualWidth * 0.5f;

    m_TweenPosition.from = m_TweenPosition.to;
    m_TweenPosition.from.x += offset;
  }

  /// <summary>
  /// ノードの表示を始める
  /// </summary>
  public void BeginTween()
  {
    // ResetStart and Reset rewind the tween so a reused node plays again from its offset start
    // rather than from where it last stopped.
    m_TweenPosition.ResetStart();
    m_TweenPosition.Reset();
    m_TweenPosition.Play(true);
  }
}
