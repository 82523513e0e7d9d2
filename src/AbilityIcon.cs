/*
 * Shows one ability slot: a main icon, a rarity mark split into a tens sprite (upper) and a units
 * sprite (lower), a frame, and an activation-condition badge. The icon is then tinted by whether
 * the ability is learned. The public SetAbility fills the sprites from the AbilitySkill first and
 * then calls SetLearn, which reads the stored skill's frame data, so that order must hold. Eject
 * hides the sprites and drops the stored skill. The once and onceCount pair lets repeated
 * SetAbility calls keep the alpha-tween state set by the first call.
 */
using UnityEngine;

public class AbilityIcon : MonoBehaviour 
{
	#region constant value for SerializeField
	// 習得済みの場合のアイコンの色
	private static readonly Color COLOR_LEARN = Color.white;
	// 未取得の場合のアイコンの色
	private static readonly Color COLOR_NOT_LEARN = Color.gray;
	#endregion

	#region SerializeField
	// アイコン
	[SerializeField] private UISprite m_Icon;
	// レアアイコン
	[SerializeField] private UISprite m_RareIconLow;
	[SerializeField] private UISprite m_RareIconHigh;
	// アビリティ発動条件アイコン
	[SerializeField] private UISprite m_Condition;
	// フレーム
	[SerializeField] private UISprite m_Frame;
	#endregion

	// アビリティデータ
	private AbilitySkill m_AbilitySkill;

	/// タッチしたときのアニメーション
	[SerializeField] private TweenPosition m_Tween;

	#region event
	/// <summary>
	/// アビリティの表示をリセットする。
	/// </summary>
	public void Eject()
	{
		// Eject only delegates to ResetAbility, so a subclass that overrides ResetAbility changes
		// what Eject clears.
		ResetAbility();
	}

	/// <summary>
	/// abilitySkill must be non-null, because the private overload reads its fields straight away.
	/// alpha scales only the condition badge's opacity.
	/// </summary>
	public virtual void SetAbility( AbilitySkill abilitySkill, bool isLearn, float alpha = 1.0f )
	{
		SetAbility( abilitySkill );
		SetLearn( isLearn, alpha );
	}

	// アビリティをリセット
	protected virtual void ResetAbility()
	{
		// With no stored skill, GetName and GetExplanation return empty strings.
		m_AbilitySkill = null;

		// アイコンの初期化
		ResetIcon();
		ResetRareIcon();
		ResetFrame();
		ReSetCondition();
	}

	/// <summary>
	/// Requires a TweenAlpha on the same GameObject as component; it is rewound before being
	/// enabled or disabled below.
	/// </summary>
	private void ResetTweenAlpha( Component component )
	{
		var tween = component.GetComponent<TweenAlpha>();
		tween.Reset();
	}

	private void EnableTweenAlpha( Component component, bool enable )
	{
		var tween = component.GetComponent<TweenAlpha>();
		tween.enabled = enable;

		// アルファをいじってもこのゲームオブジェクトを再表示するとなぜか初期値に戻される・・・
		// 下記のやり方で再表示したら初期値に戻らないのでこのやり方を採用。
		tween.gameObject.SetActive( false );
		tween.gameObject.SetActive( true );
	}

	/// <summary>
	/// When true, the TweenAlpha reset and enable in SetAbility run only while onceCount is still
	/// zero.
	/// </summary>
	private bool once = false;

	public void SetOnce( bool flg )
	{
		once = flg;
	}

	/// <summary>
	/// Counts SetAbility calls made while once is true; no shown code resets it.
	/// </summary>
	private int onceCount = 0;

	#region private method

