/*
 * Holds one player's saved state for a save slot and the rules that change it: team decks built
 * from the members dictionary, aura book stock and selection, stage clear stars, stamina and arena
 * ticket regeneration, and local persistence. Member numbers are stored as string keys in members
 * and deck arrays hold those numbers, so the deck builders resolve slots through GetMember and
 * leave null for empty or unknown ones. Several list properties forward into inheritData, so
 * replacing inheritData swaps all of them at once. Load reads an encrypted JSON string from
 * PlayerPrefs under an HMAC-derived key, falls back to a fresh Reset instance, and sets saveSlot
 * and ckey, which Save and the system-data helpers depend on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Diagnostics;

public partial class PlayerInfo
{
	/// <summary>
	/// Chooses which PlayerPrefs keys Save and SavePlayerSystemData use; Load assigns it after
	/// deserializing, so it need not come from the stored JSON.
	/// </summary>
	[System.NonSerialized]
	public int saveSlot;

	/// <summary>
	/// Set only by SavePlayerSystemData, by Load from the system data record, and to empty by
	/// Reset.
	/// </summary>
	public string ckey{ get; private set;}

	/// <summary>
	/// Number of editable slots per deck; CreateEditDeck reads indices 0 to 4 of the selected Deck,
	/// and index 4 is the slot the friend handling in CreateDeck and CreateDeckEx overwrites.
	/// </summary>
	public static int MAX_EDIT_MEMBER { get { return 5; } }

	public string version;
	public int userId;
	public int lastEulaUpdate;
	public bool isAgreeEula(){
		// Any positive update stamp counts as agreement; 0 or a negative value means not agreed.
		return lastEulaUpdate > 0;
	}
	public bool isValidUid()
	{
		// Accepts exactly the nine-digit values starting with 1, from 100000000 through 199999999,
		// so the 0 set by Reset fails.
		return userId >= 100000000 && userId < 200000000;
	}
	public static string ToUserId(int userId) {
		// Zero-pads to at least nine digits, e.g. 42 becomes "000000042"; larger values are not
		// cut.
		return userId.ToString ("D9");
	}
	public string name;
	public string birthDay2 = string.Empty;
	public bool isBirthDay2Check{
		// Any non-empty string counts as checked; Reset does not clear birthDay2.
		get{ return birthDay2 != string.Empty; }
	}
	/// <summary>
	/// Backing store for knownIds, newUnits, favoriteUnits, knownAuraBooks, newAuraBooks,
	/// oldFriends and favoriteFriends; SerializeInheritData exports it alone and
	/// DesirializeInheritData replaces it whole.
	/// </summary>
	public PlayerInheritData inheritData = new PlayerInheritData();
	public int gem;
	public int normalGem;
	public int rareGem;
	public int specialGem;

	public int money;
	public int rank;
	public int exp;
	public int stamina;
	/// <summary>
	/// Moved one point per UpdateStaminaForDisplay call toward stamina, so the shown value can lag
	/// the real one.
	/// </summary>
	public int staminaForDisplay;
	public bool isInheritData;
	/// <summary>
	/// Time base from which regeneration is counted; UpdateStamina advances it by whole intervals
	/// only, keeping the partial remainder.
	/// </summary>
	public int lastStaminaTime;
	/// <summary>
	/// Set by ReserveStamina and cleared by ApplyReservedStamina; while set, the reserved pair
	/// waits to replace stamina and lastStaminaTime.
	/// </summary>
	public bool isStaminaReserved;
	public int reservedStamina;
	public int reservedLastStaminaTime;

	/// <summary>
	/// Holds one BattleType as an int, so the isArenaBattle, isHunterMission and IsTreasureHunter
	/// flags cannot be true together.
	/// </summary>
	public int battleType;
	public int arenaTicket;
	public int lastArenaTicketTime;
	public int arenaId;
	public int dungeonTypeIndex;
	public int dungeonIndex ;
	public int stageIndex ;
	public int[] stageIds ;
	public bool isBgmOn;
	public bool isSeOn;
	public float bgmVolume = 1;
	public float seVolume = 1;
	public bool isHpBarOn;
	public bool isEnableTouchAuto;
	public bool isEnableAutoMap;
	public bool isEnableLoseTips;
	public bool isGrowthPushOn = true;
	public int fastForward = 1;
	public bool isAuto;
	public int teamCount;
	public int teamIndex;
	/// <summary>
	/// One Deck per team, created by Reset with teamCount entries; teamIndex selects the active
	/// one.
	/// </summary>
	public List<Deck> deck = new List<Deck> ();
	public int arenaTeamIndex;
	public List<Deck> arenaDeck = new List<Deck> ();
	public List<MultiDeck> treasureDeck = new List<MultiDeck>();
	public string arenaHash = string.Empty;
	public int lastTreasureHunterTime;
	public List<TreasureSneakDeepFloorInfo> treasureSneakDeepFloorInfos = new List<TreasureSneakDeepFloorInfo>();
	public bool isAgreeConfirmRule;
	public TutorialInfo tutorial = new TutorialInfo();

	public MemberInfo friend;
	/// <summary>
	/// Keyed by the member number as a string, e.g. number 12 under "12", the form GetMember,
	/// AddMember, RemoveMember and ReloadDeck all use.
	/// </summary>
	public Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>();
	public int memberSlotCount;
	public FriendInfo friendInfo;
	public List<FriendInfo> friends = new List<FriendInfo>();
	public int friendSlotCount;
	public int auraBookSlotCount;
	public int friendPoint;
	public int numNewMails;
	public int numHxRClearSubjects;
	public int requestCount;
	public int _auraBookInfo = -1;// あくまで保存するためのものなので、基本auraBook.id == _auraBookInfo
	public List<AuraBookInfo> auraBooks = new List<AuraBookInfo>();
	public int unitSortNo;
	public bool unitSortOrderReverse;
	public int friendSortNo;
	public bool friendSortOrderReverse;
	public List<FriendMailInfo> friendMails = new List<FriendMailInfo>();
	public List<PlayerConfirmDialog> confirmDialog = new List<PlayerConfirmDialog>();

	/// <summary>
	/// Keeps the smallest floor reported per dungeon: with 5 stored, applying 3 stores 3 while
	/// applying 7 leaves 5; a dungeon with no record takes the given floor as its first value.
	/// </summary>
	public void ApplyTreasureSneakDeepFloor(int dungeonId, int floor)
	{
		TreasureSneakDeepFloorInfo info = treasureSneakDeepFloorInfos.Find(_info => _info.dungeonId == dungeonId);
		if (info != null)
		{
			if (info.deepFloor > floor)
			{
				info.deepFloor = floor;
			}
		}
		else
		{
			treasureSneakDeepFloorInfos.Add(new TreasureSneakDeepFloorInfo(dungeonId, floor));
		}
	}

	/// <summary>
	/// Returns 0 for a dungeon with no record, which callers cannot tell apart from a stored floor
	/// of 0.
	/// </summary>
	public int GetTreasureSneakDeepFloor(int dungeonId)
	{
		TreasureSneakDeepFloorInfo info = treasureSneakDeepFloorInfos.Find(_info => _info.dungeonId == dungeonId);
		if (info != null)
		{
			return info.deepFloor;
		}
		return 0;
	}

	public bool isArenaBattle {
		get { return IsBattleType (BattleType.Arena); }
		// Setting false switches to Mission whatever the current type is, so clearing this flag
		// also ends HxM or Treasure; the two properties below behave the same way.
		set {
			BattleType type = (value) ? BattleType.Arena : BattleType.Mission;
			SetBattleType (type);
		}
	}
	public bool isHunterMission {
		get { return IsBattleType (BattleType.HxM); }
		set {
			BattleType type = (value) ? BattleType.HxM : BattleType.Mission;
			SetBattleType (type);
		}
	}
	public bool IsTreasureHunter
	{
		get { return IsBattleType(BattleType.Treasure); }
		set {
			BattleType type = (value) ? BattleType.Treasure : BattleType.Mission;
			SetBattleType(type);
		}
	}
	public MemberInfo[] CreateDeck() {
		return CreateDeck(teamIndex);
	}
	/// <summary>
	/// Returns six entries: the five edit slots of the chosen team, then the friend at index 5,
	/// which may be null. When the friend's unit is a double-character main, edit slot 4 is set to
	/// null, so that team member is dropped from the result.
	/// </summary>
	public MemberInfo[] CreateDeck(int teamIndex) {
		List<MemberInfo>memberInfos = new List<MemberInfo>( CreateEditDeck(deck, teamIndex) );
		memberInfos.Add (friend);
		if( friend != null ) {
			Unit unit = GlobalObject.instance.GetUnit( friend.unitId );
			if( unit != null && unit.IsDoubleCharacterMain ) {
				memberInfos[MAX_EDIT_MEMBER-1] = null;
			}
		}
		return memberInfos.ToArray ();
	}
	public MemberInfo[] CreateDeckEx() {
		return CreateDeckEx(deck, teamIndex);
	}

	/// <summary>
	/// Fills pair units instead of dropping members: for slots 0 and 1, a double-character main is
	/// cloned with unitId and selfPairId set to unit.pairUnitId and written to slot i+2, so slot 0
	/// overwrites slot 2 and slot 1 overwrites slot 3. A paired friend writes its clone into slot
	/// 4, and the friend itself stays at index 5.
	/// </summary>
	public MemberInfo[] CreateDeckEx(List<Deck> selectDeck, int teamIndex) {
		List<MemberInfo>memberInfos = new List<MemberInfo>( CreateEditDeck(selectDeck, teamIndex) );
		memberInfos.Add (friend);

		for(int i=0; i<2; i++) {
			MemberInfo memberInfo = memberInfos[i];
			if( memberInfo == null ) {
				continue;
			}
			Unit unit = GlobalObject.instance.GetUnit( memberInfo.unitId );
			if( unit != null && unit.IsDoubleCharacterMain ) {
				MemberInfo pairInfo = memberInfo.Clone();
				pairInfo.selfPairId = unit.pairUnitId;
				pairInfo.unitId = unit.pairUnitId;
				memberInfos[ i + 2 ] = pairInfo;
			}
		}

		if( friend != null ) {
			Unit unit = GlobalObject.instance.GetUnit( friend.unitId );
			if( unit != null && unit.IsDoubleCharacterMain ) {
				MemberInfo pairInfo = friend.Clone();
				pairInfo.selfPairId = unit.pairUnitId;
				pairInfo.unitId = unit.pairUnitId;
				memberInfos[MAX_EDIT_MEMBER-1] = pairInfo;
			}
		}

		return memberInfos.ToArray ();
	}
	public MemberInfo[] CreateEditDeck() {
		return CreateEditDeck(deck, teamIndex);
	}
	public MemberInfo[] CreateEditDeck(int teamIndex) {
		return CreateEditDeck(deck, teamIndex);
	}
	/// <summary>
	/// Reads five numbers from selectDeck[teamIndex]; 0 or less gives null, and a positive number
	/// with no members entry also gives null through GetMember. A teamIndex outside the list
	/// throws.
	/// </summary>
	public MemberInfo[] CreateEditDeck(List<Deck> selectDeck, int teamIndex) {
		MemberInfo[] memberInfos = new MemberInfo[MAX_EDIT_MEMBER];
		for (int i = 0; i < MAX_EDIT_MEMBER; i ++) {
			int no = selectDeck[teamIndex][i];
			if (no > 0) {
				memberInfos [i] = GetMember (selectDeck[teamIndex][i]);
			} else {
				memberInfos [i] = null;
			}
		}
		return memberInfos;
	}
	/// <summary>
	/// Same pairing of slots 0 and 1 into slots 2 and 3 as CreateDeckEx, but returns only the five
	/// edit slots, with no friend entry.
	/// </summary>
	public MemberInfo[] CreateArenaDeckEx(List<Deck> selectDeck, int teamIndex) {
		List<MemberInfo>memberInfos = new List<MemberInfo>( CreateEditDeck (selectDeck, teamIndex) );

		for(int i=0; i<2; i++) {
			MemberInfo memberInfo = memberInfos[i];
			if( memberInfo == null ) {
				continue;
			}
			Unit unit = GlobalObject.instance.GetUnit( memberInfo.unitId );
			if( unit != null && unit.IsDoubleCharacterMain ) {
				MemberInfo pairInfo = memberInfo.Clone();
				pairInfo.unitId = unit.pairUnitId;
				pairInfo.selfPairId = unit.pairUnitId;
				memberInfos[ i + 2 ] = pairInfo;
			}
		}

		return memberInfos.ToArray ();
	}
	/// <summary>
	/// The no-argument form applies pairing through CreateArenaDeckEx, while the indexed form below
	/// returns the raw edit slots without pairing.
	/// </summary>
	public MemberInfo[] CreateArenaEditDeck() {
		return CreateArenaDeckEx(arenaDeck, arenaTeamIndex);
	}
	public MemberInfo[] CreateArenaEditDeck(int arenaTeamIndex) {
		return CreateEditDeck(arenaDeck, arenaTeamIndex);
	}

	/// TreasureHunter用の最初の編成(編成/待機)
	public MemberInfo[] CreateTreasureEditSelectionDeck(int treasureDungeonId)
	{
		// GetTreasureDeck creates and stores an empty deck when the dungeon has none, and zeroes
		// stale numbers in an existing one before it is read here.
		MultiDeck deck = GetTreasureDeck(treasureDungeonId);
		return CreateEditDeck(deck.selectionDeckUnits);
	}
	/// TreasureHunter用の最初の編成(編成/待機)
	public MemberInfo[] CreateTreasureEditWaitDeck(int treasureDungeonId)
	{
		MultiDeck deck = GetTreasureDeck(treasureDungeonId);
		return CreateEditDeck(deck.waitDeckUnits);
	}

	/// <summary>
	/// シーフDのデッキを返す
	/// </summary>
	/// <param name="dungeonId">シーフDのこと</param>
	/// <returns>含まれていなかったら新しいデッキを生成して返す</returns>
	public MultiDeck GetTreasureDeck(int dungeonId)
	{
		// An existing deck is cleaned by ReloadDeck on every lookup, so returned slots hold
		// numbers present in members or 0.
		MultiDeck deck = treasureDeck.Find(td => td.IsExist(dungeonId));
		if (deck != null)
		{
			ReloadDeck(deck);
			return deck;
		}
		// 新規作成
		MultiDeck newDeck = MultiDeck.Create((int)BattleType.Treasure, dungeonId, 6, 12, -1);
		treasureDeck.Add(newDeck);
		return newDeck;
	}

	/// <summary>
	/// デッキのユニット編成が合ってるかチェックして、存在しないユニットによる空を0に上書きする
	/// </summary>
	/// <param name="deck"></param>
	private void ReloadDeck(MultiDeck deck)
	{
		// 編成
		for (int i = 0; i < deck.selectionDeckUnits.Length; i++)
		{
			// A slot survives only if its number is a key in members; a slot already at 0 is
			// rewritten to 0, so empty slots are unaffected.
			if (members.ContainsKey(deck.selectionDeckUnits[i].ToString()))
				continue;

			deck.selectionDeckUnits[i] = 0;
		}

		// 待機
		for (int i = 0; i < deck.waitDeckUnits.Length; i++)
		{
			if (members.ContainsKey(deck.waitDeckUnits[i].ToString()))
				continue;

			deck.waitDeckUnits[i] = 0;
		}
	}

	/// <summary>
	/// ユニットNoの配列から、編成R用のメンバー配列を作る
	/// </summary>
	/// <param name="units">ユニットNoの配列</param>
	/// <returns>メンバー配列</returns>
	private MemberInfo[] CreateEditDeck(int[] units)
	{
		// Unlike the public CreateEditDeck, the result length follows the array, not
		// MAX_EDIT_MEMBER.
		MemberInfo[] memberInfos = new MemberInfo[units.Length];
		for (int i = 0; i < units.Length; i++)
		{
			int no = units[i];
			if (no > 0)
			{
				memberInfos[i] = GetMember(units[i]);
			}
			else
			{
				memberInfos[i] = null;
			}
		}
		return memberInfos;
	}

	private bool IsInTreasureDeck(int dungeonId) {
		return treasureDeck.Find (td => td.IsExist(dungeonId)) != null;
	}

	/// <summary>
	///  TreasureHunter用
	/// </summary>
	public void SetTreasureSelectionDeck(int _dungeonId, int _deckIndex, int _unitNo)
	{
		SetTreasureDeck(true, _dungeonId, _deckIndex, _unitNo);
	}

	/// <summary>
	///  TreasureHunter用
	/// </summary>
	public void SetTreasureWaitDeck(int _dungeonId, int _deckIndex, int _unitNo)
	{
		SetTreasureDeck(false, _dungeonId, _deckIndex, _unitNo);
	}

	/// <summary>
	///  TreasureHunter用
	/// </summary>
	private void SetTreasureDeck(bool isSelectionDeck, int _dungeonId, int _deckIndex, int _unitNo)
	{
		// Goes through GetTreasureDeck, so the deck is created if needed and cleaned before the
		// write; an index outside the chosen array throws IndexOutOfRangeException.
		MultiDeck _treasureDeck = GetTreasureDeck(_dungeonId);

		if (isSelectionDeck)
		{
			_treasureDeck.selectionDeckUnits[_deckIndex] = _unitNo;
		}
		else
		{
			_treasureDeck.waitDeckUnits[_deckIndex] = _unitNo;
		}
	}
	
	/// <summary>
	/// Calls to this method only take effect in builds that define DEBUG_ROM, and the same holds
	/// for DumpMembers.
	/// </summary>
	[Conditional("DEBUG_ROM")]
	public void DumpDeck() {
		string text = "";
		text += string.Format ("curdeck[{0}] ", teamIndex);
		for(int i = 0; i < deck.Count; i++) {
			for(int j = 0; j < 6; j++) {
				text += deck [i].deck [j].ToString () + "/";
			}
			text += ", ";
		}
	}
	[Conditional("DEBUG_ROM")]
	public void DumpMembers() {
		string text = "";
		foreach( MemberInfo m in members.Values ) {
			text += string.Format ("#{0}:{1}({2})/", m.no, m.unitId, m.level);
		}
	}

	/// <summary>
	/// No.で指定した MemberInfo を取得する。
	/// </summary>
	/// <returns>The member.</returns>
	/// <param name="no">No.</param>
	public MemberInfo GetMember(int no) {
		// Returns null for an unknown number, which the deck builders rely on to show a missing
		// member as an empty slot.
		if (!members.ContainsKey (no.ToString())) {
			return null;
		}
		return members [no.ToString()];
	}

	/// <summary>
	/// no で指定した unit は新しく入手したものか?
	/// </summary>
	/// <returns><c>true</c>, if new unit<c>false</c> otherwise.</returns>
	/// <param name="no">No.</param>
	public bool isNewUnit(int no)
	{
		// newUnits and favoriteUnits hold member numbers, as AddMember and RemoveMember show.
		return newUnits.Contains (no);
	}

	/// <summary>
	/// no で指定した unit はお気に入りか?
	/// </summary>
	/// <returns><c>true</c> if this instance is favorite unit the specified no; otherwise, <c>false</c>.</returns>
	/// <param name="no">No.</param>
	public bool isFavoriteUnit(int no)
	{
		return favoriteUnits.Contains (no);
	}

	public bool isNewFriend(int userId)
	{
		return !oldFriends.Contains(userId);
	}

	public bool isFavoriteFriend(int userId)
	{
		return favoriteFriends.Contains(userId);
	}

	/// <summary>
	/// no で指定した unit は見たことある（持ってた）unit か?
	/// </summary>
	/// <returns><c>true</c> if this instance is known unit the specified no; otherwise, <c>false</c>.</returns>
	/// <param name="no">No.</param>
	public bool isKnownUnit(int no)
	{
		// knownIds is filled with unitId values by AddMember and AddInheritMember, so the argument
		// is compared as a unit id, and removing a member never clears it.
		return knownIds.Contains (no);
	}

	public void AddMember(MemberInfo memberInfo) {
		// Dictionary.Add throws ArgumentException on a duplicate number, before newUnits or
		// knownIds change.
		members.Add(memberInfo.no.ToString(), memberInfo);
		newUnits.Add(memberInfo.no);
		if (!knownIds.Contains(memberInfo.unitId)) {
			knownIds.Add(memberInfo.unitId);
		}
	}

	public void AddInheritMember(ResUnit[] units)
	{
		// Replaces the whole member set from the received units; newUnits and favoriteUnits stay
		// as they are, and a duplicate number throws before the flag is cleared or anything is
		// saved.
		members.Clear();
		foreach( var u in units)
		{
			var member = new MemberInfo(u);
			members.Add(member.no.ToString(), member);
			if (!knownIds.Contains(member.unitId)) {
				knownIds.Add(member.unitId);
			}
		}
		//受け取ったらフラグを折る
		isInheritData = false;
		Save ();
	}

	public void RemoveMember(MemberInfo memberInfo) {
		int removedNo = memberInfo.no;
		// Clears only the first matching slot in each team deck, then drops the number from
		// members, newUnits and favoriteUnits. Arena decks are not touched here; treasure decks
		// lose the number on their next ReloadDeck.
		for (int i = 0; i < deck.Count; i ++) {
			for(int j = 0; j < deck[i].Length; j ++) {
				if (deck[i][j] == removedNo) {
					deck[i][j] = 0;
					break;
				}
			}
		}

		members.Remove(removedNo.ToString());
		if (newUnits.Contains (removedNo)) {
			newUnits.Remove(removedNo);
		}
		if (favoriteUnits.Contains (removedNo)) {
			favoriteUnits.Remove(removedNo);
		}
	}

	/// <summary>
	/// An id seen for the first time is flagged in both newAuraBooks and knownAuraBooks; adding the
	/// same id later does not flag it as new again.
	/// </summary>
	public void AddAuraBook(AuraBookInfo auraBook)
	{
		RemoveAuraBook (auraBook);
		auraBooks.Add(auraBook);
		if (!knownAuraBooks.Contains(auraBook.id))
		{
			newAuraBooks.Add(auraBook.id);
			knownAuraBooks.Add(auraBook.id);
		}
	}

	public void SetAuraBook(int bid)
	{
		// Selects only a book currently held; an unknown id stores -1, meaning nothing is
		// selected.
		AuraBookInfo auraBook = FindAuraBook(bid);
		if (auraBook == null)
		{
			_auraBookInfo = -1;
		}
		else
		{
			_auraBookInfo = auraBook.id;
		}
	}

	public void UseAuraBook(int bid)
	{
		// Consumes one copy; when the count reaches 0 or below, the book leaves auraBooks and, if
		// it was selected, the selection resets to -1. An unknown id does nothing.
		AuraBookInfo auraBook = FindAuraBook(bid);
		if (auraBook == null)
		{
			return;
		}
		auraBook.possess--;
		if (auraBook.possess <= 0)
		{
			if (_auraBookInfo == auraBook.id)
			{
				_auraBookInfo = -1;
			}
			auraBooks.Remove(auraBook);
		}
	}

	public void EjectAuraBook()
	{
		_auraBookInfo = -1;
	}


	public AuraBookInfo FindAuraBook(int id)
	{
		return auraBooks.Find(auraBook => auraBook.id == id);
	}

	public AuraBookInfo auraBookInfo
	{
		get
		{
			// Returns a new object rather than the stored entry, so changing the result leaves
			// auraBooks alone; with no selection or a missing book it returns a
			// default-constructed AuraBookInfo.
			AuraBookInfo auraBook = FindAuraBook(_auraBookInfo);
			if (auraBook == null)
			{
				return new AuraBookInfo();
			}
			else
			{
				return new AuraBookInfo(auraBook.id, auraBook.possess);
			}
		}
	}

	public bool isNewAuraBook(int id)
	{
		return newAuraBooks.Contains(id);
	}

	public void SetUnitSortNo(int _unitSortNo, bool _unitSortOrderReverse = false) {
		unitSortNo = _unitSortNo;
		unitSortOrderReverse = _unitSortOrderReverse;
		Save ();
	}

	public void SetFriendSortNo(int _friendSortNo, bool _friendSortOrderReverse = false)
	{
		friendSortNo = _friendSortNo;
		friendSortOrderReverse = _friendSortOrderReverse;
		Save();
	}

	/// <summary>
	/// These properties hand out the live lists inside inheritData, so Add, Remove and Clear on
	/// them change inheritData directly.
	/// </summary>
	public List<int> knownIds {
		get {
			return inheritData.knownIds;
		}
	}
	public List<int> knownAuraBooks
	{
		get
		{
			return inheritData.knownAuraBooks;
		}
	}
	public List<int> newUnits {
		get {
			return inheritData.newUnits;
		}
	}
	public List<int> favoriteUnits
	{
		get {
			return inheritData.favoriteUnits;
		}
	}
	public List<int> newAuraBooks
	{
		get
		{
			return inheritData.newAuraBooks;
		}
	}
	public List<int> oldFriends {
		get {
			return inheritData.oldFriends;
		}
	}
	public List<int> favoriteFriends
	{
		get {
			return inheritData.favoriteFriends;
		}
	}
	[System.NonSerialized]
	private GlobalObject globalObject = null;
	/// <summary>
	/// Caches GlobalObject.instance on first use.
	/// </summary>
	private GlobalObject GlobalObjectInstance {
		get {
			if (null == globalObject) {
				globalObject = GlobalObject.instance;
			}
			return globalObject;
		}
	}

	public void SetConfirmDialog_Stage( int stageId ) {
		// Records a stage only once and saves only when a new entry is added.
		if( CheckConfirmDialog(PlayerConfirmDialogEnum.Stage, stageId) ) {
			return;
		}
		confirmDialog.Add( new PlayerConfirmDialog(0, stageId) );
		Save ();
	}

	public bool CheckConfirmDialog_Stage( int stageId ) {
		return CheckConfirmDialog(PlayerConfirmDialogEnum.Stage, stageId);
	}

	private bool CheckConfirmDialog( PlayerConfirmDialogEnum type, int id ) {
		int _type = (int)type;
		PlayerConfirmDialog info = confirmDialog.Find (pcd => pcd.type == _type && pcd.id == id);
		return info != null;
	}

	[System.NonSerialized]
	public List<StageClearInfo> stageClearInfos = new List<StageClearInfo>();

	public class StageClearInfo
	{
		public int stage;
		public int star;
		public StageClearInfo() {}

		public StageClearInfo(int stage, int star) {
			this.stage = stage;
			this.star = star;
		}
	}

	public void SetStageClearInfo(int stage, int star) {
		// Saves only when an entry is added or its star count differs; a new count replaces the
		// old one even if it is lower.
		StageClearInfo info = stageClearInfos.Find( obj => obj.stage == stage );
		if( info == null ) {
			stageClearInfos.Add( new StageClearInfo(stage, star) );
			Save ();
		} else if( info.star != star ) {
			info.star = star;
			Save ();
		}
	}
	public void ResetStageClearInfo( int stage ) {
		foreach( StageClearInfo info in stageClearInfos ) {
			if( info.stage == stage ) {
				// Returns right after Remove, because continuing the foreach over a modified list
				// would throw InvalidOperationException.
				stageClearInfos.Remove( info );
				Save ();
				return;
			}
		}
	}
	public StageClearInfo GetStageClearInfo( int stage ) {
		foreach( StageClearInfo info in stageClearInfos ) {
			if( info.stage == stage ) {
				return info;
			}
		}

		return null;
	}
	public int GetStageStar( int stage ) {
		StageClearInfo info = GetStageClearInfo(stage);
		// Stages without a record report 0 stars.
		return (info != null) ? info.star : 0;
	}

	public class HxMTryInfo
	{
		public int category;
		public int id;
		public int stat;
		public HxMTryInfo() {}
		public HxMTryInfo(int category, int id, int stat)
		{
			this.category = category;
			this.id = id;
			this.stat = stat;
		}
	}

	public List<int> hxmTryInfos = new List<int>();

	public void SetHxMTryInfo(int stageId)
	{
		// Adds each stage id once and saves only on the first add.
		if (!hxmTryInfos.Contains(stageId))
		{
			hxmTryInfos.Add(stageId);
			Save();
		}
	}

	public bool IsValidHxmTryInfo(int stageId)
	{
		return hxmTryInfos.Contains(stageId);
	}
	private static PlayerParamInfo playerParamInfo {
		get {
			return GlobalObject.instance.playerParamInfo;
		}
	}

	/// <summary>
	/// Read from the global player parameters on every access, so it follows their current value.
	/// </summary>
	public static int MAX_ARENA_TICKET {
		get {
			return playerParamInfo.maxBt;
		}
	}

	public int GetNeedExp() {
		return GetNeedExp(this.rank);
	}
	public static int GetNeedExp(int rank) {
		return playerParamInfo.GetExp(rank);
	}
	
	public int GetStamina() {
		return GetStamina(this.rank);
	}
	public static int GetStamina(int rank) {
		return playerParamInfo.GetStamina(rank);
	}

	public bool IsMaxStamina() {
		// Full means at or above the rank's cap, over means strictly above: with a cap of 100,
		// stamina 100 is full but not over, and 120 is both.
		return GetStamina() <= stamina;
	}
	
	public int GetStaminaLimit() {
		// Twice the rank's cap, the upper bound UpdateStaminaForDisplay clamps to.
		return GetStamina() * 2;
	}

	public bool IsOverStamina() {
		return GetStamina() < stamina;
	}

	public static int GetMaxFp() {
		return 2500;	// ここだけ定数決め打ち
	}

	public void SetBattleType(BattleType battleType) {
		this.battleType = (int)battleType;
	}

	public bool IsBattleType(BattleType battleType) {
		return this.battleType == (int)battleType;
	}

	public int GetDeckCost() {
		return GetDeckCost(this.rank);
	}
	public static int GetDeckCost(int rank) {
		return playerParamInfo.GetCost(rank);
	}

	/// <summary>
	/// Returns seconds until the next point. Counts whole intervals since lastStaminaTime: with 180
	/// seconds per point and 400 elapsed, staminaUp is 2 and lastStaminaTime moves forward 360,
	/// keeping 40 seconds toward the next point. A negative gap counts as 0.
	/// </summary>
	public int UpdateStamina() {
		int timeNow = TimeUtil.GetNowTime ();
		int timeBase = lastStaminaTime;
		int timeDiff = Mathf.Max (0, timeNow - timeBase);
		// The division is integer division done before the float cast, so the floor is already
		// applied.
		int staminaUp = Mathf.FloorToInt ((float)(timeDiff / playerParamInfo.secondPerStamina));
		int timeLeft = 0;
		if (staminaUp > 0) {
			// Gains fill stamina only up to the rank's cap, and a value already over the cap is
			// kept as it is.
			stamina = Mathf.Max (stamina, Mathf.Min (stamina + staminaUp, GetStamina()));
			// The time base advances by all whole intervals even when the cap absorbed part of the
			// gain.
			lastStaminaTime += playerParamInfo.secondPerStamina * staminaUp;
			// After a gain the full interval is returned, not the remainder; with no gain, 100
			// seconds elapsed at 180 per point returns 80.
			timeLeft = playerParamInfo.secondPerStamina;
		} else {
			timeLeft = playerParamInfo.secondPerStamina - timeDiff;
		}

		return timeLeft;
	}
	
	public void UpdateStaminaForDisplay()
	{
		// Moves one step per call toward stamina and stops once equal; the clamp keeps the shown
		// value between 0 and GetStaminaLimit.
		if (staminaForDisplay == stamina) return;
		const int DiffValue = 1;
		staminaForDisplay += (staminaForDisplay >= stamina) ? -DiffValue : DiffValue;
		staminaForDisplay = Mathf.Clamp(staminaForDisplay, 0, GetStaminaLimit());
	}

	/// <summary>
	/// Stores a stamina value and time base without touching the live ones; nothing changes until
	/// ApplyReservedStamina runs.
	/// </summary>
	public void ReserveStamina( int stamina, int lastStaminaTime )
	{
		// 予約
		this.isStaminaReserved = true;
		this.reservedStamina = stamina;
		this.reservedLastStaminaTime = lastStaminaTime;
	}

	public void ApplyReservedStamina()
	{
		// Does nothing unless a reservation is pending; applying clears the flag and saves.
		if( this.isStaminaReserved )
		{
			// 反映
			this.isStaminaReserved = false;
			this.stamina = this.reservedStamina;
			this.lastStaminaTime = this.reservedLastStaminaTime;
			
			this.Save();
		}
	}

	/// <summary>
	/// Same interval counting as UpdateStamina with secondPerArenaTicket, but after a gain the
	/// count is capped at MAX_ARENA_TICKET, so a count above the cap is lowered to it.
	/// </summary>
	public int UpdateArenaTicket() {
		int timeNow = TimeUtil.GetNowTime ();
		int timeBase = lastArenaTicketTime;
		int timeDiff = timeNow - timeBase;
		int ticketUp = Mathf.FloorToInt ((float)(timeDiff / playerParamInfo.secondPerArenaTicket));
		int timeLeft = 0;
		if (ticketUp > 0) {
			arenaTicket += ticketUp;
			arenaTicket = Mathf.Min (arenaTicket, PlayerInfo.MAX_ARENA_TICKET);
			lastArenaTicketTime += playerParamInfo.secondPerArenaTicket * ticketUp;
			timeLeft = playerParamInfo.secondPerArenaTicket;
		} else {
			timeLeft = playerParamInfo.secondPerArenaTicket - timeDiff;
		}
		
		return timeLeft;
	}

	public bool IsMaxArenaTicket() {
		// Uses equality, so a count above MAX_ARENA_TICKET reports false.
		return PlayerInfo.MAX_ARENA_TICKET == arenaTicket;
	}

	public class TreasureSneakDeepFloorInfo
	{
		public int dungeonId;
		public int deepFloor;

		public TreasureSneakDeepFloorInfo() { }

		public TreasureSneakDeepFloorInfo(int dungeonId, int floor)
		{
			this.dungeonId = dungeonId;
			this.deepFloor = floor;
		}
	}

	/// <summary>
	/// Restores defaults for a new player. It clears knownIds, newUnits and favoriteUnits inside
	/// inheritData but leaves the other inherit lists, inheritData itself, saveSlot, version, the
	/// gem counts and birthDay2.
	/// </summary>
	public void Reset() {
		// Uses saveSlot, so it must be set before Reset runs, as Load does.
		BattleMilestone.Reset(saveSlot);
		LocalFile.Version.ResetUTC();
		userId = 0;

		name = string.Empty;
		
		money = 0;
		rank = 1;
		exp = 0;
		ckey = string.Empty;
		
		// Runs after rank is set to 1, so stamina starts full at the rank 1 cap.
		stamina = GetStamina();
		lastStaminaTime = TimeUtil.GetNowTime ();
		isStaminaReserved = false;

		SetBattleType(BattleType.Mission);
		arenaHash = string.Empty;
		arenaId = ArenaData.NOT_OPEN_ARENA_ID;
		teamCount = 5;
		teamIndex = 0;
		deck.Clear ();
		// Five empty team decks and three empty arena decks are rebuilt, matching teamIndex and
		// arenaTeamIndex of 0.
		for( int i = 0; i < teamCount; i ++ ) {
			Deck d = new Deck();
			d.Clear();
			deck.Add( d );
		}
		arenaTeamIndex = 0;
		arenaDeck.Clear ();
		for( int i = 0; i < 3; i ++ ) {
			Deck d = new Deck();
			d.Clear();
			arenaDeck.Add( d );
		}
		lastTreasureHunterTime = 0;
		treasureDeck.Clear();
		treasureSneakDeepFloorInfos.Clear();

		dungeonTypeIndex = 0;
		dungeonIndex = 0;
		stageIndex = 0;
		stageIds = new int[ 0 ];
		isBgmOn = true;
		isSeOn = true;
		bgmVolume = 1.0f;
		seVolume = 1.0f;
		isHpBarOn = true;
		isEnableTouchAuto = false;
		isEnableAutoMap = false;
		isEnableLoseTips = false;
		isAuto = false;
		fastForward = 1;
		confirmDialog = new List<PlayerConfirmDialog>();
		
		members.Clear ();
		knownIds.Clear();
		newUnits.Clear ();
		favoriteUnits.Clear ();
		memberSlotCount = 50;
		
		friend = new MemberInfo ();
		friend.Reset ();
		friends.Clear ();
		auraBooks.Clear();
		friendSlotCount = 10;
		auraBookSlotCount = 10;
		friendInfo = new FriendInfo ();
		friendInfo.Reset ();
		friendPoint = 0;

		stageClearInfos.Clear();
		tutorial = new TutorialInfo ();
	}

	public static int CreateRandomUserId() {
		return Rnd.Range(0, 1000000000);
	}

	/// <summary>
	/// Serialize and Deserialize share these values, so a stored string written with a different
	/// key or IV fails to decrypt and Load then starts a fresh player.
	/// </summary>
	static readonly string playerInfoKey = GameSettings.Get("GAME_PLAYER_INFO_KEY", "<player-info-key>");
	static readonly string playerInfoIv = GameSettings.Get("GAME_PLAYER_INFO_IV", "<player-info-iv>");

	string Serialize()
	{
		var src = JsonMapper.ToJson(this);
		return GameStateXML.EncryptRJ128( src,playerInfoKey, playerInfoIv );
	}
	
	static PlayerInfo Deserialize(string json)
	{
		PlayerInfo pinfo = null;
		try
		{
			// Trailing '\0' characters left in the decrypted text are trimmed so they don't reach
			// the JSON parser; any failure in decrypting or parsing yields null instead of an
			// exception.
			json = GameStateXML.DecryptRJ128(json,playerInfoKey, playerInfoIv).TrimEnd('\0');
			pinfo = JsonMapper.ToObject<PlayerInfo>( json );
		}
		catch (Exception)
		{
		}
		return pinfo;
	}

	//引継ぎ用を書き出す
	public string SerializeInheritData()
	{
		return JsonMapper.ToJson(inheritData);
	}


	//引継ぎのデータを読み込む
	public bool DesirializeInheritData(string ckey, ResLoginInherit inherit)
	{
		//一応リセットしておく
		Reset();

		//セーブスロット作る前に先にセーブしてしまう	
		if( !SavePlayerSystemData(ckey) ) {
			// Returns false before userId or inheritData change when the system data could not be
			// stored, leaving the state from Reset.
			return false;
		}
		try
		{
			userId = inherit.uid;
			// Without inherit info the current inheritData stays, already partly cleared by Reset;
			// with it, all the lists are replaced and isInheritData stays true until
			// AddInheritMember clears it.
			if (!string.IsNullOrEmpty(inherit.info))
			{
				inheritData = JsonMapper.ToObject<PlayerInheritData>( inherit.info );
				isInheritData = true;
			}
			//セーブ
			Save();
			return true;
		}
		catch (Exception)
		{
		}
		// Any exception, including malformed info JSON, returns false; inheritData keeps whatever
		// it held before the failure.
		return false;
		
	}

	public void Save()
	{
		// Stores the encrypted text under a key derived from saveSlot, so each slot has its own
		// entry.
		string line = Serialize();
		PlayerPrefs.SetString(ConvertSh256Hex("PlayerInfo", saveSlot), line);
	}

	public static PlayerInfo Load(int saveSlot)
	{
		PlayerInfo data = null;
		//ここでの処理がおおいけどバージョンが揃うまでは仕方が無い
		string json = PlayerPrefs.GetString( ConvertSh256Hex("PlayerInfo", saveSlot), string.Empty );
		// An empty string means nothing is stored; a stored string that fails Deserialize gives
		// null, which also falls through to a fresh player below.
		if (json != string.Empty)
		{
			data = Deserialize( json );
			VersionUpdate(data);
		}


		if( data == null ) {
			//データがないために作成 
			data = new PlayerInfo();
			// Assigned before Reset because Reset passes saveSlot to BattleMilestone.Reset.
			data.saveSlot = saveSlot;
			data.Reset();
		}
		//Full スタミナ時間
		if (!TimeUtil.isValidTime(data.lastStaminaTime))
		{
			data.lastStaminaTime = TimeUtil.GetNowTime();
		}
		
		//playersystemdataの更新
		PlayerSystemData playerSystemData = LoadPlayerSystemData(saveSlot);
		if (playerSystemData != null) {
			data.ckey = playerSystemData.ckey;
		}
		// Set again so a deserialized player writes back to the slot it was loaded from.
		data.saveSlot = saveSlot;
		
		return data;
	}

	//アプデごとにパッチを作る
	public static void VersionUpdate(PlayerInfo pi)
	{
		//オーラブック
		if (pi != null && pi.auraBooks == null)
		{
			// Stored data may lack auraBooks, so a null list is replaced with an empty one; a null
			// pi is left alone.
			pi.auraBooks = new List<AuraBookInfo>();
		}
	}

	//セーブスロットごとに文字列を変える
	public static string ConvertSh256Hex(string fileName , int saveSlot)
	{
		// HMAC-SHA256 keyed with the slot number's UTF-8 text, computed over the file name and
		// written as 64 lowercase hex characters; slots 0 and 1 therefore give different keys for
		// the same name.
		var secretKey = System.Text.Encoding.UTF8.GetBytes(saveSlot.ToString());
		var hmacsha256 = new System.Security.Cryptography.HMACSHA256(secretKey);
		byte[] bs = System.Text.Encoding.UTF8.GetBytes(fileName);
		var hashValue = hmacsha256.ComputeHash(bs);

		var sb = new System.Text.StringBuilder();
		foreach(var b in hashValue) 
		{
			sb.Append(b.ToString("x2"));
		}

		return sb.ToString();
	}

	//  初期データを作ったり
	//playerSystemDataのセーブ
	public bool SavePlayerSystemData(string ckey)
	{
		// On failure ckey is left unchanged and false is returned; on success this.ckey takes the
		// value the new PlayerSystemData holds.
		PlayerSystemData playerSystemData = new PlayerSystemData (ckey);
		try
		{
			//pileinfoの中の文字列をもらう
			var line = GameStateXML.SerializeObject(playerSystemData, typeof(PlayerSystemData));
			//nameをハッシュ値に変換した後で保存する
			PlayerPrefs.SetString(ConvertSh256Hex("PlayerSystemData", saveSlot) , line);
			this.ckey = playerSystemData.ckey;
			return true;
		}
		catch
		{
			return false;
		}
	}
	
	protected static PlayerSystemData LoadPlayerSystemData(int slotId)
	{
		PlayerSystemData data = null;
		//ハッシュ値に変換した名前で上書き
		string xml = PlayerPrefs.GetString(ConvertSh256Hex("PlayerSystemData" , slotId), string.Empty);
		//データ文字列があったら
		if (xml != string.Empty)
		{
			try
			{
				//空の文字列じゃないなら文字列を変換
				data = GameStateXML.DeserializeObject(xml, typeof(PlayerSystemData)) as PlayerSystemData;
			}
			catch
			{
			}
		}
		
		// A missing or unreadable record yields a new default PlayerSystemData, so callers never
		// receive null.
		if (data == null)
		{
			data = new PlayerSystemData();
		}
		return data;
	}

	public class TutorialInfo{
		/// <summary>
		/// Reset replaces this with a new instance whose type and phase start at None.
		/// </summary>
		public TutorialController.Type type = TutorialController.Type.None;
		public TutorialController.PhaseMain phaseMain = TutorialController.PhaseMain.None;
	}
}
