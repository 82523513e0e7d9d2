/*
 * Collects bundle paths and the named assets to take from each, downloads the bundles that match a
 * rank one at a time, and stores the results in three name-keyed dictionaries. It then assigns the
 * loaded atlases and textures to the registered EffectAssetGetter components. AddLoadTarget and
 * AddGetter fill the lists; AssetLoad starts the download coroutine and counts pending bundles in
 * m_loadStack. Update fires the AssetLoad callback once that count reaches zero, and DataSettings
 * then hands the results to the getters. Clear detaches sprite atlases and drops every list and
 * dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//====================================================================================
// EffectAssetLoader.cs
// Scene load前に必要になるAsset(Texture直か、Atlasか、Prefab)を予めダウンロードしておいて
// Dictionaryにしておくためのクラス
// 
// 流れ
// 1. Scene Loadの前に、データをロードしておく
// 2. Scene Loadが終わった後(あるいはSceneLoadと並列でも可)にそれらのデータを割り当てていく
// →そのアルゴリズムのクラス

namespace LorriRix.Gacha {

public class EffectAssetLoader : CYSAREX.Singleton<EffectAssetLoader> 
{
	public enum LoadType{
		OBJECT,
		ATLAS,
		TEXTURE
	}
	
	[System.Serializable]
	public class GetAssetData{
		[SerializeField]
		private LoadType		m_loadType = LoadType.OBJECT;
		[SerializeField]
		private string			m_objectName = "GetObjectName";
		[SerializeField]
		private AssetLoadType	m_loadRank = AssetLoadType.All;

		public string			ObjectName{ get{ return m_objectName; } set{ m_objectName = value; } }
		public LoadType			Type{ get{ return m_loadType; } set{ m_loadType = value; } }
		public AssetLoadType	LoadRank{get{ return m_loadRank; } set{ m_loadRank = value; } }
	}

	[System.Serializable]
	public class AssetLoadList{
		[SerializeField]
		private string							m_path = "AssetPathName";
		[SerializeField]
		private List<GetAssetData>				m_getDataList = new List<GetAssetData>();
		
		public string							Path{get{ return m_path; } set{ m_path = value; } }
		public List<GetAssetData>				GetList{ get{ return m_getDataList; } }
		
		public void								AddData( GetAssetData data )
		{
			m_getDataList.Add (data);
		}

		public void								ClearList()
		{
			m_getDataList.Clear();
		}
	}
	
	[System.Serializable]
	public class LayoutListData{
		
		[SerializeField]
		private string							m_dirName = "DirectoryName";
		[SerializeField]
		private AssetLoadType					m_getRank = AssetLoadType.All;
		[SerializeField]
		private List<EffectAssetGetter>			m_getterList = new List<EffectAssetGetter>();
		
		public string							Name{ get{ return m_dirName; } set{ m_dirName = value; } }
		public AssetLoadType					LoadRank{ get{ return m_getRank; } set{ m_getRank = value; } }
		public List<EffectAssetGetter> 			List{ get{ return m_getterList; } }
		
		public void								AddData( EffectAssetGetter getter )
		{
			m_getterList.Add (getter);
		}
	}
	
	
	private bool							m_isLoad;			// ロードしてるかどうか
	private bool							m_isSetData;
	private Dictionary<string, Object>		m_loadObjectList = new Dictionary<string, Object> ();
	private Dictionary<string, UIAtlas>		m_loadAtlasList = new Dictionary<string, UIAtlas> ();
	private Dictionary<string, Texture2D>	m_loadTextureList = new Dictionary<string, Texture2D> ();
	private System.Action					m_assetLoadCallBack;
	private int								m_loadStack;

	[SerializeField]
	private List<AssetLoadList> m_loadList = new List<AssetLoadList>(); 
	[SerializeField]
	private List<LayoutListData> m_getterList = new List<LayoutListData>(); 

	public Object	GetObjectData( string name )
	{
		// Indexer lookup: an unknown name throws KeyNotFoundException, and so do the two lookups
		// below.
		return m_loadObjectList [name];
	}
	
	public UIAtlas	GetAtlasData( string name )
	{
		return m_loadAtlasList [name];
	}
	
	public Texture2D GetTextureData( string name )
	{
		return m_loadTextureList [name];
	}

	/// <summary>
	/// Registers one asset under a bundle path, creating the path entry if new. An entry of the
	/// same type and name whose rank matches, or is All, is not added again. If the existing rank
	/// differs, the existing entry is widened to All.
	/// </summary>
	public void AddLoadTarget( string path, LoadType type, AssetLoadType rank, string name )
	{
		bool check = false;
		bool isTarget = true;
		bool isLoadData = false;
		// Marks the path as known and looks for an entry of the same type and name. A matching
		// rank, or All, just sets check; any other rank widens that entry to All instead of adding
		// a second one.
		foreach(AssetLoadList list in m_loadList){
			if( list.Path == path ){
				isTarget = false;
				foreach( GetAssetData data in list.GetList ){
					if( data.Type != type ){
						continue;
					}
					if( data.ObjectName != name ){
						continue;
					}
					if( data.LoadRank == rank || data.LoadRank == AssetLoadType.All ){
						check = true;
					}else{
						data.LoadRank = AssetLoadType.All;
						check = true;
						break;
					}
				}
			}
		}
		if (isTarget) {
			AssetLoadList list = new AssetLoadList();
			list.Path = path;
			m_loadList.Add (list);
		}

		if (!check) {
			// Adds the new entry to every list whose path matches. This method creates at most one
			// list per path.
			for (int i = 0; i < m_loadList.Count; i++) {
				if( m_loadList[i].Path != path ){
					continue;
				}
				GetAssetData data = new GetAssetData();
				data.ObjectName = name;
				data.LoadRank = (isLoadData ? AssetLoadType.All : rank);
				data.Type = type;
				m_loadList[i].AddData( data );
			}
		}
	}
	
	public void	AddGetter( string pathName, EffectAssetGetter getter )
	{
		bool check = false;
		foreach(LayoutListData data in m_getterList){
			// Groups are keyed by path name together with the getter's rank. The same getter with
			// a different rank goes into a separate group, and one already in the group is not
			// added again.
			if( (data.Name == pathName) && (data.LoadRank == getter.LoadType) ){
				bool isHit = false;
				foreach( EffectAssetGetter ge in data.List ){
					if( ge == getter ){
						isHit = true;
					}
				}
				if( !isHit ){
					data.AddData( getter );
				}
				check = true;
			}
		}
		
		if (!check) {
			LayoutListData list = new LayoutListData();
			list.Name = pathName;
			list.LoadRank = getter.LoadType;
			list.AddData( getter );
			m_getterList.Add (list);
		}
	}

	public void CleanData(){
		ClearLoader ();
		ClearGetter ();
	}
	
	public void ClearLoader(){
		m_loadList.Clear ();
	}
	
	public void ClearGetter(){
		m_getterList.Clear ();
	}

	// ====================================================

	protected override void OnAwake(){
		EffectLog.isLogTrue = false;
		m_isLoad = false;
		m_isSetData = false;
	}

	protected override void OnDestroyFunc(){
	}

	private void ClearMember(){
		// The keys are copied to an array first, because assigning through the indexer while
		// enumerating Keys would invalidate the enumerator. Only plain objects are passed to
		// Resources.UnloadAsset.
		if (m_loadObjectList != null) {
			string[] ary = new string[m_loadObjectList.Keys.Count];
			m_loadObjectList.Keys.CopyTo( ary, 0 );
			for( int i = 0; i < ary.Length; i++ ){
				Resources.UnloadAsset( m_loadObjectList[ary[i]] );
				m_loadObjectList[ary[i]] = null;
			}
			m_loadObjectList.Clear();
			// All three dictionaries end up null, so lookups and downloads into them need a new
			// instance after Clear.
			m_loadObjectList = null;
		}
		if (m_loadTextureList != null) {
			m_loadTextureList.Clear ();
			m_loadTextureList = null;
		}
		if (m_loadAtlasList != null) {
			string[] ary = new string[m_loadAtlasList.Keys.Count];
			m_loadAtlasList.Keys.CopyTo( ary, 0 );
			for( int i = 0; i < ary.Length; i++ ){
				m_loadAtlasList[ary[i]] = null;
			}
			m_loadAtlasList.Clear();
			m_loadAtlasList = null;
		}
	}

	private void Update(){
		if (m_assetLoadCallBack != null) {
			LoadUpdate();
		}
	}

	private void LoadUpdate(){
		// m_loadStack counts bundles still downloading. The callback fires on the first Update
		// where it is zero, which is the next Update when no bundle matched.
		if (m_loadStack > 0) {
			return;
		}
		m_assetLoadCallBack.Invoke ();
		m_assetLoadCallBack = null;
	}

	public void		AssetLoad( System.Action callback, AssetLoadType rank ){
		m_isLoad = true;
		List<AssetLoadList> tempList = new List<AssetLoadList> ();

		foreach (AssetLoadList data in m_loadList) {
			foreach( GetAssetData getData in data.GetList ){
				// A bundle is counted once if any of its entries has this rank or All. Passing All
				// selects only bundles that hold an entry ranked All. The download then stores
				// every entry of a selected bundle, whatever its rank.
				if( getData.LoadRank == rank || getData.LoadRank == AssetLoadType.All ){
					m_loadStack++;
					tempList.Add( data );
					break;
				}
			}
		}
		m_assetLoadCallBack = callback;
		StartCoroutine( LoadAssetObject( tempList ) );
	}
	
	private IEnumerator LoadAssetObject( List<AssetLoadList> list ){

		// Downloads run one after another: each loop waits until the bundle's callback has run, on
		// success or on error, before starting the next.
		foreach( AssetLoadList data in list ){
			bool isLoad = false;
			EffectAssetDownload( data, delegate() {
				isLoad = true;
				m_loadStack--;
			});

			while( !isLoad ){
				yield return null;
			}
		}
		m_isLoad = false;
	}

	private void	EffectAssetDownload( AssetLoadList list, System.Action callback ){
		// Every requested name of this bundle is stored by name, so a name already
		// loaded from an earlier call is replaced.
		LocalFile.AssetBundleCtl.Download( list.Path + ".unity3d",
		    delegate(Object assetBundle) {
				Object[] allObject = AssetBundleCompatible.LoadAll( (AssetBundle)assetBundle );

				foreach( GetAssetData data in list.GetList ){
					switch( data.Type ){
					   case LoadType.OBJECT:
					   	m_loadObjectList[data.ObjectName] = AssetBundleCompatible.Load( (AssetBundle)assetBundle, data.ObjectName );
						break;
					   case LoadType.ATLAS:
						UIAtlas atlas = null;
						// The atlas is the first GameObject in the bundle whose name equals
						// ObjectName exactly. A name containing "Additive" gets the additive
						// shader, and any other name gets the transparent one.
						foreach( Object o in allObject ){
						if( o is GameObject ){
							if( o.name != data.ObjectName ){
								continue;
							}
							atlas = (o as GameObject).GetComponent<UIAtlas>();
						   	break;
						}
						}
						if( atlas != null ){
							if( data.ObjectName.Contains( "Additive" ) ){
						   		atlas.spriteMaterial.shader = Shader.Find( "Unlit/Additive Colored" );
						   	}else{
						   		atlas.spriteMaterial.shader = Shader.Find( "Unlit/Transparent Colored" );
						   	}
						}else{
							EffectLog.LogError ( "Asset Load Error : error Atlas Data null" );
						}
					   	// A missing atlas is still stored as null, so DataSettings finds the key
					   	// and logs "Atlas is Null" rather than a missing key.
					   	m_loadAtlasList[data.ObjectName] = atlas;
						break;
					   case LoadType.TEXTURE:
						m_loadTextureList[data.ObjectName] = AssetBundleCompatible.Load( (AssetBundle)assetBundle, data.ObjectName ) as Texture2D;
						break;
					}
				}
				LocalFile.AssetBundleCtl.DestroyMemoryCache( list.Path, false );
				EffectLog.Log( "Load is Success" );
				if( callback != null ){
					callback();
				}
			    },
		    delegate(LocalFile.Error e) {
				// On error nothing is stored for this bundle, but the callback still runs so
				// m_loadStack is still decremented.
				EffectLog.Log( LocalFile.ErrorCodeToString(e.code) );
				if( callback != null ){
					callback();
				}				
				});
	}

	public bool		isLoad{ get{ return m_isLoad; } }

	public void		DataSettings( System.Action callback, AssetLoadType type )
	{
		//ロードしたデータに動的に初期データを流し込む
		m_isSetData = true;

		// AllGetterObjectIsSet runs synchronously and sets m_isSetData back to false before the
		// callback, so isSetData is true only during this call.
		AllGetterObjectIsSet( callback, type );
	}

	private void		AllGetterObjectIsSet( System.Action callback, AssetLoadType rank ){
		// 保持している全てのデータに対してオブジェクトの初期化を行う
		foreach( LayoutListData data in m_getterList ){
			// With rank All, every group is processed. Otherwise only groups of that rank or of
			// rank All are processed.
			if( rank != AssetLoadType.All && data.LoadRank != rank && data.LoadRank != AssetLoadType.All ){
				continue;
			}
			foreach( EffectAssetGetter getter in data.List ){
				if( !getter ){
					continue;
				}
				switch( getter.Type ){
				   case LoadType.OBJECT:
					// OBJECT getters are only checked and logged. Nothing is assigned to them.
					if( !m_loadObjectList.ContainsKey( getter.LoadName ) ){
						EffectLog.Log( "Not ObjList key Name -> getter.LoadName : " + getter.LoadName );
					}else if( m_loadObjectList[getter.LoadName] == null ){
						EffectLog.Log( "Get Obj is Null -> getter.LoadName : " + getter.LoadName );
					}else{
						EffectLog.Log( "Get Object Success" );
					}
					break;
				   case LoadType.ATLAS:
					if( !m_loadAtlasList.ContainsKey( getter.LoadName ) ){
						EffectLog.Log( "Not AtlasList Key Name -> getter.LoadName : " + getter.LoadName );
					}else if( m_loadAtlasList[getter.LoadName] == null ){
						EffectLog.Log( "Get Atlas is Null -> getter.LoadName : " + getter.LoadName );
					}else{
						UISprite sprite = getter.GetComponent<UISprite>();
						if( sprite == null ){
							EffectLog.Log( "Not Attach UISprite Don't Set Atlas" );
							break;
						}
						// A sprite that already has an atlas is left as it is. Clear resets it to
						// null so that a later setting pass can assign one again.
						if( sprite.atlas != null ){
							break;
						}
						sprite.atlas = m_loadAtlasList[getter.LoadName];
						sprite.spriteName = getter.SpriteName;
					}
					break;
				   case LoadType.TEXTURE:
					if( !m_loadTextureList.ContainsKey( getter.LoadName ) ){
						EffectLog.Log( "Not TextureList Key Name -> getter.LoadName : " + getter.LoadName );
					}else if( m_loadTextureList[getter.LoadName] == null ){
						EffectLog.Log( "Get Texture is Null -> getter.LoadName : " + getter.LoadName );
					}else{
						if( getter.GetComponent<UITexture> () == null ){
							EffectLog.Log("Not Attach UITexture Don't Set Texture");
						}else{
							UITexture uiTexture = getter.GetComponent<UITexture>();
							uiTexture.mainTexture = m_loadTextureList[getter.LoadName];
							// Resizes the widget to the new texture's pixel size.
							uiTexture.MakePixelPerfect();
						}
					}
					break;
				}
			}
		}
		m_isSetData = false;
		if( callback != null ){
			callback();
		}
	}

	public void	Clear( System.Action callBack ){
		foreach( LayoutListData data in m_getterList ){
			foreach( EffectAssetGetter getter in data.List ){
				if( !getter ){
					continue;
				}
				// Only ATLAS getters are reset. Textures set on UITexture components stay in
				// place.
				if( getter.Type == LoadType.ATLAS ){
					UISprite sprite = getter.GetComponent<UISprite>();
					// An ATLAS getter without a UISprite is only logged and skipped.
					if( sprite == null ){
						EffectLog.Log( "Not Attach UISprite Don't Set Atlas" );
						continue;
					}
					sprite.atlas = null;
					sprite.mainTexture = null;
				}
			}
		}
		m_loadList.Clear ();
		m_getterList.Clear ();
		// With the lists null, AddLoadTarget, AddGetter and AssetLoad fail on this instance until
		// they are recreated.
		m_loadList = null;
		m_getterList = null;
		ClearMember ();
		if (callBack != null) {
			callBack();
		}
	}

	public bool		isSetData{ get{ return m_isSetData; } }
}

}
