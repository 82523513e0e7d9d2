/*
 * Animates a target transform and a set of widget alphas between hidden and shown, driven by one
 * phase value that runs from 0 to 1 + delay. Start records the original position, scale and alphas
 * once. SetOn, SetOnImmediate, SetStartIn, SetStartOut and the isOn setter choose a direction and
 * set isActive. LateUpdate then moves phase each frame until it reaches either end, clears
 * isActive and calls callWhenTweenIn or callWhenTweenOut.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tween
/// </summary>
public class Tween : MonoBehaviour
{
	public enum Type
	{
		Fix,	// 固定
		Left,	// 左開け
		Right,	// 右開け
		Top,	// 上開け
		Bottom,	// 下開け
		ScaleDec,	// 縮小
		Same,	// 入るときと同じ
		ScaleInc,	// 拡大しつつ表示
	}

	/// <summary>
	/// Only the showing direction is capped by this factor; with speed 0.05 a single frame advances
	/// phase by at most 0.0875.
	/// </summary>
	private const float maxStep = 1.75f;
	public int id;
	private bool isStart;
	/// <summary>
	/// 特定条件でのみアクティブにしたいオブジェクトをTweenで管理するとき、isOnを直接いじって状態を更新するため、inactive objectも毎度更新する。
	/// </summary>
	public bool isAlive { get { return IsActive || _isOn; } }
	public bool isAutoColors;
	public bool isAutoPanelEnable = true;
	[SerializeField]
	private List<UIWidget> targetColors = new List<UIWidget>();
	public Type type = Type.Right;
	public Type outType = Type.Same;
	[SerializeField]
	private Transform targetTransform;
	public float delay;
	public float speed = 0.05f;
	public bool isSelected = false;			//	選択中状態
	public bool isBothDelay = true;

	/// <summary>
	/// tweenオブジェクトが最初に呼ばれたのかどうか。SetOnなどをしているが最初に呼ばれたのかどうかの判定は不可能だったので
	/// </summary>
	private bool isFirst = true;
	/// <summary>
	/// GameObjectのSetActiveで非アクティブになるようにしたとしても、
	/// Tweenが動き終わるまではLateUpdateを呼んでほしい→SetActiveはTween終了時までtrueのままにしたい。
	/// </summary>
	[SerializeField]
	private bool isActive = true;
	private bool _isOn;
	[SerializeField]
	private float phase;

	/// <summary>
	/// トゥイーン完了直後に呼ぶデリゲート
	/// </summary>
	public System.Action callWhenTweenOut;
	public System.Action callWhenTweenIn;

	public bool IsActive
	{
		get
		{
			if(!isStart) return false;
			// Reports false until Start has run, and while the target is inactive in the
			// hierarchy, whatever the isActive field holds.
			if ( !targetTransform.gameObject.activeInHierarchy ) return false;
			return isActive;
		}
	}

	private List<float> orgAlphas = new List<float>();
	private Vector3 orgPosition;
	private Vector3 orgScale;
	/// <summary>
	/// Indexed by (int)Type. Left, Right, Top and Bottom start 1000 units off in their direction,
	/// and every other type has no offset.
	/// </summary>
	private static Vector3[] targetPositons = new Vector3[]{
		new Vector3(0f,0f,0f),
		new Vector3(-1000f,0f,0f),
		new Vector3(1000f,0f,0f),
		new Vector3(0f,1000f,0f),
		new Vector3(0f,-1000f,0f),

		new Vector3(0f,0f,0f),
		new Vector3(0f,0f,0f),
		new Vector3(0f,0f,0f),
	};

	/// <summary>
	/// 初期化（二度目以降の呼び出しでは何もしない）
	/// </summary>
	void Start()
	{
		if ( isStart ) return;
		isStart = true;
		StoreTransform();
		StoreAlpha();
	}

	/// <summary>
	/// メインの処理
	/// </summary>
	void LateUpdate()
	{
		if (isActive)
		{
			// Scales speed by the frame time measured in target frames: at a 60 target and a 1/60
			// s frame, step equals speed.
			float step = speed * (Time.deltaTime * Application.targetFrameRate);
			if ( _isOn )
			{
				step = Mathf.Min(step, speed * maxStep);
			}
			else
			{
				step = Mathf.Max(-step, -step * maxStep);
			}
			phase += step;
			phase = Mathf.Clamp(phase, 0,1f + delay);
			// Reaching either end stops the animation, because LateUpdate does nothing while
			// isActive is false.
			bool isFinish = Mathf.Approximately(phase, 0f) || Mathf.Approximately(phase, 1f + delay);
			isActive = isFinish == false;

			// While showing, the first delay of phase keeps value at 0. With delay 0.5 and phase
			// 0.25, value is clamp01(-0.25) = 0. When hiding with isBothDelay, value stays at 1
			// until phase drops below 1, so the delay comes first in both directions.
			float value = Mathf.Clamp01( ( isBothDelay && _isOn == false ) ? phase : phase - delay);
			Type useType = (_isOn == false && outType != Type.Same) ? outType : type;
			Transform targetTransform = this.targetTransform;

			if (useType == Type.ScaleDec || isSelected)
			{
				// ScaleDec starts at orgScale + 1 when value is 0 and reaches orgScale when value
				// is 1.
				targetTransform.localScale = new Vector3(orgScale.x + (1f - value), orgScale.y + (1f - value), orgScale.z);
			}
			else if (useType == Type.ScaleInc)
			{
				targetTransform.localScale = new Vector3(orgScale.x * Mathf.Max(0.01f, value), orgScale.y * Mathf.Max(0.01f, value), orgScale.z);
			}
			else
			{
				targetTransform.localScale = orgScale;
			}

			if (!isSelected)
			{
				// The offset shrinks with the square of the remaining distance. Value 0.5 leaves a
				// quarter, so a Right tween sits 250 units right of orgPosition.
				targetTransform.localPosition = orgPosition + targetPositons[(int)useType] * ((1f - value) * (1f - value));
			}
			else
			{
				targetTransform.localPosition = orgPosition;
			}

			float alpha = value * value;
			for (int i = 0; i < targetColors.Count; i++)
			{
				targetColors[i].alpha = orgAlphas[i] * alpha;
			}

			// 開いた場合と閉じた場合それぞれのデリゲートを呼ぶ
			if (isActive == false)
			{
				isSelected = false;
				if (value == 0)
				{
					// After hiding, parks the target 2000 units left of its original position.
					this.targetTransform.localPosition = this.orgPosition + targetPositons[(int)Type.Left] * 2f;
					if (callWhenTweenOut != null) callWhenTweenOut();
				}
				else
				{
					if (callWhenTweenIn != null) callWhenTweenIn();
				}
			}
		}
	}

	public void SetOnImmediate(bool isOn)
	{
		Start();
		isActive = true;
		this._isOn = isOn;
		// Jumps phase to its end value, then runs LateUpdate once so the final pose and callback
		// apply without waiting a frame.
		this.phase = isOn == false ? 0f : 1f + delay;
		LateUpdate();
	}

	public void SetOn(bool isOn)
	{
		this.isActive = true;
		this._isOn = isOn;
		this.phase = isOn == false ? 0f : 1f + delay;
	}


	public void SetStartOut(Type type)
	{
		isActive = true;
		this._isOn = false;
		this.phase = 1f + delay;
		this.outType = type;
	}

	public void SetStartIn(Type type)
	{
		isActive = true;
		this._isOn = true;
		this.phase = 0f;
		this.type = type;
	}

	public bool isOn
	{
		get
		{
			return _isOn;
		}
		set
		{
			// isFirst makes the first assignment always reactivate the tween, even when the value
			// is unchanged.
			if (this._isOn != value || isFirst)
			{
				isFirst = false;
				this._isOn = value;
				this.isActive = true;
			}
		}
	}

	void StoreTransform()
	{
		if ( targetTransform == null )
		{
			targetTransform = this.transform;
		}
		orgPosition = targetTransform.localPosition;
		orgScale = targetTransform.localScale;
	}

	public void WriteOrgPositionX(float x)
	{
		orgPosition.x = x;
	}
	public void WriteOrgPositionY(float y)
	{
		orgPosition.y = y;
	}
	public void WriteOrgPositionZ(float z)
	{
		orgPosition.z = z;
	}

	public void WriteOrgScaleY(float y)
	{
		orgScale.y = y;
	}

	void StoreAlpha()
	{
		if ( isAutoColors )
		{
			targetColors.AddRange(GetComponentsInChildren<UILabel>());
			targetColors.AddRange(GetComponentsInChildren<UISprite>());
			targetColors.AddRange(GetComponentsInChildren<UITexture>());
		}
		foreach (var tc in targetColors)
			orgAlphas.Add(tc.color.a);
	}

	[ContextMenu("ON")]
	void DebugOn()
	{
		SetStartIn(type);
	}

	[ContextMenu("OFF")]
	void DebugOff()
	{
		SetStartOut(outType);
	}
}
