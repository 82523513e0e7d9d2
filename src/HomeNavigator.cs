/*
 * Shows and hides a navigator panel by switching its Tween component's isOn flag, and drives a
 * speech balloon inside it through HomeNavigatorBalloon. When the tween finishes tweening in, the
 * Tween calls TweenInBalloon, so the balloon animates in after the panel has arrived. Show
 * requests are ignored while a tutorial is running. isShow records the last requested state, and
 * Start copies it into the tween. Because of ExecuteInEditMode, Awake and Start also run in the
 * editor.
 */
using UnityEngine;

/// <summary>
/// インターホンのような表示するやつ
/// </summary>
[ExecuteInEditMode]
public class HomeNavigator : MonoBehaviour
{
	[SerializeField]
	private UISprite                   m_NaviSprite;
  [SerializeField]
  private HomeNavigatorBalloon       m_NaviBalloon;

  private bool                       isShow = false;

  public Tween                       tween = null;

  void Awake()
  {
    // This uses a local variable, not the tween field; it only registers the balloon callback, and
    // the field is assigned later in Start.
    Tween tween = GetComponent<Tween>();
    tween.callWhenTweenIn = TweenInBalloon;
  }

  /// <summary>
  /// すたーと
  /// </summary>
  void Start()
  {
    tween = GetComponent<Tween>();
    // isShow is still false at this point unless OnShow ran before Start, so the panel normally
    // starts hidden.
    tween.isOn = isShow;
  }

  /// <summary>
  /// ナビを表示します
  /// </summary>
  public void OnShow()
  {
    // TutorialController.isReady is checked first so that instance is read only after the
    // controller is ready.
    if (TutorialController.isReady && TutorialController.instance.isTutorial)
    {
      return;
    }
    isShow = true;
    // This only acts on the off-to-on transition: the balloon is hidden now and tweens in later
    // through the callback set in Awake. A repeated OnShow while already on leaves the balloon as
    // it is.
    if (tween != null && !tween.isOn)
    {
      tween.isOn = true;
      m_NaviBalloon.DispBalloon(false);
    }
  }

  /// <summary>
  /// ナビを隠します
  /// </summary>
  public void OnHide()
  {
    // The balloon is hidden before the panel tweens out, so it does not linger while the panel
    // leaves.
    m_NaviBalloon.DispBalloon(false);
    isShow = false;
    if (tween != null)
    {
      tween.isOn = false;
    }
  }
  
  /// <summary>
  /// バルーンを表示します
  /// </summary>
  public void TweenInBalloon()
  {
    m_NaviBalloon.BegineTween();
  }

  /// <summary>
  /// バルーンを隠します
  /// </summary>
  public void TweenOutBalloon()
  {
    m_NaviBalloon.FinishTween();
  }

  /// <summary>
  /// テキストを設定
  /// </summary>
  public void SetText(string text)
  {
    m_NaviBalloon.SetText(text);
  }

  /// <summary>
  /// 表示のオンオフ
  /// </summary>
  public void OnChangeDisplay(bool isDisp)
  {
    if (isDisp)
    {
      OnShow();
    }
    else
    {
      OnHide();
    }
  }

  /// <summary>
  /// バルーン表示を切る
  /// </summary>
  public void OnBalloonHide()
  {
    m_NaviBalloon.DispBalloon(false);
  }
}