	// アビリティを更新
	private void SetAbility( AbilitySkill abilitySkill )
	{
		m_AbilitySkill = abilitySkill;

		// アイコン名を取得
		var name = AbilitySkillAssist.GetIconSpriteMainName( (AbilitySkillAssist.IconType)abilitySkill.iconType );
		// アイコンの設定
		SetIcon( name );
		// レアアイコンの設定
		SetRareIcon( abilitySkill.iconLevel );
		// フレームの設定
		SetFrame( abilitySkill.frameType );
		// アビリティ発動条件アイコンの設定
		SetCondition( abilitySkill.condition );

		// Any positive condition value turns the alpha tweens on for the condition and rarity
		// sprites; a condition of 0 leaves them disabled.
		var active = abilitySkill.condition > 0;

		// 習得済みかどうか
		// 前回の演出から引き継いでいる場合はリセットしない
		if( m_Condition != null ) 
		{
			// If once is false, the tweens are reset on every call. If once is true, they are
			// reset only on the first call: onceCount is 0 on that call and 1 after it, so later
			// calls keep the running tween state.
			if( !once || ( once && onceCount == 0 ) )
			{
				ResetTweenAlpha ( m_Condition );
				ResetTweenAlpha ( m_RareIconLow);
				ResetTweenAlpha ( m_RareIconHigh );

				EnableTweenAlpha ( m_Condition, active );
				EnableTweenAlpha ( m_RareIconLow, active );
				EnableTweenAlpha ( m_RareIconHigh, active );
			}
		}

		if( once )
		{
			onceCount ++;
		}
	}

	/// <summary>
	/// 習得状態に合わせて色をセット
	/// </summary>
	private void SetLearn( bool isLearn, float alpha )
	{			
		// アイコンの色セット
		m_Icon.color = isLearn ? COLOR_LEARN : COLOR_NOT_LEARN;
		
		// 条件アイコン
		if( m_Condition != null ) 
		{
			// Condition badge colour: white if learned, gray if not, then its alpha is multiplied
			// by alpha. For example, not learned with alpha 0.5 gives gray at half opacity.
			Color tempColor = new Color(0, 0, 0, 0);

			if (isLearn) 
			{
				tempColor = COLOR_LEARN;
			}
			else 
			{
				tempColor = COLOR_NOT_LEARN;
			}

			// アルファをDefaultから変更する場合
			tempColor.a *= alpha;

			// 条件アイコン色セット
			m_Condition.color = tempColor;
		}
		
		// フレームアイコン色セット
		if( isLearn ) 
		{
			// 習得色
			if ( m_Frame != null ) 
			{
				// A learned frame gets the full colour for its frame type from AbilitySkillAssist.
				var color = AbilitySkillAssist.GetFrameColor( m_AbilitySkill.frameType );
				m_Frame.color = color;
			}
		} 
		else 
		{
			// 未習得色
			if ( m_Frame != null ) 
			{
				if ( m_AbilitySkill.HasFrameType ) 
				{
					// アイコンタイプのない先頭以外。
					var color = AbilitySkillAssist.GetFrameColor( m_AbilitySkill.frameType );
					// An unlearned frame keeps its frame-type hue at half alpha; a skill without a
					// frame type gets a plain gray frame instead.
					color.a = 0.5f;
					m_Frame.color = color;
				} 
				else 
				{
					// アイコンタイプが先頭の場合はアイコンに外枠がない。
					m_Frame.color = COLOR_NOT_LEARN;
				}
			}
		}
	}

	/// <summary>
	/// レアアイコンの表示をリセットする
	/// </summary>
	private void ResetRareIcon()
	{
		// レアアイコン(下段)の表示をリセット
		m_RareIconLow.enabled = false;

		// レアアイコン(上段)の表示をリセット
		m_RareIconHigh.enabled = false;
	}

	/// <summary>
	/// レアアイコンの表示をセットする
	/// </summary>
	private void SetRareIcon(int iconLevel)
	{
		// iconLevel is split into tens and units. With 23, the upper sprite comes from
		// GetIconSpriteRareName(2, true) and the lower from (3, false). With 7, the upper row is
		// hidden and the lower uses (7, true), because no upper sprite was set.
		string rareSpriteName;
		
		// レアアイコンが上段[★１０] 下段[★１]に表示しているので
		// それぞれ割った数と余り数を求め、それぞれにセットする

		// 上段のレアアイコン指定があるかどうかのフラグ
		var useHighRareIcon = false;

		// レアアイコン（上段)にレア度をセット
		if (iconLevel >= 10)
		{
			// The second argument true asks for the upper-row sprite for the tens digit.
			rareSpriteName = AbilitySkillAssist.GetIconSpriteRareName(iconLevel / 10, true);
			// 上段レアアイコン画像指定あり
			if (string.IsNullOrEmpty(rareSpriteName) == false)
			{
				//レアアイコン（上段)にレア度を設定
				m_RareIconHigh.enabled = true;
				m_RareIconHigh.spriteName = rareSpriteName;
				
				//上段のレアアイコン指定あり
				useHighRareIcon = true;
			}
		}

		// Hides the upper row when iconLevel is below 10 or when the tens lookup returned null or
		// empty.
		if (useHighRareIcon == false)
		{
			// 同じアイコン画像だと上段に表示されてしまうので、非表示にする
			m_RareIconHigh.enabled = false;
		}

		//レアアイコン（下段）にレア度をセット
		rareSpriteName = AbilitySkillAssist.GetIconSpriteRareName(iconLevel % 10, !useHighRareIcon);
		// アイコン画像指定あり
		if (string.IsNullOrEmpty(rareSpriteName) == false)
		{
			// レアアイコン（下段）のレア度を設定
			// 状態をアクティブに
			m_RareIconLow.enabled = true;
			m_RareIconLow.spriteName = rareSpriteName;
		}
		else
		{
			// If the units lookup returns null or empty, the lower row stays hidden.
			m_RareIconLow.enabled = false;
		}

		return;
	}

