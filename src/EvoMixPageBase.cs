/*
 * Models one evolution mode of a base member. The abstract base picks recipe materials from the
 * player's members, and each subclass supplies that mode's recipe, cost, target unit, button
 * assets and validation. The constructor fills m_recipe and m_recipeEnabled once, so a page
 * reflects the player's roster at the moment it was created. The public Get and Is methods forward
 * to the protected On hooks, except GetEvoMemverInfo, which also carries the skill level over.
 * EvoMixPageDegeneracy, EvoMixPageNormal and EvoMixPageUltimate differ mainly in which recipe and
 * target id they read from the base Unit and how they price the mix.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class EvoMixPageBase
{
	protected GlobalObject	go;											

	/// <summary>
	/// Fixed number of material slots; recipe entries past this count are never filled.
	/// </summary>
	static readonly int	RECIPE_COUNT = 5;								

	protected Unit			m_baseUnit;									


	protected	MemberInfo	m_baseUnitInfo;								
	/// <summary>
	/// Slot i holds the member chosen for recipe entry i, or null when none was found or the recipe
	/// is shorter than the slot count.
	/// </summary>
	protected	MemberInfo[]	m_recipe = new MemberInfo[RECIPE_COUNT];		
	/// <summary>
	/// Parallel to m_recipe; SetRecipeEnebleds decides when a slot counts as enabled.
	/// </summary>
	protected	bool[]			m_recipeEnabled = new bool[RECIPE_COUNT];		

	public EvoMixPageBase( MemberInfo baseUnit )
	{
		go = GlobalObject.instance;

		m_baseUnit = go.GetUnit( baseUnit.unitId );
		m_baseUnitInfo = baseUnit;

		m_recipe =  new MemberInfo[ RECIPE_COUNT ];
		m_recipeEnabled =  new bool[ RECIPE_COUNT ];
		// Members must be chosen before the enabled flags are computed, because the flags read
		// m_recipe.
		SetRecipeMembers();
		SetRecipeEnebleds();

		// Runs from the base constructor, before any subclass constructor body; the three
		// subclasses here leave it empty.
		OnSetReturnState();
	}

	/// <summary>
	/// For each recipe entry, scans all player members with that unit id and sorts them into three
	/// groups: in a deck, favorite but not in a deck, and neither. Each group keeps its
	/// highest-level member, and on a tie the one met first is kept. Members already taken by an
	/// earlier slot are skipped by reference, so a recipe listing the same unit id twice needs two
	/// distinct members.
	/// </summary>
	private void SetRecipeMembers()
	{
		int[] recipe = GetRecipe();

		for( int i=0; i<RECIPE_COUNT; ++i ) {
			if( recipe.Length <= i ) break;

			//	優先度：非デッキ&非お気に入り ＞ 非デッキ&お気に入り ＞ デッキ
			MemberInfo unitType1Max = null;						
			MemberInfo unitType2Max = null;						

			foreach( MemberInfo member in go.playerInfo.members.Values ) {

				if( member.unitId != recipe[i] ) continue;

				//------------------------------------
				//	既に素材登録されているものならスルー。
				bool used = false;
				// Only earlier slots are checked, because later slots are still empty at this
				// point.
				for( int j=0; j<i; ++j ) {
					if( m_recipe[j] == member ) {
						used = true;
						break;
					}
				}
				if( used ) continue;

				if( go.IsInAnyDeck( member ) ) {
					if( unitType2Max == null || unitType2Max.level < member.level ) unitType2Max = member;	// デッキ
				} else if( go.playerInfo.isFavoriteUnit( member.no ) ) {
					if( unitType1Max == null || unitType1Max.level < member.level ) unitType1Max = member;	// 非デッキ&お気に入り
				} else if( m_recipe[i] == null || m_recipe[i].level < member.level ) {
					m_recipe[i] = member;	// 非デッキ&非お気に入り
				}
			}
			
			//----------------------------------------
			if( m_recipe[i] == null ) { 
				if( unitType1Max != null ) {
					m_recipe[i] = unitType1Max;
				} 
				else if( unitType2Max != null ) {
					m_recipe[i] = unitType2Max;
				}

			} else {
				// A plain candidate is still replaced by a favorite or deck member of strictly
				// higher level, and the deck check runs last. For example, plain level 10,
				// favorite 20 and deck 15 gives the favorite; with deck 30 instead, the deck
				// member wins.
				if( unitType1Max != null && m_recipe[i].level < unitType1Max.level ) {
					m_recipe[i] = unitType1Max;
				}
				if( unitType2Max != null && m_recipe[i].level < unitType2Max.level ) {
					m_recipe[i] = unitType2Max;
				}
			}
		}
	}

	/// <summary>
	/// A slot is enabled when it is empty or its member is at its unit's maxLevel. Slots beyond the
	/// recipe length are null and so always enabled; a chosen member below max level is the only
	/// disabled case.
	/// </summary>
	private void SetRecipeEnebleds()
	{
		for( int i=0; i<m_recipe.Length; ++i ) 
		{
			m_recipeEnabled[i] = false;
			
			if( m_recipe[i] == null ) 
			{
				m_recipeEnabled[i] = true;
			} 
			else if( m_recipe[i].level == go.GetUnit( m_recipe[i].unitId ).maxLevel ) 
			{
				m_recipeEnabled[i] = true;
			}
		}
		

	}

	public bool IsEvoEnabled()
	{
		return OnEvoEnabled();
	}





	public int[] GetRecipe()
	{
		return OnGetRecipe();
	}
	public MemberInfo[] GetRecipeMember()
	{
		return m_recipe;
	}
	public bool[] GetRecipeEnabled() {
		return m_recipeEnabled;
	}

	public string GetOkButtonText()
	{
		return OnGetOkButtonText();
	}
	public string GetOkButtonName()
	{
		return OnGetOkButtonName();
	}
	public string GetChangeButtonBGName()
	{
		return OnGetChangeButtonBGName();
	}
	public string GetChangeButtonFontName()
	{
		return OnGetChangeButtonFontName();
	}
	public int GetJenny()
	{
		return OnGetJenny();
	}
	public AppNet.JobType GetJobType()
	{
		return OnGetJobType();
	}
	public int GetEvoID()
	{
		return OnGetEvoID();
	}
	/// <summary>
	/// When the evolved unit has the same skill id as the base unit, the base member's skill level
	/// is written onto the returned member info.
	/// </summary>
	public MemberInfo GetEvoMemverInfo()
	{
		MemberInfo member = OnGetEvoMemverInfo();
		if( m_baseUnit.skillId == go.GetUnit(member.unitId).skillId ){
			member.skillLevel = m_baseUnitInfo.skillLevel;
		}
		return member;
	}
	public bool IsOnArrowTween()
	{
		return OnIsOnArrowTween();
	}
	public HomeManager.EvoCheck GetEvoCheckType()
	{
		return OnGetEvoCheckType();
	}

	/// <summary>
	/// Only compares how many slots are filled with the recipe length; levels, decks and favorites
	/// are not checked here. For example, a recipe of three with two members found gives
	/// SHORTAGE_MATERIAL.
	/// </summary>
	public HomeManager.EvoCheck GetEvoEnoughMaterial()
	{
		//----------------------------------------
		//	素材数
		int[] recipe = GetRecipe();
		MemberInfo[] members = GetRecipeMember();

		List<MemberInfo> listMember = new List<MemberInfo> ();
		foreach (MemberInfo member in members)
		{
			if (member != null)
				listMember.Add (member);
		}
		// A recipe longer than the slot count can never match, so it always reports a shortage.
		if (recipe.Length != listMember.Count)
			return HomeManager.EvoCheck.SHORTAGE_MATERIAL;

		return HomeManager.EvoCheck.OK;
	}

	// ベースユニットをデッキに編成中に素材ユニットに指定しようとした場合は、OK表示してエラーメッセージ表示。
	protected bool CheckBaseUnitToMaterialUnit() {
		// デッキに編成中
		if (go.IsInAnyDeck (m_baseUnitInfo) == false)
			return false;
		
		// 覚醒後ユニットの可能性があるため、何かの素材かどうかチェックする
		Unit unit = go.GetUnit (GetEvoID ());
		// True only when the base member is in a deck and the evolution target unit is flagged as
		// some kind of material; otherwise false.
		if (unit.IsEvoMaterial || unit.IsStrMaterial || unit.IsEvo2Material) {
			return true;
		}

		return false;
	}

	protected abstract void OnSetReturnState();


	protected abstract	bool		OnEvoEnabled();
	protected abstract int[]		OnGetRecipe();
	protected abstract string		OnGetOkButtonText();
	protected abstract string		OnGetOkButtonName();
	protected abstract string		OnGetChangeButtonBGName();
	protected abstract string		OnGetChangeButtonFontName();
	protected abstract int			OnGetJenny();
	protected abstract AppNet.JobType	OnGetJobType();
	protected abstract int			OnGetEvoID();
	protected abstract MemberInfo	OnGetEvoMemverInfo();
	protected abstract bool			OnIsOnArrowTween();
	protected abstract HomeManager.EvoCheck	OnGetEvoCheckType();
}

/// <summary>
/// Degeneracy mode uses the third recipe and degId, and builds the target at its maximum level.
/// </summary>
public class EvoMixPageDegeneracy : EvoMixPageBase
{
	public EvoMixPageDegeneracy( MemberInfo info ) : base( info )
	{
	}

	protected override void OnSetReturnState()
	{
	}

	#region Override Method
	protected override bool			OnEvoEnabled()					{ return m_baseUnit.IsDegMixEnabled; }
	protected override int[]		OnGetRecipe()					{ return m_baseUnit.GetRecipe3(); }
	protected override string		OnGetOkButtonText()				{ return go.homeStringList.GetString( HomeEvoMixEnum.Mes_EvoButton_DegEvoLabel ); }
	protected override string		OnGetOkButtonName()				{ return "button1_green"; }
	protected override string		OnGetChangeButtonBGName()		{ return "button1_green"; }
	protected override string		OnGetChangeButtonFontName()		{ return "zetsu_font1"; }
	/// <summary>
	/// Cost is mixRingPerLevel times the recipe length times degDefaultRing; for example, 10, three
	/// materials and 2 give 60. The base unit's level plays no part.
	/// </summary>
	protected override int			OnGetJenny()					{
		int multi = go.playerParamInfo.mixRingPerLevel;
		int divi = GetRecipe().Length * go.playerParamInfo.degDefaultRing;
		int total = multi * divi;
		return total;
	}

	protected override AppNet.JobType	OnGetJobType()				{ return AppNet.JobType.Degeneracy; }
	protected override int			OnGetEvoID()					{ return m_baseUnit.degId; }
	protected override MemberInfo	OnGetEvoMemverInfo()
	{
		Unit unit = go.GetUnit( GetEvoID() );

		// The target is created at its unit's maxLevel, while the normal and ultimate modes start
		// at level 1.
		MemberInfo newMemberInfo = new MemberInfo( GetEvoID(), unit.maxLevel );

		// Ability level is kept but capped to the target's abilityCount; for example, a base level
		// of 5 on a target with 3 becomes 3.
		newMemberInfo.abilityLevel = Mathf.Clamp( m_baseUnitInfo.abilityLevel, 0, unit.abilityCount );


		// リミテッド・アウラ
		{
			int id, point;
			// Finds which limited aura the base member's lpt reaches within the target's battle
			// aura chain, and that aura's point value.
			go.GetCurrentLimitedAura( unit.limitedAuraIdBattle, m_baseUnitInfo.lpt, out id, out point );

			int nextLimitedAuraId = go.GetLimitedAuraMaxLevel( unit.limitedAuraIdBattle );
			// Points are carried over unchanged unless the reached aura is the id
			// GetLimitedAuraMaxLevel returns, in which case lpt is capped at that aura's point.
			if( nextLimitedAuraId != id ) {
				newMemberInfo.lpt = m_baseUnitInfo.lpt;
			} else {
				newMemberInfo.lpt = Mathf.Clamp( m_baseUnitInfo.lpt, 0, point );
			}
		}

		// ブースト
		newMemberInfo.boost = unit.boost.RoundParameter( m_baseUnitInfo.boost );
		return newMemberInfo;
	}
	protected override HomeManager.EvoCheck OnGetEvoCheckType()
	{
		//----------------------------------------
		//	金確認
		if( GetJenny() > go.playerInfo.money ) {
			return HomeManager.EvoCheck.NOT_MONEY;
		}

		//----------------------------------------
		//	素材数
		int[] recipe = GetRecipe();
		MemberInfo[] members = GetRecipeMember();

		List<MemberInfo> listMember = new List<MemberInfo> ();
		foreach (MemberInfo member in members)
		{
			if (member != null)
				listMember.Add (member);
		}
		if (recipe.Length != listMember.Count)
			return HomeManager.EvoCheck.SHORTAGE_MATERIAL;

		//----------------------------------------
		//	素材レベル
		bool nolvLimitCheck = false;
		bool inDeckCheck = false;
		bool isFavoriteCheck = false;
		foreach( MemberInfo member in listMember ) {
			if( member.level != go.GetUnit( member.unitId ).maxLevel ) {
				nolvLimitCheck = true;
			}
			if( go.IsInAnyDeck( member.no ) ) {
				inDeckCheck = true;
			}
			if (go.playerInfo.isFavoriteUnit(member.no)) {
				isFavoriteCheck = true;
			}
		}
		if( nolvLimitCheck ) {
			return HomeManager.EvoCheck.NOT_MATERIAL_LEVEL_MAX;
		}

		//----------------------------------------
		//	デッキをチェック
		if( inDeckCheck ) {
			return HomeManager.EvoCheck.USE_MATERIAL_DECK;
		}

		//------------------------------------
		//	お気に入りの素材を持っていないかをチェック
		if (isFavoriteCheck)
			return HomeManager.EvoCheck.USE_MATERIAL_FAVORITE;
		
		//--------------------------------------
		//	base unit exist in decks
		if (CheckBaseUnitToMaterialUnit ())
			return HomeManager.EvoCheck.IN_DECK_BASE_UNIT_FROM_UNIT_TO_MATERIAL;

		return HomeManager.EvoCheck.OK;
	}

	/// <summary>
	/// True when degeneracy is not enabled or the target unit can battle.
	/// </summary>
	protected override bool			OnIsOnArrowTween()				{ return ( !m_baseUnit.IsDegMixEnabled || go.GetUnit( m_baseUnit.degId ).CanBattle == true ); }
	#endregion
}

/// <summary>
/// Normal evolution uses the first recipe and evoId, and creates the target at level 1.
/// </summary>
public class EvoMixPageNormal : EvoMixPageBase
{
	public EvoMixPageNormal( MemberInfo info ) : base( info )
	{
	}

	protected override void OnSetReturnState()
	{
	}

	#region Override Method
	protected override bool			OnEvoEnabled()					{ return m_baseUnit.IsEvoMixEnabled; }
	protected override int[]		OnGetRecipe()					{ return m_baseUnit.GetRecipe(); }
	protected override string		OnGetOkButtonText()				{ return go.homeStringList.GetString( HomeEvoMixEnum.Msg_EvoButton_EvoLabel ); }
	protected override string		OnGetOkButtonName()				{ return "button1"; }
	protected override string		OnGetChangeButtonBGName()		{ return "button1"; }
	protected override string		OnGetChangeButtonFontName()		{ return "KakuseiFont_2"; }
	protected override int			OnGetJenny()					{
		// Cost is the base unit's maxLevel times mixRingPerLevel times the recipe length; for
		// example, 50, 10 and four materials give 2000.
		int multi = go.GetUnit( m_baseUnit.id ).maxLevel * go.playerParamInfo.mixRingPerLevel;
		int divi = GetRecipe().Length;
		int total = multi * divi;
		return total;
	}
	protected override AppNet.JobType	OnGetJobType()				{ return AppNet.JobType.Normal; }
	protected override int		OnGetEvoID()						{ return m_baseUnit.evoId; }
	protected override MemberInfo	OnGetEvoMemverInfo()			{
		// Ability level, lpt and a clone of the boost are copied from the base member onto a level
		// 1 target, with no capping.
		MemberInfo evoUnitMemInfo = new MemberInfo( GetEvoID(), 1 );
		evoUnitMemInfo.abilityLevel = m_baseUnitInfo.abilityLevel;
		evoUnitMemInfo.lpt = m_baseUnitInfo.lpt;
		evoUnitMemInfo.boost = m_baseUnitInfo.boost.Clone();

		return evoUnitMemInfo;
	}

	protected override HomeManager.EvoCheck OnGetEvoCheckType()
	{
		//----------------------------------------
		//	ベースユニットレベル
		if( m_baseUnitInfo.level != m_baseUnit.maxLevel ) {
			return HomeManager.EvoCheck.NOT_BASEUNIT_LEVEL_MAX;
		}

		//----------------------------------------
		//	金確認
		if( GetJenny() > go.playerInfo.money ) {
			return HomeManager.EvoCheck.NOT_MONEY;
		}

		//----------------------------------------
		//	素材数
		int[] recipe = GetRecipe();
		MemberInfo[] members = GetRecipeMember();

		List<MemberInfo> listMember = new List<MemberInfo> ();
		foreach (MemberInfo member in members)
		{
			if (member != null)
				listMember.Add (member);
		}
		if (recipe.Length != listMember.Count)
			return HomeManager.EvoCheck.SHORTAGE_MATERIAL;

		//----------------------------------------
		//	素材レベル
		bool nolvLimitCheck = false;
		bool inDeckCheck = false;
		bool isFavoriteCheck = false;
		foreach( MemberInfo member in listMember ) {
			if( member.level != go.GetUnit( member.unitId ).maxLevel ) {
				nolvLimitCheck = true;
			}
			if( go.IsInAnyDeck( member.no ) == true ) {
				inDeckCheck = true;
			}
			if (go.playerInfo.isFavoriteUnit(member.no) == true) {
				isFavoriteCheck = true;
			}
		}
		if( nolvLimitCheck == true ) {
			return HomeManager.EvoCheck.NOT_MATERIAL_LEVEL_MAX;
		}

		//----------------------------------------
		//	デッキをチェック
		if( inDeckCheck == true ) {
			return HomeManager.EvoCheck.USE_MATERIAL_DECK;
		}

		//------------------------------------
		//	お気に入りの素材を持っていないかをチェック
		if (isFavoriteCheck)
			return HomeManager.EvoCheck.USE_MATERIAL_FAVORITE;
		
		//--------------------------------------
		//	base unit exist in decks
		if (CheckBaseUnitToMaterialUnit ())
			return HomeManager.EvoCheck.IN_DECK_BASE_UNIT_FROM_UNIT_TO_MATERIAL;

		return HomeManager.EvoCheck.OK;
	}

	/// <summary>
	/// True when normal evolution is not enabled or the evoId unit can battle.
	/// </summary>
	protected override bool		OnIsOnArrowTween()	{ return ( !m_baseUnit.IsEvoMixEnabled || go.GetUnit( m_baseUnit.evoId ).CanBattle == true ); }
	#endregion
}

/// <summary>
/// Ultimate mode uses the second recipe and evo2Id, with a cost scaled by material rarity and a
/// crystal-mix ratio.
/// </summary>
public class EvoMixPageUltimate : EvoMixPageBase
{
	public EvoMixPageUltimate( MemberInfo info ) : base( info )
	{
	}

	protected override void OnSetReturnState()
	{
	}
	
	#region Override Method
	protected override bool			OnEvoEnabled()					{ return m_baseUnit.IsEvo2MixEnabled; }
	protected override int[]		OnGetRecipe()					{ return m_baseUnit.GetRecipe2(); }
	protected override string		OnGetOkButtonText()				{ return go.homeStringList.GetString( HomeEvoMixEnum.Msg_EvoButton_UltEvoLabel ); }
	protected override string		OnGetOkButtonName()				{ return "button1_red"; }
	protected override string		OnGetChangeButtonBGName()		{ return "button1_red"; }
	protected override string		OnGetChangeButtonFontName()		{ return "kyokugenFont_1"; }
	protected override int			OnGetJenny()					{
		// Cost is the base maxLevel times mixRingPerLevel times the summed rare of the recipe
		// units, then scaled by jennyRatio percent and floored. For example, 50, 10 and rarities 3
		// and 4 give 3500, and a ratio of 85 gives 2975.
		int multi = go.GetUnit( m_baseUnit.id ).maxLevel * go.playerParamInfo.mixRingPerLevel;
		int divi = GetRecipeTotalRare(GetRecipe());
		int total = multi * divi;
		return Mathf.FloorToInt( total * (go.playerParamInfo.crystalMix.jennyRatio / 100.0f) );
	}

	private int GetRecipeTotalRare(int[] recipes)
	{
		int total = 0;

		// Sums rarity over the recipe unit ids, so a repeated id counts once per occurrence; an
		// empty recipe gives 0 and a free mix.
		foreach (int recipe in recipes) 
		{
			Unit unit = go.GetUnit(recipe);
			total += unit.rare;
		}

		return total;
	}

	protected override AppNet.JobType	OnGetJobType()				{ return AppNet.JobType.Ultimate; }
	protected override int		OnGetEvoID()						{ return m_baseUnit.evo2Id; }
	protected override MemberInfo	OnGetEvoMemverInfo()			{
		MemberInfo evoUnitMemInfo = new MemberInfo( GetEvoID(), 1 );
		evoUnitMemInfo.abilityLevel = m_baseUnitInfo.abilityLevel;
		evoUnitMemInfo.lpt = m_baseUnitInfo.lpt;

		// The boost is passed through the base member's own RoundParameter with itself as input,
		// rather than through the target unit's boost data as degeneracy does.
		evoUnitMemInfo.boost = m_baseUnitInfo.boost.RoundParameter( m_baseUnitInfo.boost );

		return evoUnitMemInfo;
	}
	protected override HomeManager.EvoCheck OnGetEvoCheckType()
	{
		//----------------------------------------
		//	ベースユニットレベル
		if( m_baseUnitInfo.level != m_baseUnit.maxLevel ) {
			return HomeManager.EvoCheck.NOT_BASEUNIT_LEVEL_MAX;
		}

		//----------------------------------------
		//	金確認
		if( GetJenny() > go.playerInfo.money ) {
			return HomeManager.EvoCheck.NOT_MONEY;
		}

		//----------------------------------------
		//	素材数
		int[] recipe = GetRecipe();
		MemberInfo[] members = GetRecipeMember();

		List<MemberInfo> listMember = new List<MemberInfo> ();
		foreach (MemberInfo member in members)
		{
			if (member != null)
				listMember.Add (member);
		}
		if (recipe.Length != listMember.Count)
			return HomeManager.EvoCheck.SHORTAGE_MATERIAL;

		//----------------------------------------
		//	素材レベル
		bool nolvLimitCheck = false;
		bool inDeckCheck = false;
		bool isFavoriteCheck = false;
		foreach( MemberInfo member in listMember ) {
			if( member.level != go.GetUnit( member.unitId ).maxLevel ) {
				nolvLimitCheck = true;
			}
			if( go.IsInAnyDeck( member.no ) == true ) {
				inDeckCheck = true;
			}
			if (go.playerInfo.isFavoriteUnit(member.no) == true) {
				isFavoriteCheck = true;
			}
		}
		if( nolvLimitCheck == true ) {
			return HomeManager.EvoCheck.NOT_MATERIAL_LEVEL_MAX;
		}

		//----------------------------------------
		//	デッキをチェック
		if( inDeckCheck == true ) {
			return HomeManager.EvoCheck.USE_MATERIAL_DECK;
		}

		//------------------------------------
		//	お気に入りの素材を持っていないかをチェック
		if (isFavoriteCheck)
			return HomeManager.EvoCheck.USE_MATERIAL_FAVORITE;
		
		//--------------------------------------
		//	base unit exist in decks
		if (CheckBaseUnitToMaterialUnit ())
			return HomeManager.EvoCheck.IN_DECK_BASE_UNIT_FROM_UNIT_TO_MATERIAL;

		return HomeManager.EvoCheck.OK;
	}
	/// <summary>
	/// True when ultimate evolution is not enabled or the evo2Id unit can battle.
	/// </summary>
	protected override bool			OnIsOnArrowTween()				{ return ( !m_baseUnit.IsEvo2MixEnabled || go.GetUnit( m_baseUnit.evo2Id ).CanBattle == true ); }
	#endregion
}
