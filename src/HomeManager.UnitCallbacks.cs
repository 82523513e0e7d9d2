/*
 * Home-screen UI callbacks for deck editing, unit lists, material selection, unit detail, confirm
 * and sell screens. Most handlers set a page type or back mode, then call TransitTo. Network work
 * goes through StartConnecting, which hands the request to pageConnecting. The shared isEvent flag
 * is set true before an animation and cleared in its completion callback. Assigning
 * editDeckSelectedIndex recomputes the selected unit id, its cost and the neighbour cost. Deck
 * changes land either in CurrentEditDeck or in the treasure deck held by playerInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TreasureHunter;

public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
	#region iTween callbacks

	/// <summary>
	/// Static so it can be called without an instance; it resolves the singleton and stores the
	/// flag on it.
	/// </summary>
	public static void PurchaseEvent(bool _isEvent)
	{
		var Instance = CYSAREX.Singleton<HomeManager>.Instance;
		Instance.isEvent = _isEvent;
	}

	public static void EndPurchaseOrder(SendPurchaseProduct _sendPurchaseProduct)
	{
		// Without a pending purchaseParam the order is dropped silently; otherwise it is sent with
		// the WriteToBackHome flow.
		if( PurchaseManager.instance.purchaseParam == null ) return;
		var Instance = CYSAREX.Singleton<HomeManager>.Instance;
		Instance.StartConnecting( new ConnectTypeSendPurchaseOrder( _sendPurchaseProduct ), Home.DialogFlowData.WriteToBackHome );
	}

	public static void startConnectTypePurchaseLANDALIN(string productId)
	{
		var Instance = CYSAREX.Singleton<HomeManager>.Instance;

		Instance.StartConnecting( new ConnectTypePurchaseLANDALIN(productId), Home.DialogFlowData.ReadToBackPage );
	}

	#endregion

	#region 通信用 Args
	// 通信成功
	public void StartConnecting( ConnectTypeBase connectType, Home.DialogFlowData flowData = Home.DialogFlowData.ReadToBackPage )
	{
		// Plain overload: it passes no callback, and the flow defaults to ReadToBackPage when
		// omitted.
		StartConnecting( connectType, flowData, null );
	}

	// リトライありの場合
	public void StartConnecting( ConnectTypeBase connectType, Action actionReConnect )
	{
		// Retry overload: the flow is always Retry and the reconnect action becomes the callback.
		StartConnecting( connectType, Home.DialogFlowData.Retry, actionReConnect );
	}

	void StartConnecting( ConnectTypeBase connectType, Home.DialogFlowData flowData, Action callback )
	{
		// All three overloads end here, so every request goes through pageConnecting.Start.
		pageConnecting.Start ( connectType, flowData, callback );
	}
	#endregion

	#region ダイアログ群
	// タイトルに戻る
	static void backTitle()
	{
		var Instance = CYSAREX.Singleton<HomeManager>.Instance;
		Instance.ToTitle();
	}
	#endregion

	#region コールバック群
	void OnPressEditDeck()
	{
		TransitTo ( TransitMode.EditDeck );
	}

	void OnPressViewUnit()
	{
		TransitToViewUnit ( PageViewUnit.Type.View );
	}

	void OnPressStrMix()
	{
		// The StrMix and NenHatsuMix entries reset the mix page's back state before switching list
		// type; EvoMix and Sell do not.
		pageEditStrMix.ResetBackState ();
		TransitToViewUnit ( PageViewUnit.Type.StrMix );
	}

	void OnPressNenStrMix()
	{
		pageEditStrMix.ResetBackState ();
		TransitToViewUnit ( PageViewUnit.Type.NenHatsuMix );
	}

	void OnPressEvoMix()
	{
		TransitToViewUnit ( PageViewUnit.Type.EvoMix );
	}

	void OnPressSellUnit()
	{
		TransitToViewUnit ( PageViewUnit.Type.Sell );
	}

	void OnPressEditAuraBook()
	{
		TransitTo ( TransitMode.EditAuraBook );
	}

	/// <summary>
	/// The setter derives editDeckSelectedUnitId, editDeckSelectedCost and
	/// editDeckSelectedNeighborCost from the slot at the new index. A negative index clears id and
	/// cost but returns before the neighbour cost is touched, so that keeps its old value.
	/// </summary>
	int editDeckSelectedIndex
	{
		get {
			return _editDeckSelectedIndex;
		}
		set {
			_editDeckSelectedIndex = value;
			
			if( _editDeckSelectedIndex < 0 )
			{
				editDeckSelectedUnitId = 0;
				editDeckSelectedCost = 0;
				return;
			}


			MultiDeck deck;
			int selectedUnitNo;
			int neighborUnitNo = -1;
			MemberInfo mem = null;
			Unit tempUnit;

			// 現在のデッキ取得
			if( go.transitMode == TransitMode.TreasureHunterConfirm ){
				// Treasure selection deck: the neighbour slot is looked up with the treasure index
				// mapping (true), and only when the selected unit has no pairUnitId.
				deck = go.playerInfo.GetTreasureDeck( go.dungeonIndex );
				selectedUnitNo = deck.selectionDeckUnits[ editDeckSelectedIndex ];
				if ( selectedUnitNo > 0 ){
					mem = go.playerInfo.GetMember( selectedUnitNo );
					if ( mem != null ){
						tempUnit = go.GetUnit( mem.unitId );
						if (tempUnit.pairUnitId == 0) {
							int partsIndex = go.GetPartnerDeckIndex(editDeckSelectedIndex, true);
							if( partsIndex >= 0 ) neighborUnitNo = deck.selectionDeckUnits[partsIndex];
						}
					}
				}
			}
			else if( go.transitMode == TransitMode.TreasureHunterReserveConfirm ){
				// Reserve deck: no neighbour lookup, so the neighbour cost ends as 0.
				deck = go.playerInfo.GetTreasureDeck( go.dungeonIndex );
				selectedUnitNo = deck.waitDeckUnits[ editDeckSelectedIndex ];
				if ( selectedUnitNo > 0 ){
					mem = go.playerInfo.GetMember( selectedUnitNo );
				}
			}
			else{
				selectedUnitNo = CurrentEditDeck[ editDeckSelectedIndex ];
				if ( selectedUnitNo > 0 ){
					mem = go.playerInfo.GetMember( selectedUnitNo  );
					tempUnit = go.GetUnit( mem.unitId );
					if (tempUnit.pairUnitId == 0) {
						int partsIndex = go.GetPartnerDeckIndex(editDeckSelectedIndex, false);
						if( partsIndex >= 0 ) neighborUnitNo = CurrentEditDeck[partsIndex];
					}
				}
				// 空のデッキの場合もコスト参照できるように、上が空の下にキャラがいた場合は自動で取得
				else {
					// An empty slot among indices 0 to 3 still reads its partner slot, so the
					// neighbour's cost is available before anything is placed.
					if (editDeckSelectedIndex <= 3) {
						int partsIndex = go.GetPartnerDeckIndex(editDeckSelectedIndex, false);
						if( partsIndex >= 0 ) neighborUnitNo = CurrentEditDeck[partsIndex];
					}
				}
			}

			// Reset on every assignment, then filled from the neighbour's CostWithAbility at its
			// ability level with the double flag false.
			editDeckSelectedNeighborCost = 0;
			if( neighborUnitNo > 0 ){
				MemberInfo neighborMem = go.playerInfo.GetMember(neighborUnitNo);
				if (neighborMem != null) {
					editDeckSelectedNeighborCost = go.GetUnit(neighborMem.unitId).CostWithAbility(neighborMem.abilityLevel, false);
				}
			}

			// The neighbour cost is already computed at this point, so an empty slot keeps it and
			// only clears id and cost.
			if( selectedUnitNo <= 0 )
			{
				editDeckSelectedUnitId = 0;
				editDeckSelectedCost = 0;
				return;
			}

			// 右手キャラを参照
			editDeckSelectedUnitId = mem.unitId;
			tempUnit = go.GetUnit( mem.unitId );
			// A double-character main is costed with its flag set and then doubled; if
			// CostWithAbility returns 6, editDeckSelectedCost becomes 12.
			editDeckSelectedCost = tempUnit.CostWithAbility( mem.abilityLevel, tempUnit.IsDoubleCharacterMain );
			if( tempUnit.IsDoubleCharacterMain ) editDeckSelectedCost *= 2;
		}
	}

	bool IsTreasureHunterEditDeck {
		get{
			// True in three cases: either treasure confirm mode, ViewUnit showing a treasure
			// regular or reserve list, or a generic confirm dialog opened from mission confirm
			// while playerInfo.IsTreasureHunter is set.
			if( go.transitMode == TransitMode.TreasureHunterConfirm || go.transitMode == TransitMode.TreasureHunterReserveConfirm ) return true;
			if( go.transitMode == TransitMode.ViewUnit && (pageViewUnit.type == PageViewUnit.Type.TreasureHunterRegular || pageViewUnit.type == PageViewUnit.Type.TreasureHunterReserve) ) return true;
			if( go.transitMode == TransitMode.GenericConfirmDialog && pageGenericConfirmDialog.parentPage == pageMissionConfirm && go.playerInfo.IsTreasureHunter ) return true;
			return false;
		}
	}

	public DeckUnitController GetPairDeck(DeckUnitController deck)
	{
		// Matches by reference. After the first match it returns the controller at the partner
		// index (non-treasure mapping) or breaks out, so the result is null when the controller is
		// not in the array or has no partner.
		for( int i = 0; i< m_deckUnitController.Length; i++ ) {
			if( deck == m_deckUnitController[i] ) {
				int partsIndex = go.GetPartnerDeckIndex( i, false );
				if( partsIndex >= 0 ) return m_deckUnitController[partsIndex];
				break;
			}
		}
		return null;
	}

	public MemberInfo GetPairMemberInfo(DeckUnitController deck)
	{
		DeckUnitController partner = GetPairDeck(deck);
		return (partner != null ? partner.Member : null );
	}

	public int GetDeckIndex(DeckUnitController deck)
	{
		for( int i = 0; i < m_deckUnitController.Length; i++ ) {
			if( deck == m_deckUnitController[i] ) {
				return i;
			}
		}
		// -1 means the controller is not in m_deckUnitController.
		return -1;
	}

	public bool IsNeighborCombi( DeckUnitController deck1, DeckUnitController deck2 )
	{
		// Both ids must lie in 0 to 3. An odd sum means one is even and one is odd: 0 and 1 give 1
		// (true), while 0 and 2 give 2 (false).
		if( deck1.DeckId >= 0 &&
		    deck1.DeckId <  4 &&
		    deck2.DeckId >= 0 &&
		    deck2.DeckId <  4 )
		{
			if( ((deck1.DeckId + deck2.DeckId) % 2 ) > 0 ) return true;
		}

		return false;
	}

	public bool IsSameCombi( DeckUnitController deck1, DeckUnitController deck2 )
	{
		if( deck1.DeckId >= 0 &&
		    deck1.DeckId <  4 &&
		    deck2.DeckId >= 0 &&
		    deck2.DeckId <  4 )
		{
			// Even sum within 0 to 3: 1 and 3 give 4 (true), and the same id twice also counts as
			// true.
			if( ((deck1.DeckId + deck2.DeckId) % 2 ) == 0 ) return true;
		}
		
		return false;
	}

	public bool IsSamePosition( DeckUnitController deck1, DeckUnitController deck2 )
	{
		if( deck1.DeckId >= 0 &&
		    deck1.DeckId <  4 &&
		    deck2.DeckId >= 0 &&
		    deck2.DeckId <  4 )
		{
			// Ids 2 and 3 count as back and 0 and 1 as front. XOR is true only when the two sides
			// differ, so 1 and 2 give false and 2 and 3 give true.
			bool deck1back = (deck1.DeckId >= 2);
			bool deck2back = (deck2.DeckId >= 2);

			if( deck1back ^ deck2back ) return false;
			else return true;
		}
		else {
			return false;
		}
	}


	void OnPressResetDeck()
	{
		pageEditDeck.ChangeConfig();
	}

	public void OnPressSwipeDeck( DeckUnitController target )
	{
		// sv_74と同時押し対策
		// 直接SetSwipeDeckColliderを呼ぶと、タップ直後スワイプ判定になることがあるのでonReleaseで処理する
		OnSetSwipeDeckCollider( false );

		pageEditDeck.OnStartSwipe( target );
	}

	public void OnReleaseSwipeDeck()
    {
		// The swipe collider comes back only when slot 0 of the current deck holds a member (not
		// -1).
		OnSetSwipeDeckCollider( CurrentEditDeck[0] != -1 );

		dataPageEditDeck.editDeckWindow.ResetParamAlpha();
	}

	public void OnSwipeDeck( DeckUnitController deck1, DeckUnitController deck2 )
	{
		go.PlaySe( SeName.button_ok );

		Vector3 pos1 = deck1.transform.position;
		Vector3 pos2 = deck2.transform.position;
		isEvent = true;

		// Both animation callbacks capture this one counter. isEvent stays true until the second
		// callback brings it to 0, and only then does OnReleaseSwipeDeck run, exactly once.
		int cnt = 2;

		deck1.Swipe( pos2, () => {
			cnt--; 
			isEvent = cnt > 0; 
			if( !isEvent ) OnReleaseSwipeDeck();
		});
		deck2.Swipe( pos1, () => {
			cnt--; 
			isEvent = cnt > 0; 
			if( !isEvent ) OnReleaseSwipeDeck();
		});

		// A slot is written as filled only for a member that is not a double-character sub. A sub
		// slot is stored as -1 even though the controller carries a member.
		bool isSetDeck1 = false;
		bool isSetDeck2 = false;

		if( deck1.Member != null && !deck1.Member.IsDoubleCharacterSub() ){
			isSetDeck1 = true;
		}

		if( deck2.Member != null && !deck2.Member.IsDoubleCharacterSub() ){
			isSetDeck2 = true;
		}

		// Each controller's DeckId receives its own member's no, so the data swap follows the
		// controllers rather than their positions.
		CurrentEditDeck[deck1.DeckId] = ( isSetDeck1 ? deck1.Member.no : -1 );
		CurrentEditDeck[deck2.DeckId] = ( isSetDeck2 ? deck2.Member.no : -1 );

		dataPageEditDeck.editDeckWindow.UpdateDoubleFrame();
	}

	
	void OnSetSwipeDeckCollider( bool isEnable ){ 

		// Returns early when the collider already has the requested state, which skips recolouring
		// every widget. Disabled means a 0.5 grey tint and enabled means white.
		if( isEnable == dataPageEditDeck.editDeckSwipe.GetComponent<Collider>().enabled ) return;

		dataPageEditDeck.editDeckSwipe.GetComponent<Collider>().enabled = isEnable;

		var widgets = dataPageEditDeck.editDeckSwipe.GetComponentsInChildren<UIWidget>();
		foreach( var widget in widgets ){
			widget.color = (isEnable) ? Color.white : new Color(0.5f,0.5f,0.5f);
		}
	}

	void OnResetDeck()
	{
		// Starts at 1, so slot 0 is kept and every later slot up to MAX_EDIT_MEMBER - 1 becomes -1
		// before saving.
		for( int i = 1; i < PlayerInfo.MAX_EDIT_MEMBER; i++ )
		{
			CurrentEditDeck[ i ] = -1;
		}

		go.playerInfo.Save();
	}

	void OnPressChangeDispMode()
	{
		// Input is held only until the character window's ChangeDisp completes; the aura window's
		// ChangeDisp takes no callback and is not waited on.
		isEvent = true;

		// デッキキャラ情報の更新
		dataPageEditDeck.editDeckWindow.ChangeDisp( () => {
			isEvent = false;
		});

		// デッキアウラ情報の更新
		dataPageEditDeck.editDeckWindowOut.ChangeDisp ();
	}
	#endregion

	#region チーム変更
	void OnPressEditDeckChangeTeam()
	{
		// Wraps forward: with TeamCount 3 and TeamIndex 2 the result is 0. The right-team handler
		// below does the same.
		TeamIndex = (TeamIndex + 1) % TeamCount;
		pageEditDeck.ChangeTeam ();
	}

	void OnPressEditDeckChangeRightTeam()
	{
		TeamIndex = (TeamIndex + 1) % TeamCount;
		pageEditDeck.ChangeTeam ();
	}

	void OnPressEditDeckChangeLeftTeam()
	{
		// Wraps backward: 0 becomes -1, then adding TeamCount 3 gives 2.
		TeamIndex -= 1;
		if( TeamIndex < 0 ) TeamIndex += TeamCount;
		pageEditDeck.ChangeTeam ();
	}
	#endregion

	#region ViewUnitの遷移元関係
	void OnPressChangeEditDeckUnit( GameObject obj )
	{
		if( go.transitMode == TransitMode.Confirm )
		{
			return;
		}

		// Long-press state is reset on every press, so a press on an empty slot leaves no callback
		// and no unit info behind.
		isLongPressStart = true;
		longPressCallBack = null;
		selectedUnitInfo = null;
		m_secondNameChecker.Initialize();

		if( go.transitMode == TransitMode.TreasureHunterConfirm )
		{
			// TreasureHunter 編集中は有効キャラクターを表示する
			MemberInfo[] memList = go.playerInfo.CreateTreasureEditSelectionDeck( go.dungeonIndex );
			for ( int i = 0; i < deckWindowNew.memberUnits.Length; ++i )
			{
				if( obj == deckWindowNew.memberUnits[i].gameObject )
				{
					// Maps display order to deck index: display 1 is deck slot 2 and display 2 is
					// deck slot 1. Assigning editDeckSelectedIndex also runs the cost setter.
					int[] deckId = { 0, 2, 1, 3, 4, 5 };
					editDeckSelectedIndex = deckId[i];

					if( memList[ editDeckSelectedIndex ] != null )
					{
						isLongPressStart = true;
						longPressCallBack = OnLongPressChangeEditDeckUnit;
						selectedUnitInfo = memList[ editDeckSelectedIndex ];
					}
					else if ( IsDoubleCharacterSub ( memList, editDeckSelectedIndex ) )
					{
						isLongPressStart = true;
						longPressCallBack = OnLongPressChangeEditDeckUnit;
						selectedUnitInfo = memList[ go.GetPartnerDeckIndex(editDeckSelectedIndex, true ) ];
					}
					break;
				}
			}
		}
		else if( go.transitMode == TransitMode.TreasureHunterReserveConfirm )
		{
			// TreasureHunter 編集中は有効キャラクターを表示する
			MemberInfo[] memList = go.playerInfo.CreateTreasureEditWaitDeck( go.dungeonIndex );
			
			for( int i = 0; i < treasureDeckWindow.memberUnits.Length; ++i )
			{
				if( obj == treasureDeckWindow.memberUnits[ i ].gameObject )
				{
					
					// In the reserve deck the display index equals the deck index, and
					// double-character subs are not handled.
					editDeckSelectedIndex = i;
		
					if( memList[ i ] != null )
					{
						isLongPressStart = true;
						longPressCallBack = OnLongPressChangeEditDeckUnit;
						selectedUnitInfo = memList[ i ];
					}
					break;
				}
			}
		}
		else {
			// 表示キャラのMemberInfoを取得するために、現在表示しているMemberInfoを取得する
			MemberInfo[] memList = CreateDeckList;
			
			for( int i = 0; i < dataPageEditDeck.editDeckWindow.units.Length; ++i )
			{
				if( obj == dataPageEditDeck.editDeckWindow.units[ i ].UnitView.gameObject )
				{
					// When the tapped slot is a double-character sub, the partner slot's member is
					// shown instead.
					editDeckSelectedIndex = i;

					// 長押しに登録
					if( memList[ editDeckSelectedIndex ] != null )
					{
						isLongPressStart = true;
						longPressCallBack = OnLongPressChangeEditDeckUnit;
						selectedUnitInfo = memList[ editDeckSelectedIndex ];
					}
					// 右手コンビの場合はパートナーの情報を表示
					else if( IsDoubleCharacterSub( memList, i ) )
					{
						isLongPressStart = true;
						longPressCallBack = OnLongPressChangeEditDeckUnit;
						// コンビデッキクリックしたとき
						selectedUnitInfo = memList[ go.GetPartnerDeckIndex(editDeckSelectedIndex, true ) ];						
					}
					break;
				}
			}
		}
	}

	// 拡大を行う 3ドット削除
	void OnClickChangeParam()
	{
		// 詳細情報が変更されたのでUpdate();
		dataPageEditDeck.editDeckWindow.ChangeParam();
		dataPageEditDeck.editDeckWindowOut.ChangeParam();
	}

	void OnClickChangeEditDeckUnit( GameObject obj )
	{
		if( go.transitMode == TransitMode.Confirm )
		{
			return;
		}

		// The tap opens selection only while isLongPressStart is set, which
		// OnPressChangeEditDeckUnit sets on every press.
		if( !isLongPressStart ) return;

		OnPressChange ();
	}

	void OnLongPressChangeEditDeckUnit()
	{
		// The member list is rebuilt for the current mode, and the back mode is set so that
		// UnitDetail returns to the same screen.
		MemberInfo[] memList = null;
		if( go.transitMode == TransitMode.TreasureHunterConfirm ){
			memList = go.playerInfo.CreateTreasureEditSelectionDeck( go.dungeonIndex );
			unitDetailMemberInfo = memList[ editDeckSelectedIndex ];
			unitDetailBackTransitMode = TransitMode.TreasureHunterConfirm;
		}
		else if( go.transitMode == TransitMode.TreasureHunterReserveConfirm ){
			memList = go.playerInfo.CreateTreasureEditWaitDeck( go.dungeonIndex );
			unitDetailMemberInfo = memList[ editDeckSelectedIndex ];
			unitDetailBackTransitMode = TransitMode.TreasureHunterReserveConfirm;
		}
		else{
			memList = CreateDeckList;
			unitDetailMemberInfo = memList[ editDeckSelectedIndex ];
			unitDetailBackTransitMode = TransitMode.EditDeck;
		}

		// For an empty slot the combi partner is taken, and its unitId and selfPairId are
		// overwritten with the base unit's pairUnitId, so the detail screen shows the pair side.
		if( unitDetailMemberInfo == null ){
			unitDetailMemberInfo = GetCombiPartner(memList, editDeckSelectedIndex);
			if( unitDetailMemberInfo != null ){
				Unit unitBase = go.GetUnit (unitDetailMemberInfo.unitId);
				unitDetailMemberInfo.unitId = unitBase.pairUnitId;
				unitDetailMemberInfo.selfPairId = unitBase.pairUnitId;
			}
		}

		TransitTo( TransitMode.UnitDetail );
	}

	/// <summary>
	/// Records which mode opened the ViewUnit selection; it is set only by OnPressChange, not by
	/// OnPressMultiChange.
	/// </summary>
	TransitMode CallByTransitMode { get; set; }

	// 変更ボタンを押す
	void OnPressChange()
	{
		if( go.transitMode == TransitMode.TreasureHunterConfirm ){
			pageViewUnit.type = PageViewUnit.Type.TreasureHunterSelect;
		}
		else if( go.transitMode == TransitMode.TreasureHunterReserveConfirm ){
			// The reserve path also switches off the reserve deck window tween before opening the
			// same treasure selection list.
			missionObjects.treasureHunterReserveDeckWindow.tween.isOn = false;
			pageViewUnit.type = PageViewUnit.Type.TreasureHunterSelect;
		}
		else{
			pageViewUnit.type = PageViewUnit.Type.Select;
		}

		CallByTransitMode = go.transitMode;
		TransitTo ( TransitMode.ViewUnit );
	}

	void OnPressMultiChange()
	{
		pageViewUnit.type = PageViewUnit.Type.MultiSelect;
		TransitTo ( TransitMode.ViewUnit );
	}
	#endregion

	#region 素材選択

	int GetSelectedIndex( MemberInfo memberInfo )
	{
		// Matches by reference, so an equal but separate MemberInfo is not found. Returns -1 when
		// absent.
		for( int i = 0 ; i < selectedUnits.Count; i++ )
		{
			if( selectedUnits[ i ] == memberInfo ) return i;
		}
		return -1;
	}
	
	void DeleteBlankSpace()
	{
		// 中身のないUnitを下に詰める
		int i = 0;
		// i advances only when nothing was removed, so adjacent blanks all go: [A, blank, blank,
		// B] becomes [A, B].
		while( i < selectedUnits.Count ){
			if( selectedUnits[ i ].unitId <= 0 ){
				selectedUnits.RemoveAt( i );
			} else {
				i++;
			}
		}
	}

	int GetBlankSpace()
	{
		// Index of the first entry with unitId <= 0, or -1 when there is none.
		for( int i = 0; i < selectedUnits.Count; i++ ) {
			if( selectedUnits[ i ].unitId <= 0 ){
				return i;
			}
		}
		return -1;
	}

	bool IsExistDoubleCharacterInBack( int index )
	{
		// Scans only the entries after index; the entry at index itself is not checked.
		for( int i = index + 1; i < selectedUnits.Count; i++ ) {
			if( selectedUnits[i].IsDoubleCharacterMain() ){
				return true;
			}
		}
		return false;
	}

	bool CanSetDoubleCharacter( PageViewUnit.Type type )
	{
		int blankIndex = GetBlankSpace();
		
		// 空きがない場合は枚数で調べる
		if( blankIndex < 0 ) {
			// With no blank, an even count allows a double character, apart from MultiSelect
			// already holding 4. Count 2 gives true, 3 gives false, and MultiSelect with 4 gives
			// false.
			if( selectedUnits.Count % 2 == 0 ) {
				if( type == PageViewUnit.Type.MultiSelect && selectedUnits.Count == 4 ){
					return false;
				}
				return true;
			} else {
				return false;
			}
		}
		else {
			// With a blank, it is allowed only when the blank is at 0 and entry 1 is also blank.
			if( blankIndex == 0 ){
				if( selectedUnits[1].unitId <= 0 ) return true;
				else return false;
			}
			else {
				return false;
			}
		}
	}

	bool CanSetCharacter( int maxMember ){
		// There is room when the list is under maxMember or when a blank entry can be reused.
		if( selectedUnits.Count < maxMember || GetBlankSpace() >= 0 ) return true;
		else return false;
	}

	
	// 素材unit初期化
	public void InitMaterialUnits()
	{
		selectedUnits.Clear();
		
		pageViewUnit.InitBoostResult ();
	}

	public PageViewUnit.Type GetPageViewUnitType()
	{
		return pageViewUnit.type;
	}
	
	// 強化（念装備）押す
	void OnPressChangeNenRen()
	{
		pageViewUnit.ChangeNenStr (PageViewUnit.Type.NenRenMix);
	}
	
	// 強化（念発動）押す
	void OnPressChangeNenHatsu()
	{
		pageViewUnit.ChangeNenStr (PageViewUnit.Type.NenHatsuMix);
	}
	
	// TENページに変更
	void OnPressChangeNenTen()
	{
		pageViewUnit.ChangeNenStr (PageViewUnit.Type.NenTenMix);
	}
	
	// 進化押す
	void OnPressChangeEvo()
	{
		pageViewUnit.ChangeEvolution( PageViewUnit.Type.EvoMix );
	}

	void OnPressChangeEvoLimited()
	{
		pageViewUnit.ChangeEvolution( PageViewUnit.Type.EvoLimitedMix );
	}

	void OnPressChangeDeg()
	{
		pageViewUnit.ChangeEvolution( PageViewUnit.Type.DegMix );
	}

	void OnPressChangeSortUnit()
	{
		// The button toggles the panel. Closing switches the dialog collider off, holds isEvent
		// until Disable completes, then restores tabs and the back button.
		if( sortPanel.IsEnable() ){
			isEvent = true;
			dialogCollider.enabled = false;
			sortPanel.Disable( () =>{
				isEvent = false;
				isTabEnabled = true;
				UpdateBackButtonEnable();
			});
		}
		else{
			// Opening seeds the filter with the current sort type and reverse flag, registers
			// OnPressDecideSortUnit, and disables tabs before the panel animates in.
			var data = pageViewUnit.dataSortfilter;
			data.CurrentSelect = (int)pageViewUnit.sortType;
			
			data.CurrentOrderReverse = pageViewUnit.sortOrderReverse;		

			sortPanel.Initialize( SortUnit.SortArg.SortUnitOrder, data, OnPressDecideSortUnit );
			sortPanel.CreateUnitTab();

			isEvent = true;
			dialogCollider.enabled = true;
			isTabEnabled = false;
			UpdateBackButtonEnable();
			sortPanel.Enable( () =>{
				isEvent = false;
			});
		}
	}
	
	// ソート決定押す
	void OnPressDecideSortUnit( DataHomeSortFilter dataSortfilter )
	{
		// Stores the chosen sort on go, refreshes the list, then closes the panel the same way the
		// toggle does.
		go.SetHomeUnitSort( dataSortfilter );
		
		pageViewUnit.UpdateSortType();

		// ソートダイアログを閉じる
		isEvent = true;
		dialogCollider.enabled = false;
		sortPanel.Disable( () => {
			isEvent = false;
			isTabEnabled = true;
			UpdateBackButtonEnable();
		});
	}

	// 被クリックされた時
	void OnClickUnit( GameObject obj )
	{
		// pageViewUnit receives the CUnit itself while pageBook receives its index. If both pages
		// are on, both handle the click.
		CUnit target = obj.GetComponent<CUnit>();
		// 進化合成時、背景タップを無効にする
		if( pageViewUnit.isOn ) pageViewUnit.ClickUnit( target );
		// ビュー時
		if( pageBook.isOn ) pageBook.ClickUnit( target.index );
	}

	void OnPressUnit( GameObject obj )
	{
		// 素材選択部
		CUnit target = obj.GetComponent<CUnit>();
		// 進化合成時、背景タップを無効にする
		if( pageViewUnit.isOn ) pageViewUnit.PressUnit( target.index );
		if( pageBook.isOn ) pageBook.PressUnit( target.index );
	}

	void OnLongPressUnit()
	{
		unitDetailBackTransitMode = TransitMode.ViewUnit;
		TransitTo ( TransitMode.UnitDetail );
	}

	void OnPressMultiSelectClear()
	{
		selectedUnits.Clear();
		// ステータス画面初期化
		pageViewUnit.UpdateParamBoostResult();
		// 登録（二つ名）全削除
		selectingMembersSecondNameList.Clear();
	}

	// 決定ボタン: 売却は選んだユニットの警告へ
	void OnPressMultiSelectOk()
	{
		// Nothing happens while the OK button is disabled, and only the Sell list continues to the
		// warning page.
		if( !multiSelector.isOkButtonEnabled ) return;
		if( pageViewUnit.type == PageViewUnit.Type.Sell )
		{
			pageWarning.type = PageWarning.Type.Sell;
			TransitTo( TransitMode.Warning );
		}
	}

	#endregion

	#region ユニット画面

	public TransitMode unitDetailBackTransitMode {
		set{
			_unitDetailBackTransitMode = value;
		}
		get{
			return _unitDetailBackTransitMode;
		}
	}

	public MemberInfo unitDetailMemberInfo { 
		set{
			_unitDetailMemberInfo = value;
		}
		get{
			return _unitDetailMemberInfo;
		}
	}

	// ユニット画面を閉じる
	void OnPressUnitDetailOk()
	{
		// From the Top display mode this leaves for the stored back mode; from any other mode it
		// steps the display back, with input held during the step.
		if( unitDetail.CheckMode( UnitDetailBook.DisplayMode.Top ) )
		{
			TransitTo ( unitDetailBackTransitMode );
		}
		else{
			isEvent = true;
			unitDetail.ResetDisplayMode( () => { isEvent = false; } );
		}
	}

	// 1度拡大、2度拡大の切り替え
	void OnPressUnitDetailChangeDisplay()
	{
		isEvent = true;
		unitDetail.NextDisplayMode( () => { isEvent = false; } );
	}
	
	// お気に入り登録した
	void OnPressUnitDetailFavorite()
	{
		// まだ登録していない
		if( !go.playerInfo.isFavoriteUnit( unitDetailMemberInfo.no ) )
		{
			go.playerInfo.favoriteUnits.Add( unitDetailMemberInfo.no );
		}
		// すでに登録している
		else {
			go.playerInfo.favoriteUnits.Remove( unitDetailMemberInfo.no );
		}

		go.playerInfo.Save();

		pageUnitDetail.Start();
	}

	void OnPressUnitDetailChangeDoubleCharacter()
	{
		// In Zoom mode this button acts like OK.
		if( unitDetail.CheckMode( UnitDetailBook.DisplayMode.Zoom ) ){
			OnPressUnitDetailOk();
		}
		else{
			unitDetail.ChangeDoubleCharacter();
		}
	}

	// 次のキャラを表示する
	void OnPressUnitDetailNext()
	{
		MemberInfo info = null;
		// Only Book and ViewUnit back modes can step through characters; any other mode leaves
		// info null, and OnUnitDetailChangeCharacter then does nothing.
		switch( unitDetailBackTransitMode ){
		case TransitMode.Book:
			info = pageBook.GetNext();
			break;
		case TransitMode.ViewUnit:
			info = pageViewUnit.GetNext();
			break;
		}
		OnUnitDetailChangeCharacter( info );
	}

	// 前のキャラを表示する
	void OnPressUnitDetailBack()
	{
		MemberInfo info = null;
		switch( unitDetailBackTransitMode ){
		case TransitMode.Book:
			info = pageBook.GetBack();
			break;
		case TransitMode.ViewUnit:
			info = pageViewUnit.GetBack();
			break;
		}
		OnUnitDetailChangeCharacter( info );
	}		
	
	void OnUnitDetailChangeCharacter( MemberInfo memberInfo ){
		// ビューしている場合は終了
		if( memberInfo == null ) return;

		// unitDetailMemberInfo is updated before the animation, and UpdateNew runs only after the
		// change completes.
		isEvent = true;

		unitDetailMemberInfo = memberInfo;
		unitDetail.ChangeCharacter( memberInfo, () => { isEvent = false; UpdateNew( memberInfo ); } );
		unitDetail.InitChangeDoubleCharaButton( memberInfo );
	}


	// 詳細画面でのLimitedPlate長押し時
	void OnPressLimitPlate()
	{
		// The mouse position is converted through the VirtualResolution on this GameObject before
		// the window is placed.
		VirtualResolution v = GetComponent<VirtualResolution>();
		limitedWindow.OnShow( unitDetailMemberInfo, v.GetMousePosition( Input.mousePosition ) );
		go.PlaySe( SeName.button_ok );
	}

	void OnReleaseLimitPlate()
	{
		limitedWindow.OnHide();
	}

	#endregion

	#region 確認画面

	// 決定ボタンを押した場合
	void OnPressConfirmUnitSelect()
	{
		// In Edit mode the write target follows TransitModeBeforeViewUnit. Only the normal deck
		// path saves playerInfo here; the two treasure paths do not.
		if( pageConfirmUnit.type == PageConfirmUnit.Type.Edit )
		{
			// RightUnit => 選択肢
			if( TransitModeBeforeViewUnit == TransitMode.TreasureHunterConfirm ){
				SetConfirmUnitToDeck( TransitMode.TreasureHunterConfirm, editDeckSelectedUnitId );
				pageViewUnit.type = PageViewUnit.Type.TreasureHunterRegular;
				TransitTo( TransitMode.TreasureHunterConfirm );
			}
			else if( TransitModeBeforeViewUnit == TransitMode.TreasureHunterReserveConfirm ){
				// The reserve deck has no combi handling, so the member goes straight into the
				// selected wait slot.
				go.playerInfo.SetTreasureWaitDeck( go.dungeonIndex, editDeckSelectedIndex, unitDetailMemberInfo.no );
				pageViewUnit.type = PageViewUnit.Type.TreasureHunterReserve;
				TransitTo( TransitMode.TreasureHunterReserveConfirm );
			}
			else {
				// RightUnit => 選択肢
				SetConfirmUnitToDeck( TransitMode.EditDeck, editDeckSelectedUnitId );
				go.playerInfo.Save();
				
				// DeckEditに戻る
				TransitTo( TransitMode.EditDeck );
			}
		}
		else if( pageConfirmUnit.type == PageConfirmUnit.Type.View )
		{
			// お気に入り登録
			if( go.playerInfo.isFavoriteUnit( unitDetailMemberInfo.no ) )
			{
				// Toggles the favourite the same way OnPressUnitDetailFavorite does, then saves
				// and returns to the list.
				go.playerInfo.favoriteUnits.Remove( unitDetailMemberInfo.no );
			}
			else 
			{
				go.playerInfo.favoriteUnits.Add( unitDetailMemberInfo.no );
			}
			go.playerInfo.Save();
			
			TransitTo( TransitMode.ViewUnit );
		}
		else if( pageConfirmUnit.type == PageConfirmUnit.Type.StrMix )
		{

		}
		else if( pageConfirmUnit.type == PageConfirmUnit.Type.EvoMix )
		{
			// 素材調査の中に進化用の素材が入っている場合はおかしくなる
			editMixBaseMemberInfo = unitDetailMemberInfo;
			// Materials are cleared whenever a new evolution base is chosen.
			selectedUnits.Clear();
			pageEditEvoMix.ResetPage();
			TransitTo ( TransitMode.EditEvoMix );
		}
	}

	// 確認画面にキャラ詳細
	void OnPressConfirmUnitDetail()
	{
		// Registers the long-press callback that opens the detail screen with ConfirmUnit as its
		// back mode.
		isLongPressStart = true;
		longPressCallBack = OnLongPressConfirmUnitDetails;
		go.PlaySe( SeName.button_select );
	}

	// 確認画面のキャラ詳細
	void OnLongPressConfirmUnitDetails()
	{
		unitDetailBackTransitMode = TransitMode.ConfirmUnit;
		TransitTo ( TransitMode.UnitDetail );
	}

	void OnPressConfirmUnitBack()
	{
		TransitTo( TransitMode.ViewUnit );
	}
	#endregion
	
	void SetConfirmUnitToDeck( TransitMode beforeTransitMode, int selectedUnitId )
	{
		// Places the confirmed unit into the deck and clears the slot that a combi takes over.
		// Slots beyond the target are changed only in treasure selection or normal EditDeck mode.
		MultiDeck treasureDeck = null;
		bool isTreasureHunterScene = (beforeTransitMode == TransitMode.TreasureHunterConfirm);
		if( isTreasureHunterScene ){
			treasureDeck = go.playerInfo.GetTreasureDeck( go.dungeonIndex );
		}

		// deckHasCombi is true when the unit in the selected slot is a combi, or else when the
		// unit in that slot's partner slot is one.
		bool deckHasCombi = false;
		Unit selectedUnit = null;
		if( selectedUnitId > 0 ){
			selectedUnit = go.GetUnit( selectedUnitId );
		}

		if( selectedUnit != null && selectedUnit.pairUnitId > 0 ){
			deckHasCombi = true;
		}
		else {
			// 現在デッキになっているキャラのコンビ相方を探す
			int currentPairDeckPosition = -1;
			// 0 means no partner unit was found, which also covers an empty partner slot.
			int currentPairUnitId = 0;
			if( isTreasureHunterScene ){
				currentPairDeckPosition = go.GetPartnerDeckIndex( editDeckSelectedIndex, true);
				if( currentPairDeckPosition >= 0 ){
					currentPairUnitId = treasureDeck.selectionDeckUnits[currentPairDeckPosition];
				}
			}
			else if( beforeTransitMode == TransitMode.EditDeck ){
				currentPairDeckPosition = go.GetPartnerDeckIndex( editDeckSelectedIndex, false);
				if( currentPairDeckPosition >= 0 ){
					currentPairUnitId = CurrentEditDeck[ currentPairDeckPosition ];
				}
			}
			if( currentPairDeckPosition >= 0 && currentPairUnitId > 0 ) {
				MemberInfo currentPairUnit = go.playerInfo.GetMember( currentPairUnitId );
				Unit currentPairUnitBase = go.GetUnit( currentPairUnit.unitId );
				if( currentPairUnitBase.pairUnitId > 0 ) deckHasCombi = true;
			}
		}

		// Re-fetched by no from playerInfo so that the real unitId is used, not the one
		// overwritten for display.
		MemberInfo detail = go.playerInfo.GetMember( unitDetailMemberInfo.no );
		Unit detailUnitBase = go.GetUnit( detail.unitId );

		int targetDeckId = -1;
		int sabDeckId = -1;


		// A combi goes into the right-hand slot (0 or 1, or 5 in treasure mode) and its partner
		// slot is cleared. With index 0 the target is 0 and the partner of 0 becomes -1.
		if( detailUnitBase.pairUnitId > 0 || deckHasCombi ){
			// コンビキャラが設定された場合は、右手デッキに設定を行う
			bool isRightDeckEdit = (editDeckSelectedIndex <= 1);
			// 選択されたキャラがコンビで、デッキ内キャラがデッキ右手の場合は
			// 左手にコンビキャラを設定するパターン
			bool isSettingPairEdit = (!isRightDeckEdit && detailUnitBase.pairUnitId == 0 && editDeckSelectedIndex == 3); // TreasureHunter時は考慮しなくてよし

			if( isTreasureHunterScene ){
				isRightDeckEdit = (isRightDeckEdit || editDeckSelectedIndex == 5 ); // 中央の右手
			}

			// Exception: a non-combi placed at slot 3 of a combi deck stays at 3 and clears its
			// partner.
			if( isSettingPairEdit ){
				targetDeckId = editDeckSelectedIndex;
				sabDeckId = go.GetPartnerDeckIndex( targetDeckId, isTreasureHunterScene );
			}
			else {
				// A left-hand selection is redirected to its partner; if there is no partner (-1),
				// nothing is written.
				int rightDecId = ( isRightDeckEdit ? editDeckSelectedIndex : go.GetPartnerDeckIndex( editDeckSelectedIndex, isTreasureHunterScene ) );
				if( rightDecId >=0 ){
					targetDeckId = rightDecId;
					sabDeckId = go.GetPartnerDeckIndex( targetDeckId, isTreasureHunterScene );
				}
			}
		}
		else {
			// With no combi involved, only the selected slot changes.
			targetDeckId = editDeckSelectedIndex;
		}

		// The sab slot is written as -1 so that the combi occupies both positions.
		if( isTreasureHunterScene ){
			if( targetDeckId >= 0 ){
				go.playerInfo.SetTreasureSelectionDeck( go.dungeonIndex, targetDeckId, unitDetailMemberInfo.no );
			}
			if( sabDeckId >= 0 ){
				go.playerInfo.SetTreasureSelectionDeck( go.dungeonIndex, sabDeckId, -1 );
			}
		}
		else if( beforeTransitMode == TransitMode.EditDeck ) {
			if( targetDeckId >= 0 ){
				// currentEditdeckのMemberInfoは別管理
				CurrentEditDeck[targetDeckId] = unitDetailMemberInfo.no;
			}
			if( sabDeckId >= 0 ){
				// コンビの場合は2体
				CurrentEditDeck[sabDeckId] = -1;
			}
		}
	}

	#region 売却確認画面
	
	void OnPressConfirmSellOK()
	{
		// Collects the no of every selected unit for ConnectTypeSellUnit, sent with the
		// WriteToBackHome flow.
		List<int> noList = new List<int>();
		foreach( MemberInfo info in selectedUnits ) {
			noList.Add( info.no );
		}
		StartConnecting ( new ConnectTypeSellUnit( noList.ToArray() ), Home.DialogFlowData.WriteToBackHome );
	}
	
	void OnPressConfirmSellCancel()
	{
		TransitTo( TransitMode.ViewUnit );
	}

	#endregion

}
