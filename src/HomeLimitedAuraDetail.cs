/*
 * Popup showing a unit's limited-aura details. OnShow activates it, fills the battle and arena
 * explanations and the limit-point text, stretches the background to fit the table's content,
 * starts the tween in, and places the popup near the pointer. OnHide turns the tween off and
 * deactivates the object when the tween-out callback fires. The background sprite's local scale
 * serves as the window size for both resizing and placement.
 */
using UnityEngine;

public class HomeLimitedAuraDetail : MonoBehaviour
{
	private const float SPACE_HEIGHT = 15f;
	#region SerializeField
	[SerializeField]
	Tween m_Tween;
	
	[SerializeField]
	UISprite m_BgSprite;
	[SerializeField]
	UILabel m_ExplainLabel;
	[SerializeField]
	UITable m_UITable;
	[SerializeField]
	LimitExplain m_BattleExplain;
	[SerializeField]
	LimitExplain m_ArenaExplain;
	
	[SerializeField]
	UILabel m_LevelLabel;
	[SerializeField]
	UILabel m_LimitPointLabel;
	[SerializeField]
	UILabel m_NextLevelLabel;
	[SerializeField]
	UILabel m_EndItemRoot;
	#endregion SerializeField
	#region MonoBehaviour
	private void Awake()
	{
		m_Tween.SetOnImmediate( false );
		transform.localScale = Vector3.one;
	}
	#endregion MonoBehaviour
	#region public
	public void OnShow( MemberInfo memberInfo, Vector3 mousePosition )
	{
		gameObject.SetActive( true );
		SetInfo( memberInfo );
		// Resizing must follow SetInfo, whose UITable.Reposition sets the positions the height is
		// measured from.
		ResizeWindow();
		m_Tween.SetStartIn( m_Tween.type );
		Reposition( mousePosition );
	}
	public void OnHide()
	{
		m_Tween.isOn = false;
		m_Tween.callWhenTweenOut = () => { 
			gameObject.SetActive( false );
			};
	}

	void SetActive( bool isActive )
	{
		gameObject.SetActive( isActive );
	}
	#endregion public
	#region private
	void SetInfo( MemberInfo memberInfo )
	{
		GlobalObject go = GlobalObject.instance;
		Unit unit = go.GetUnit( memberInfo.unitId );
		LimitedAura limitedAura = null;
		// オーラカードは現状ラブレターしか実装されていないので、問題ないが、今後複数設定される時に、条件が複雑になる可能性があるようの作りこむ必要がある。
		if( unit.limitedAuraIdArena == unit.limitedAuraIdBattle )
		{
			// When both modes share one aura, a single explanation covers all modes with its
			// condition hidden, and the arena block is disabled.
			limitedAura = m_BattleExplain.SetMember( memberInfo, LimitPlateBase.Attr.All );
			m_BattleExplain.ShowCondition( false );
			m_ArenaExplain.SetEnable( false );
		}
		else
		{
			limitedAura = m_BattleExplain.SetMember( memberInfo, LimitPlateBase.Attr.Battle );
			m_BattleExplain.ShowCondition( true );
			m_ArenaExplain.SetMember( memberInfo, LimitPlateBase.Attr.Arena );
		}
		// Example: lpt 120 with maxLimitPoint 100 shows 100, followed by the max-level title when
		// the aura is terminated.
		int lpt = Mathf.Min( memberInfo.lpt, go.playerParamInfo.maxLimitPoint);
		string maxLevel = string.Empty;
		if( limitedAura != null &&
			limitedAura.IsTerminated() )
		{
			maxLevel = go.homeStringList.GetString( HomeLimitedAuraEnum.Title_MaxLevel );
		}
		m_LimitPointLabel.text = string.Format("{0} {1}", lpt, maxLevel);
		
		m_UITable.Reposition();
	}
	void ResizeWindow()
	{
		Transform current = m_EndItemRoot.transform;
		float endHeight = 0f;
		// Sums localPosition.y from the end item up through each parent, including the table
		// itself, stopping at the table or at the root if the table is never reached.
		while( current != null )
		{
			endHeight += current.transform.localPosition.y;
			if( current == m_UITable.transform )
			{
				break;
			}
			current = current.transform.parent;
		}
		float bgHeight = m_BgSprite.transform.localPosition.y;
		
		// Example: endHeight -200 and background y -10 give 190 + 15 = 205 as the background's Y
		// scale.
		bgHeight = Mathf.Abs( endHeight - bgHeight ) + SPACE_HEIGHT;
		
		m_BgSprite.transform.localScale = m_BgSprite.transform.localScale.SetY( bgHeight );
	}
	void Reposition( Vector3 mousePosition )
	{
		const float WIDTH = 640f;
		float width = WidthWindow * 0.5f;
		float height = HeightWindow;
		// x keeps the right edge within 640; for example, width 300 and mouse x 500 give min(650,
		// 490) = 490. y sits above the pointer, clamped between -876 + height and 0.
		float x = Mathf.Min( mousePosition.x + width, WIDTH-width );
		float y = Mathf.Clamp( mousePosition.y + height * 2 + SPACE_HEIGHT, -876+height, 0f );
		m_Tween.WriteOrgPositionX( x );
		m_Tween.WriteOrgPositionY( y );
	}
	public float WidthWindow
	{
		get{ return m_BgSprite.transform.localScale.x ;}
	}
	public float HeightWindow
	{
		get{ return m_BgSprite.transform.localScale.y ;}
	}
	#endregion private
}
