/*
 * Dialog for picking a sub-deck member to swap in for a defender. Initialize builds one icon per
 * valid member once. Each Open then reuses that pool: it shows as many icons as the current valid
 * list, hides the rest, selects the first entry and greys out entries that would double a
 * character. Select keeps the OK button, the highlight, the preview icon and the info dialog in
 * step with the chosen entry. OK opens a confirm dialog, and Yes hands the choice to the manager.
 * Colliders stay disabled while the confirm dialog is up or the dialog is tweening out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class SubDeckDialog : MonoBehaviour
{
	[SerializeField] protected Tween m_Tween;

	[SerializeField]
	Transform m_SubDeckIconRoot;
	/// <summary>
	/// Icon pool built in Initialize and reused by Open, which indexes it by position in the
	/// valid-member list, so Open expects no more valid members than Initialize created icons.
	/// </summary>
	List<SubDeckIcon> m_SubDeckIconList = new List<SubDeckIcon>();
	[SerializeField]
	UIGrid m_SortDeckIcon;

	[SerializeField]
	InfoDialogSimple m_InfoDialog;
	[SerializeField]
	SubDeckConfirmDialog m_ConfirmDialog;

	List<MemberInfo> m_CacheSubDecks;
	MemberInfo m_CurrentMember;
	MemberInfo m_SelectedMember;

	[SerializeField]
	Transform m_SelectDeckIconRoot;
	[SerializeField]
	Transform m_HilightRoot;

	SubDeckIcon m_SelectDeckIcon;

	/// <summary>
	/// Number of icons last laid out; IconReposition compares against it to decide whether the grid
	/// must be re-laid.
	/// </summary>
	int m_CacheDrawIconNum;

	bool m_allowDouble;

	/// <summary>
	/// Set when the defender's deck icon is a null deck; passed through to the confirm dialog.
	/// </summary>
	bool m_MissMatchDefender;

	/// <summary>
	/// 選択ボタン
	/// </summary>
	[SerializeField]
	Collider m_OkButtonCollider;
	[SerializeField]
	UISprite m_OkButtonSprite;
	[SerializeField]
	UILabel m_OkButtonLabel;



	/// <summary>
	/// Builds the pool once and leaves the dialog inactive. Open later shows it through the tween.
	/// </summary>
	public void Initialize(
			List<MemberInfo> subDecks,
			GameObject prefab,
			GameObject selectedPrefab
			)
	{
		gameObject.SetActive(true);

		List<MemberInfo> validSubDecks = ExtractValidMembers(subDecks);

		int subDecksCount = validSubDecks.Count;
		// With no valid entries nothing is built, and the dialog is hidden as after building.
		if( subDecksCount == 0 )
		{
			gameObject.SetActive(false);
			return;
		}

		m_CacheDrawIconNum = subDecksCount;
		for( int i=0; i<subDecksCount; i++ )
		{
			SubDeckIcon icon = prefab.Instantiate<SubDeckIcon>( m_SubDeckIconRoot );
			icon.Index = i;
			// Routes each icon's button messages to this dialog, which is how OnPressUnit receives
			// the pressed icon's GameObject.
			icon.message.target = gameObject;
			m_SubDeckIconList.Add( icon );
		}

		m_SelectDeckIcon = selectedPrefab.Instantiate<SubDeckIcon>(
			m_SelectDeckIconRoot
		);
		m_ConfirmDialog.Initialize( selectedPrefab );

		m_SortDeckIcon.Reposition();

		gameObject.SetActive(false);
	}

	public void Open(
		Defender defender,
		List<MemberInfo> subDecks,
		bool allowDouble
		)
	{
		m_allowDouble = allowDouble;
		m_MissMatchDefender = false;
		if(defender.deckIcon != null
		&& defender.deckIcon.IsNullDeck )
			m_MissMatchDefender = true;

		// Snapshot of the current defender that the confirm dialog shows as the member being
		// replaced.
		m_CurrentMember = new MemberInfo( defender );
		m_CacheSubDecks = ExtractValidMembers( subDecks );

		for(int i=0; i<m_CacheSubDecks.Count; ++i)
		{
			m_SubDeckIconList[i].SetActive( true );
			m_SubDeckIconList[i].SetCharaType( false, m_CacheSubDecks[i].unitId, true );
		}
		// Icons past the current member count stay in the pool but are hidden.
		for(int i=m_CacheSubDecks.Count; i<m_SubDeckIconList.Count; ++i)
		{
			m_SubDeckIconList[i].SetActive( false );
		}

		SetOn();

		Select( 0 );

		// Called after Select so the cached icon count reflects this Open before the grid decides
		// whether to reposition.
		IconReposition( m_CacheSubDecks.Count );
		
		// アイコン制御
		for(int i=0; i<m_CacheSubDecks.Count; ++i)
		{
			// Without allowDouble, members that would double a character are tinted grey here.
			// Select also blocks the OK button for them.
			var isDuplicate  = m_CacheSubDecks[i].IsDoubleCharacter();
			if( allowDouble ) // 重複可能な形態
			{
				m_SubDeckIconList[i].SetEnable(true );
			}
			else // 重複不可能形態
			{
				m_SubDeckIconList[i].SetEnable( ! isDuplicate );
			}
		}
	}

	/// <summary>
	/// Only a growing icon count requests a reposition; a shrinking count just updates the cache.
	/// For example, with 5 cached, drawNum 3 stores 3 and stops, and a later drawNum 4 stores 4 and
	/// sets repositionNow.
	/// </summary>
	protected void IconReposition( int drawNum )
	{
		if( m_CacheDrawIconNum == drawNum ) return;
		bool isDecrease = drawNum > m_CacheDrawIconNum;

		m_CacheDrawIconNum = drawNum;

		if( ! isDecrease ) return;

		m_SortDeckIcon.repositionNow = true;
	}

	public void Select( int unitIndex )
	{
		// Out-of-range indices are pulled to the nearest entry: with 3 members, index 7 becomes 2
		// and -1 becomes 0.
		unitIndex = Mathf.Clamp( unitIndex, 0, m_CacheSubDecks.Count-1  );
		var selectedMember = m_CacheSubDecks[ unitIndex ];

		
		
		bool isDecide = false; // 決定ボタンを押すことができるかどうか
		// 重複形態チェック
		if( m_allowDouble )
		{
			isDecide = true;
		}
		else
		{
			isDecide = ! selectedMember.IsDoubleCharacter();
		}

		// 値が決まったので反映し、ボタンの色等の状態を変更する
		m_OkButtonCollider.enabled = isDecide;
		if( isDecide )
		{
			m_OkButtonSprite.color = Color.white;
			m_OkButtonLabel.color = Color.white;
		}
		else
		{
			m_OkButtonSprite.color = Color.grey;
			m_OkButtonLabel.color = Color.grey;
		}



		// The OK button state is refreshed on every call. Highlight, preview and info dialog are
		// only rebuilt when the entry changes.
		if( m_SelectedMember == selectedMember ) return;

		m_SubDeckIconList[ unitIndex ].SetHilight( m_HilightRoot );
		m_SelectedMember = selectedMember;
		m_SelectDeckIcon.SetCharaType(
			selectedMember.IsDoubleCharacterSub(),
			selectedMember.unitId
		);

		// Opening the info dialog resets its pages, so ClearPage and the skill name must come
		// after it.
		m_InfoDialog.Open(
			m_SelectedMember,
			PageUpdateCallback
		);
		m_InfoDialog.ClearPage();

		var global = GlobalObject.instance;
		var skill = global.GetSkill( global.GetUnit( selectedMember.unitId ).skillId );
		m_InfoDialog.ChangeSkillName( skill, false );
	}

	public void Close()
	{
		SetOff();
	}

	protected void SetOn()
	{
		SetActiveOn();
		tween.isOn = true;
		SetCollider(true);
	}

	void SetOff()
	{
		tween.isOn = false;
		// Deactivation waits for the tween-out callback so the fade can play. Colliders go off at
		// once so no input lands during it.
		tween.callWhenTweenOut = SetActiveOff;

		SetCollider(false);
	}

	void SetActiveOn()
	{
		gameObject.SetActive( true );
	}
	void SetActiveOff()
	{
		gameObject.SetActive( false );
	}

	void SetCollider(bool _enabled)
	{
		Collider[] colliders = GetComponentsInChildren<Collider>();
		if( colliders == null ) return;
		foreach( Collider col in colliders )
		{
			col.enabled = _enabled;
		}
	}

	/// <summary>
	/// Returns true when the key was consumed. The open confirm dialog gets it first. When this
	/// dialog's tween is off, false lets the caller handle the key.
	/// </summary>
	public bool OnInputBackKey()
	{
		if( m_ConfirmDialog.OnInputBackKey() )
			return true;

		if( tween.isOn == false )
			return false;

		OnPressBack();

		return true;
	}

	void OnPressOk()
	{
		m_ConfirmDialog.Open(
			m_CurrentMember,
			m_SelectedMember,
			OnConfirmChangeYes,
			OnConfirmChangeNo,
			m_MissMatchDefender
		);
		// Blocks this dialog's buttons while the confirm dialog is open. OnConfirmChangeNo turns
		// them back on.
		SetCollider(false);
	}

	void OnPressBack()
	{
		Close();
	}

	void OnPressUnit( GameObject gobj )
	{
		SubDeckIcon icon = gobj.GetComponent<SubDeckIcon>();
		Select( icon.Index );
	}

	void OnConfirmChangeYes()
	{
		Close();
		m_ConfirmDialog.Close(null);

		// The swap is applied only when a manager instance exists; otherwise the dialogs just
		// close.
		Manager manager = Manager.inctance;

		if( manager != null )
		{
			manager.ChangeSubMember( m_SelectedMember );
		}
	}

	void OnConfirmChangeNo()
	{
		SetCollider(true);
	}

	#region Property
	public Tween tween {
		get{ return m_Tween; }
	}
	#endregion

	/// <summary>
	/// Lets the info dialog's page changes redraw the preview icon for the member it now shows.
	/// </summary>
	void PageUpdateCallback( MemberInfo memberInfo )
	{
		m_SelectDeckIcon.SetCharaType(
			memberInfo.IsDoubleCharacterSub(),
			memberInfo.unitId
		);
	}

}
