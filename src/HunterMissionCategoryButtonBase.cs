/*
 * Wraps one mission-category button, with four subclasses that differ only in sprite name,
 * category type, availability check, tap-effect color and Id. The base class holds the shared
 * placement logic. SetButton instantiates the button prefab under CacheRoot and pushes the
 * subclass values into it. It must run before Enable, Disable or the position and scale setters,
 * because they all act on Button. Enable moves the button under a live root and Disable moves it
 * back under CacheRoot, so one instance can be shown and hidden repeatedly without being rebuilt.
 */
using UnityEngine;

//===========================================================
// チュートリアルボタン制御など、厳密な指定方法が必要になったので、
// 当面はチュートリアル制御だけしか行わない
//===========================================================
public abstract class HunterMissionCategoryButtonBase
{
	protected static readonly string PREFIX_FUNCTION_NAME = "OnPressButton";
	/// <summary>
	/// Each member is a distinct bit, so Ids from several categories can be OR-ed into one mask;
	/// for example Subdue | BodyGuard gives 5.
	/// </summary>
	[System.Flags]
	protected enum InternalId{
		Subdue = 1,
		Defense = 2,
		BodyGuard = 4,
		Limited = 8
	}

    private GlobalObject _go = null;
	/// <summary>
	/// Fetches GlobalObject.instance on first use and reuses it afterwards; a null result is
	/// fetched again on the next access.
	/// </summary>
	protected GlobalObject go {get{ if( _go == null ){ _go = GlobalObject.instance; } return _go; }}

	public Transform CacheRoot { get; protected set; }
	public HunterMissionDungeonCategoryButton Button { get; protected set; }

	//タップの大きさ変更用のパーセンテージ
	public float SelectScale{ get; set; }
	
	//選択が可能かどうか
	public bool IsEnable{ get; set; }

	//==============================
	// オーバーライドを推奨するメソッド
	//==============================
	//カテゴリの名前
	protected abstract string OnCategoryBGSpriteName();
	protected abstract HunterMissionType OnCategoryType();

	//通常時において、カテゴリが選択可能かどうか
	public abstract bool CheckValid();

	//タッチした時のエフェクトで使うべき色情報
	public abstract Color EffectColor();
	
	//チュートリアル用のユニークな値
	public abstract int Id{ get; }

	/// <summary>
	/// Leaves CacheRoot null, so a subclass using this constructor must assign CacheRoot before
	/// SetButton parents the new button under it.
	/// </summary>
	protected HunterMissionCategoryButtonBase()
	{
	}

public HunterMissionCategoryButtonBase( Transform cacheTransform )
{
  CacheRoot = cacheTransform;
}

	//==============================
	// Method
	//==============================
	public void SetButton( GameObject eventTarget, GameObject buttonPrefab, GameObject effectRoot )
	{
		// NGUITools.AddChild instantiates the prefab as a child of CacheRoot; the prefab needs a
		// HunterMissionDungeonCategoryButton component, or Button stays null and the calls below
		// throw.
		Button = NGUITools.AddChild( CacheRoot.gameObject, buttonPrefab ).GetComponent<HunterMissionDungeonCategoryButton>();
		Button.SetTarget( eventTarget );
		Button.GetCategory = OnCategoryType();
		Button.SetButtonLayout( OnCategoryBGSpriteName() );
		Button.SetEffectColor( EffectColor() );
		Button.SetEffectRoot( effectRoot );
	}

	//親を渡して有効にする
	public void Enable( Transform rootButton )
	{
		// Every enable starts from full scale, which discards any SelectScale value set while the
		// button was last shown.
		SelectScale = 1f;
		SetButtonParent( rootButton );
	}
	
	//キャッシュしたところに返す
	public void Disable()
	{
		// Only the parent changes here; the local position and scale set while the button was
		// enabled are kept.
		Button.transform.parent = CacheRoot;
	}
	public void SetButtonParent( Transform rootObject )
	{
		CYSAREX.Utility.SetParentIdentity( rootObject.gameObject, Button.gameObject );
	}
	public void SetButtonPosition( Vector3 localPosition )
	{
		Button.transform.localPosition = localPosition;
	}
	public void SetButtonScale( Vector3 localScale )
	{
		Button.transform.localScale = localScale;
	}
}

public class CategorySubdue : HunterMissionCategoryButtonBase
{
	public CategorySubdue( Transform cacheTransform ) : base( cacheTransform ){}
	protected override string OnCategoryBGSpriteName() { return "btn_tobatu"; }
	protected override HunterMissionType OnCategoryType() { return HunterMissionType.Subdue; }
	/// <summary>
	/// Each subclass queries its own slot: Subdue 0, Defense 1, BodyGuard 2, Limited 3.
	/// </summary>
	public override bool CheckValid()
	{
		// 討伐情報敵が有効か
		return go.IsHunterMissionOpenValid( 0 );
	}
	public override UnityEngine.Color EffectColor()
	{
		// This is the tap-effect tint. In each subclass the emphasized channels are 1, the others
		// are 0.75, and alpha is 0.8.
		return new Color( 0.75f, 1, 0.75f, 0.80f );
	}
	public override int Id { get { return (int)InternalId.Subdue; } }
}
public class CategoryDefense : HunterMissionCategoryButtonBase
{
	public CategoryDefense( Transform cacheTransform ) : base( cacheTransform ){}
	
	protected override string OnCategoryBGSpriteName() { return "btn_bouei"; }
	protected override HunterMissionType OnCategoryType() { return HunterMissionType.Defense; }
	public override bool CheckValid()
	{
		// 防衛情報敵が有効か
		return go.IsHunterMissionOpenValid( 1 );
	}
	public override UnityEngine.Color EffectColor()
	{
		return new Color( 0.75f, 0.75f, 1, 0.80f );
	}
	public override int Id { get { return (int)InternalId.Defense; } }
}
public class CategoryBodyGuard : HunterMissionCategoryButtonBase
{
	public CategoryBodyGuard( Transform cacheTransform ) : base( cacheTransform ){}
	protected override string OnCategoryBGSpriteName() { return "btn_goei"; }
	protected override HunterMissionType OnCategoryType() { return HunterMissionType.BodyGuard; }
	public override bool CheckValid()
	{
		// 護衛情報敵が有効か
		return go.IsHunterMissionOpenValid( 2 );
	}
	public override UnityEngine.Color EffectColor()
	{
		return new Color( 1, 0.75f, 0.75f, 0.80f );
	}
	public override int Id { get { return (int)InternalId.BodyGuard; } }
}
public class CategoryLimited : HunterMissionCategoryButtonBase
{
	public CategoryLimited( Transform cacheTransform ) : base( cacheTransform ){}
	protected override string OnCategoryBGSpriteName() { return "btn_seiyaku"; }
	protected override HunterMissionType OnCategoryType() { return HunterMissionType.Limited; }
	public override bool CheckValid()
	{
		// 限定情報敵が有効か
		return go.IsHunterMissionOpenValid( 3 );
	}
	public override UnityEngine.Color EffectColor()
	{
		return new Color( 1, 1, 0.75f, 0.80f );
	}
	public override int Id { get { return (int)InternalId.Limited; } }
}