	/// <summary>
	/// アイコンの初期化
	/// </summary>
	private void ResetIcon()
	{
		// IsEnable reads this flag, so after Eject the icon reports itself as not enabled.
		m_Icon.enabled = false;
	}
	
	/// <summary>
	/// アイコンを設定する
	/// </summary>
	private void SetIcon( string spriteName )
	{
		m_Icon.enabled = true;
		m_Icon.spriteName = spriteName;
	}
	
	/// <summary>
	/// フレームを設定する
	/// </summary>
	private void SetFrame( int frameType )
	{
		// m_Frame and m_Condition may be unassigned, so every access to them is null-guarded.
		// m_Icon and the rarity sprites are used without such checks.
		if( m_Frame != null ) 
		{
			// フレーム画像表示
			m_Frame.enabled = true;
			// 色
			m_Frame.color = AbilitySkillAssist.GetFrameColor( frameType );
			// スプライト
			m_Frame.spriteName = AbilitySkillAssist.GetFrameSpriteName( frameType );
		}
	}
	
	/// <summary>
	/// フレームを初期化
	/// </summary>
	private void ResetFrame()
	{
		if( m_Frame != null ) 
		{
			// フレーム画像非表示
			m_Frame.enabled = false;
		}
	}
	
	/// <summary>
	/// アビリティ発動条件を設定する
	/// </summary>
	private void SetCondition( int condition )
	{
		if( m_Condition != null ) 
		{
			// 発動条件画像表示
			if( condition > (int)AbilitySkillAssist.Condition.None )
			{
				m_Condition.enabled = true;
				// A condition value above Condition.None picks the badge sprite through an enum
				// cast; values at or below None hide the badge.
				m_Condition.spriteName = AbilitySkillAssist.GetConditionSpriteName( (AbilitySkillAssist.Condition)condition );
			}
			else
			{
				m_Condition.enabled = false;
			}			
		}
	}
	
	/// <summary>
	/// アビリティ発動条件の初期化
	/// </summary>
	private void ReSetCondition()
	{
		if( m_Condition != null ) 
		{
			// 発動条件画像非表示
			m_Condition.enabled = false;
		}
	}
	
	#endregion

	public string GetName()
	{
		if( m_AbilitySkill == null )
		{
			return string.Empty;
		}

		return m_AbilitySkill.nameJP;
	}

	public string GetExplanation()
	{
		if( m_AbilitySkill == null )
		{
			return string.Empty;
		}

		return m_AbilitySkill.explanation;
	}

	/// <summary>
	/// 選択された時の処理
	/// </summary>
	public void OnSelect()
	{
		// Reset, then ResetStart, then Play(true) replays the touch animation from its start on
		// each selection.
		m_Tween.Reset();
		m_Tween.ResetStart();
		m_Tween.Play( true );
	}

	public void OnUnSelect()
	{
	}

	#endregion

	#region attribute
	/// <summary>
	/// このインスタンス生成されているかどうか
	/// </summary>
	public bool IsEnable
	{
		get
		{
			// 表示のオンオフ＝このクラスのインスタンスが有効かどうかのチェック
			return m_Icon.enabled;
		}
	}

	public Vector3 LocalPosition
	{
		get
		{
			return transform.localPosition;
		}
	}

	public Vector3 Scale
	{
		get
		{
			// The manager uses this local scale of the icon sprite as the icon's size when it
			// sizes its collider.
			return m_Icon.transform.localScale;
		}
	}
	#endregion
}
