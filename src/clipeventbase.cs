/*
 * Drives a frame counter for an in/out clip. Each FixedUpdate raises animFrame and, unless
 * isDirectFrame is set, moves frame. While isOn, frame climbs to InFrame and holds there. Once
 * off, it either runs on to TotalFrame or winds back to -1. Subclasses supply InFrame and OutFrame
 * and pose their visuals from frame.
 */
using UnityEngine;

/// <summary>
/// クリップイベント共通処理（フレーム更新等）
/// </summary>
public class ClipEventBase : MonoBehaviour
{
    /// <summary>
    /// 現在のフレーム（-1で未起動）
    /// </summary>
	public int frame = -1;
	protected int animFrame = 0;

    /// <summary>
    /// フレームを直接指定するかどうか（自動更新しない）
    /// </summary>
    public bool isDirectFrame = false;

    /// <summary>
    /// オフかオンか
    /// </summary>
    public bool isOn;

    public virtual int InFrame
    {
        get { return 0; }
    }

    public virtual int OutFrame
    {
        get { return 0; }
    }

    public int TotalFrame
    {
        get { return InFrame + OutFrame; }
    }

	/// <summary>
	/// Mathf.Lerp clamps its t to 0 to 1, so the result holds v0 at or before f0 and v1 at or after
	/// f1. For example, ClampLerp(0, 0, 8, 0.85f, 4) = 0.425.
	/// </summary>
	protected static float ClampLerp(int f0, float v0, int f1, float v1, int f)
    {
		return Mathf.Lerp(v0, v1, (float)(f - f0) / (float)(f1 - f0));
    }

    protected virtual void FixedUpdate()
    {
		animFrame++;

        if (!isDirectFrame)
        {
            if (isOn)
            {
                // While on, frame climbs from -1 to InFrame and stays there. Switching on during
                // the exit (frame above InFrame) restarts it at 0.
                if (frame <= InFrame)
                {
                    frame = Mathf.Min(frame + 1, InFrame);
                }
                else
                {
                    frame = 0;
                }
            }
            else
            {
                // When off at or past InFrame, the exit plays on to TotalFrame and stays. When off
                // before reaching InFrame, the entrance winds back to -1.
                if (frame >= InFrame)
                {
                    frame = Mathf.Min(frame + 1, TotalFrame);
                }
                else
                {
                    frame = Mathf.Max(frame - 1, -1);
                }
            }
        }
    }
}
