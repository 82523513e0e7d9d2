/*
 * Handles touch on a row of ability icons. SetCollider sizes the box collider to span the shown
 * icons. A press maps the pointer's x offset, in virtual-resolution coordinates, to a grid cell;
 * it replays that icon's animation, plays a sound, and sends the m_OnPressFunction message with
 * the icon to m_EventTarget. While dragging, entering another cell reselects it, and leaving the
 * row sends the release message. OnPress and OnDrag receive input by message name.
 */
using UnityEngine;

public class HomeAbilityIconManager : AbilityIconManager 
{
	#region constant
	// ボックスコライダーの最小サイズ
	private const float MINIMUM_SIZE = 88;
	// 配列外参照指標
	private const int INDEX_OUT_OF_RANDE = -1;
	#endregion

	#region member variable

	// タップに引っかかっているか
	private int SelectIndex{ get; set; }
	#endregion

	#region SerializeField

	[SerializeField]
	private GameObject m_EventTarget;

	[SerializeField]
	private VirtualResolution m_VR;

	[SerializeField]
	private string m_OnPressFunction;
	
	[SerializeField]
	private string m_OnReleaseFunction;

	// アイコンの高さと同じ横幅
	[SerializeField]
	private UIGrid m_Grid;

	#endregion
	
	#region event
	public void SetCollider( bool isEnable )
	{
		if (isEnable == false ) 
		{
			// コライダー非アクティブ
			GetComponent<Collider>().enabled = isEnable;
			// Disabling always takes effect, whatever AbilityCount is.
			return;
		}

		// アイコンが表示されていない場合は当たり判定をなくす
		if (AbilityCount == 0) 
		{
			GetComponent<Collider>().enabled = false;
			return;
		}

		GetComponent<Collider>().enabled = true;
		BoxCollider collider = GetComponent<BoxCollider>();
		// Example: first icon at x 0, last at x 120, icon scale 80. The collider is centred at x
		// 60 with width 120 + max(88, 80) = 208 and height 88.
		var scaleAbility = this[0].Scale;
		// コライダーの横幅と縦幅
		float width;
		float height;
		// 先頭から最終までの横幅
		var lastIconLocalPosition = this[AbilityCount - 1].LocalPosition;
		width = lastIconLocalPosition.x - this[0].LocalPosition.x;
		// コライダーの座標を決める横幅
		float xPosition = width * 0.5f;
		// 横幅をサイズから取得し、アイコンを表示する最小幅になっていなかったら設定する
		width += Mathf.Max( MINIMUM_SIZE, scaleAbility.x );
		// 移動
		collider.center = collider.center.SetX(xPosition);
		// サイズ調整
		collider.size = new Vector3( width, Mathf.Max( MINIMUM_SIZE, scaleAbility.y ), 1.0f);
	}

	private void OnChangeSelectItem(AbilityIcon icon)
	{
		// 指を放したらアクティブにする
		icon.OnSelect ();

		GlobalObject.instance.PlaySe1Shot( SeName.button_select );

		// アイテムが選択された通知
		m_EventTarget.SendMessage( m_OnPressFunction, this[SelectIndex] );
	}

	/// <summary>
	/// 掴んだ時の処理
	/// </summary>
	private void OnGrab()
	{
		// 座標をバーチャル座標に変換
		var leftTopPosition = m_VR.TransformToVirtual(transform.position);
		var pressPosition = m_VR.GetMousePosition(Input.mousePosition);
		// 押されている場所
		var diff = pressPosition.x - leftTopPosition.x;

		// 中心から左に行くほど0に近づく
		// 現在押されている座標が添え字になる
		SelectIndex = Mathf.Clamp( Mathf.RoundToInt( diff / m_Grid.cellWidth ), 0, AbilityCount - 1 );

		OnChangeSelectItem(this[SelectIndex]);
	}

	/// <summary>
	/// 指を放した時の処理
	/// </summary>
	private void OnDrop()
	{
		m_EventTarget.SendMessage( m_OnReleaseFunction );
	}
	#endregion

	#region private method
	private void OnDrag( Vector2 delta )
	{
		// 押された位置から算出したインデックス
		var index = CheckInCollider();

		// Events fire only when the pointer moves to a different cell or out of the row.
		if( index == SelectIndex ) 
		{
			// 調べたインデックスが既に使われているインデックスと同じなので処理をしない
			return;
		}

		// 新しいインデックスを記録
		SelectIndex = index;
		
		if( SelectIndex == INDEX_OUT_OF_RANDE )
		{
			// 配列外になったのでドロップ時の処理
			OnDrop();
			return;
		}

		OnChangeSelectItem(this[SelectIndex]);
	}


	/// <summary>
	/// コライダーに触れているかを調べる
	/// </summary>
	/// <returns></returns>
	private int CheckInCollider()
	{
		// 座標をバーチャル座標に変換
		// 画面的に左上
		var leftTopPosition = m_VR.TransformToVirtual(transform.position);
		var currentPosition = m_VR.GetMousePosition(Input.mousePosition);
		// 高さ
		var diff = currentPosition.y - leftTopPosition.y;
		
		// 何個分の位置か
		int yInt = Mathf.RoundToInt( diff / MINIMUM_SIZE );
		
		// 次に縦幅から要素数を割り出す
		if (yInt != 0) 
		{
			// 縦の幅がおかしいので選ばない
			return INDEX_OUT_OF_RANDE;
		}
		
		// 横幅から要素数を割り出す
		// 横幅
		var diffX = currentPosition.x - leftTopPosition.x;
		// Unlike OnGrab, this does not clamp: a cell outside 0..AbilityCount−1 returns −1, which
		// triggers the release.
		int xInt = Mathf.RoundToInt(diffX / m_Grid.cellWidth);
		
		// 0も含め（配列の添え字は0～要素数-1）
		if( xInt < 0 || xInt > AbilityCount - 1 )
		{
			return INDEX_OUT_OF_RANDE;
		}

		return xInt;
	}

	private void OnPress( bool isPressed )
	{
		// Without a receiver, presses are ignored entirely.
		if( m_EventTarget == null )
		{
			return;
		}
		if( isPressed )
		{
			OnGrab();
		}
		else
		{
			OnDrop();
		}
	}
	#endregion
}
