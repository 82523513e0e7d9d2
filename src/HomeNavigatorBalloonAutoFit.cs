/*
 * Balloon variant that resizes its background to fit whenever text is set.
 */
using UnityEngine;

public class HomeNavigatorBalloonAutoFit : HomeNavigatorBalloon
{
    /// <summary>
    /// 吹き出しテキスト設定
    /// </summary>
    public override void SetText(string naviBalloon)
    {
        base.SetText(naviBalloon);
        AutoFit();
    }
}
