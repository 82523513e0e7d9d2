using UnityEngine;

/// <summary>
/// テロップ
/// </summary>
public class Telop : MonoBehaviour
{
	/// <summary>
	/// テロップの状態
	/// </summary>
	enum Phase
	{
		/// <summary>
		/// The ticker loops Enter, Pause, Scroll, Stop, then back to Enter. Text that fits inside
		/// scrollWidth never leaves Enter.
		/// </summary>
		Enter,	// 流れていない状態
		Pause,	// 流れる前の一時停止
		Scroll,	// 流れている状態
		Stop,	// 流れた後の一時停止
	}

	/// <summary>
	/// 文字情報
	/// </summary>
	public UILabel label = null;

	/// <summary>
	/// 現在の状態
	/// </summary>
	Phase phase = Phase.Enter;

	/// <summary>
	/// 経過時間
	/// </summary>
	float phaseTime = 0.0f;

	/// <summary>
	/// テロップ表示領域
	/// </summary>
	public int scrollWidth = 560;

	/// <summary>
	/// 文字表示位置の補間
	/// </summary>
	public float enterLerp = 0.1f;

	/// <summary>
	/// 表示前に停止する時間
	/// </summary>
	public float pauseTime = 0.8f;

	/// <summary>
	/// スクロール速度
	/// </summary>
	public float scrollSpeed = 2.0f;

	/// <summary>
	/// 表示後に停止する時間
	/// </summary>
	public float stopTime = 3.0f;

	/// <summary>
	/// 文字のサイズ情報
	/// </summary>
	Vector2 messageSize = Vector2.zero;

	/// <summary>
	/// テロップ情報を更新する
	/// </summary>
	/// <param name="message">表示するメッセージ</param>
	public void SetMessage(string message)
	{
		// Restarting from x = 640 makes a new message slide in from the right edge on every call.
		label.text = message;
		label.transform.localPosition = new Vector3(640.0f, 0.0f, 0.0f);
		phase = Phase.Enter;
		// The width is measured after the text is assigned so it reflects the new message. It is
		// multiplied by the scale because the scroll checks compare it with local positions.
		messageSize = label.relativeSize * label.transform.localScale.x;
	}

	/// <summary>
	/// 起動時
	/// </summary>
	void Awake()
	{
		label.text = string.Empty;
		phase = Phase.Enter;
		// With empty text at x = 0, nothing slides in until SetMessage is called.
		label.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
	}

	/// <summary>
	/// 表示開始
	/// </summary>
	public void OnShow()
	{
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// 表示終了
	/// </summary>
	public void OnHide()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 物理更新
	/// </summary>
	void FixedUpdate()
	{
		Vector3 labelPos = label.transform.localPosition;
		switch (phase)
		{
		case Phase.Enter:
			{
				// This closes 10% of the remaining distance per fixed step, so x only approaches
				// 0. The 0.01 threshold is what ends the slide.
				labelPos.x = Mathf.Lerp(labelPos.x, 0.0f, enterLerp);
				if (labelPos.x <= 0.01f)
				{
					labelPos.x = 0.0f;

					// Scrolling starts only when the text is wider than the visible area. For
					// example, 800 wide against 560 needs 240 units of scrolling.
					if (this.messageSize.x > this.scrollWidth)
					{
						phase = Phase.Pause;
						phaseTime = 0.0f;
					}
				}
			}
			break;
		case Phase.Pause:
			{
				// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the pause is
				// counted in seconds.
				phaseTime += Time.deltaTime;
				if (phaseTime >= pauseTime)
				{
					phase = Phase.Scroll;
				}
			}
			break;
		case Phase.Scroll:
			{
				// The speed is in units per fixed step and is not scaled by time. At 2, the
				// 240-unit example takes 120 steps.
				labelPos.x -= scrollSpeed;
				// Scrolling stops once the text's right edge reaches the right edge of the area.
				if ((labelPos.x + messageSize.x) <= scrollWidth)
				{
					phase = Phase.Stop;
					phaseTime = 0.0f;
				}
			}
			break;
		case Phase.Stop:
			{
				phaseTime += Time.deltaTime;
				if (phaseTime >= stopTime)
				{
					phase = Phase.Enter;
					// The loop restarts by sliding the same text in again from the right.
					labelPos.x = 640.0f;
				}
			}
			break;
		}
		label.transform.localPosition = labelPos;
	}
}
