/*
 * Keeps the gacha banner schedule built from a campaign response and downloads each banner image
 * once per URL. SetCampaign clears the old state and then builds two lists: one Contents per
 * campaign event, and one LoadContents per distinct banner URL, each holding copies of the events
 * that URL serves. Downloads go one URL at a time through a shared index: GetURL, then
 * SetLoadTexture, then ComplateLoadContents, repeated until it returns true. EquipLoadTextures
 * then copies each loaded image into every Contents whose event ID that URL serves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CampaignGachaBannerData
{
	/// <summary>
	/// Values match the integer categories in the response; Error is given to any value outside 1
	/// to 7.
	/// </summary>
	public enum GachaCategory
    {
		Error              = -1,
		Scout              =  1 ,//通常スカウト
		Rare               =  2 ,//レアスカウト
		Event              =  3 ,//イベントバナー
		TutoScout          =  4 ,//彼方スカウト
		TutoRare           =  5 ,//神威スカウト
		BaseRare           =  6 ,//ベースレアスカウト
		BaseScout          =  7 ,//ベーススカウト
    }


	//*ソート機能なし
    public class Contents
    {
    	public Contents() {}
    	
		/// <summary>
		/// A category outside the listed values, for example 0 or 8, becomes GachaCategory.Error
		/// rather than an undefined enum value.
		/// </summary>
		public Contents( int category, int eventId, int openTime, int closeTime ) {
			m_eventID = eventId;
			m_openTime = openTime;
			m_closeTime = closeTime;
        	switch (category) {
	      	case (int)GachaCategory.Scout:
	      	case (int)GachaCategory.Rare:
	      	case (int)GachaCategory.Event:
	      	case (int)GachaCategory.TutoScout:
	      	case (int)GachaCategory.TutoRare:
	      	case (int)GachaCategory.BaseRare:
	      	case (int)GachaCategory.BaseScout:
		        	m_drawCategory = (GachaCategory) category;
					break;
					
	      	default:
	        		m_drawCategory = GachaCategory.Error;
					break;
	    	}
		}

		
		private int m_eventID;
		public int EventID {
			get { return m_eventID; }
			set { m_eventID = value; }
		}
		
		
		private int m_openTime;
		public int OpenTime {
			get { return m_openTime; }
			set { m_openTime = value; }
		}
		
		
		private int m_closeTime;
		public int CloseTime {
			get { return m_closeTime; }
			set { m_closeTime = value; }
		}

		
		private GachaCategory m_drawCategory;
		public GachaCategory DrawCategory {
			get { return m_drawCategory; }
			set { m_drawCategory = value; }
		}
		
		
		/// <summary>
		/// Holds one image per LoadContents whose events include this EventID, filled by
		/// EquipLoadTextures; starts empty and is emptied again by Unload.
		/// </summary>
		private List<byte[]> m_bytesList = new List<byte[]>();
		public List<byte[]> BytesList{
			get { return m_bytesList; }
			set { m_bytesList = value; }
		}
		
		
		/// <summary>
		/// Open from m_openTime inclusive to m_closeTime exclusive: with open 100 and close 200,
		/// now 100 is valid and now 200 is not. A period whose open time is not before its close
		/// time is never valid.
		/// </summary>
		public bool isValid( int now ){
			return ( ( m_openTime < m_closeTime ) && ( m_openTime <= now ) && ( now < m_closeTime ) );
		}

		public void Unload(){
			if( m_bytesList != null ){
				m_bytesList.Clear();
			}
		}
	}
	
	//*ソート機能なし
    public class LoadContents
    {
    	public LoadContents() {}
    	/// <summary>
    	/// One download entry per distinct banner URL; the event list is shared by reference and
    	/// grows through AddEvent.
    	/// </summary>
    	public LoadContents( string url, List<ResGachaEvents> events ) {
    		m_retry = 0;
    		m_url = url;
    		m_events = events;
    	}
    	
    	/// <summary>
    	/// Counts failed completion checks; after two, isLoadValid turns false and
    	/// ComplateLoadContents drops the entry.
    	/// </summary>
    	private int m_retry;
    	
		private string m_url;
		public string URL {
			get { return m_url; }
			set { m_url = value; }
		}
		
		
		private List<ResGachaEvents> m_events;
		public List<ResGachaEvents> Events{
			get { return m_events; }
			set { m_events = value; }
		}
		
		
		private byte[] m_bytes;
		public byte[] Bytes {
			get { return m_bytes; }
			set { m_bytes = value; }
		}
		
		
		public bool isLoadValid(){
			return ( m_retry < 2 );
		}
		
		/// <summary>
		/// Succeeds once SetLoadTexture has stored bytes; every call made while Bytes is still null
		/// uses up one retry.
		/// </summary>
		public bool CompleteLoadTexture(){
			if( m_bytes != null ){
				return true;
			}
			
			m_retry += 1;
			return false;
		}
		
		
		//バナーの開催期間かどうか  ※現時点から1日前
		public bool isLoad( int now ){
			// True when any event opens before a point one day after now and has not yet ended.
			// Example: an event opening 20 hours from now qualifies, but one opening 30 hours from
			// now does not. end_date is compared with now as a raw int, without conversion.
			foreach( ResGachaEvents ev in m_events ){
				DateTime afterOneDay = TimeUtil.GetDateTimeUTC( now ).AddDays( 1 );
				DateTime openUTC = TimeUtil.GetDateTimeUTC( ev.open_date ); 
				
				if( afterOneDay > openUTC && now < ev.end_date ){
					return true;
				}
			}
			return false;
		}
		
		public bool isInEventID( int id ){
			foreach( ResGachaEvents ev in m_events ){
				if( ev.id == id ){
					return true;
				}
			}
			return false;
		}
		
		public void AddEvent( ResGachaEvents ev ){
			m_events.Add( ev );
		}
		
		
		public void Unload(){
			if( m_bytes != null ){
				m_bytes = null;
			}
		}
	}
	
	/// <summary>
	/// Position in m_loadContents of the URL being downloaded; reset to 0 only by UpdateCampaign
	/// and shared by GetURL, SetLoadTexture and ComplateLoadContents.
	/// </summary>
	private int m_loadIndex;

	//参照コンテンツ	
    private List<Contents> m_contents = new List<Contents>();
    
//=============================================================================
// OriginMethod  
//=============================================================================

//取得したデータをセット
	public void SetLoadTexture( byte[] bytes ){
		// Stores into the entry at the current index, so it must come after GetURL and before
		// ComplateLoadContents has moved the index on.
		m_loadContents[ m_loadIndex ].Bytes = bytes;
	}

//重複を許可していないロード処理
	public string GetURL(){
		// Valid only while ComplateLoadContents has not yet returned true; after that the index
		// can equal Count.
		return m_loadContents[ m_loadIndex ].URL;
	}
	
	
	/// <summary>
	/// Moves past entries that already hold bytes and stops at the first one that does not,
	/// returning false so the caller can fetch GetURL again. That check costs the entry one retry.
	/// Trace: first failure sets retry 1, second sets 2, and the next call removes the entry and
	/// continues with the following URL. It returns true once the index reaches the end of the
	/// list.
	/// </summary>
	public bool ComplateLoadContents() {
		
		while( m_loadIndex < m_loadContents.Count ){
		
			if( m_loadContents[ m_loadIndex ].isLoadValid() == false ){
				// The index is not advanced after RemoveAt, because the next entry has moved into
				// the same slot.
				m_loadContents.RemoveAt( m_loadIndex );
				continue;
			} else if ( m_loadContents[ m_loadIndex ].CompleteLoadTexture() == false ) 
			{
				return false;
			}
			m_loadIndex += 1;
		}
		
		return true;
	}


	//ロードしたテクスチャを参照テクスチャ内に反映
	public void EquipLoadTextures() {
		//全コンテンツを検索するから、ロードしたテクスチャも一緒に配列に突っ込む
		foreach( Contents c in m_contents ){
			// A Contents gets one image from each URL entry that lists its event ID. Entries
			// removed after failed retries are no longer in the list, so their events receive no
			// image.
			foreach( LoadContents lc in m_loadContents ){
				if( lc.isInEventID( c.EventID ) == false ){
					continue;
				}
				c.BytesList.Add( lc.Bytes );
			}
		}
	}


	//各コンテンツを登録、バナーのURLが指定されていないバナーは、IDを持っていてもロードしない
    public void SetCampaign(ResCampaignGachaBanner res, int rolloverHour, int rolloverMinute)
    {
    
		//前回のコンテンツを削除
		Unload();
		// Unload runs first because UpdateCampaign only appends, so entries from the previous
		// response would otherwise stay in the lists.
		UpdateCampaign( res );//全コンテンツを登録
    }
    
	private List<LoadContents> m_loadContents = new List<LoadContents>();
	private void UpdateCampaign( ResCampaignGachaBanner res ){
		
		// Resets the index even when the response has no banners, so downloading restarts at the
		// first URL.
		m_loadIndex = 0;
		
		if( res.banners == null ){
			return;
		}
		
		//コンテンツ配列を生成
		foreach( ResGachaBanner campaign in res.campaigns ) {
			foreach( ResGachaEvents ev in campaign.events ) {
				// One Contents per (campaign, event) pair, taking the campaign's category and the
				// event's open and end times.
				m_contents.Add( new Contents( campaign.category, ev.id, ev.open_date, ev.end_date ) );
			}
		}

		//ロードコンテンツを生成
		foreach( ResGachaBannerURL banner in  res.banners ){
			bool isEnableAddList = true;
			// URLs are compared exactly; a match leaves the flag false, so a repeated URL reuses
			// its existing entry.
			foreach( LoadContents lc in m_loadContents ){
				if( lc.URL != banner.url ){
					continue;
				}
				//すでに生成されているURLだった
				isEnableAddList = false;
			}
			
			//生成されていなかったら生成
			if( isEnableAddList ){
				LoadContents lc = new LoadContents( banner.url, new List<ResGachaEvents>() );
				m_loadContents.Add( lc );
			}
			
			// Only IDs that match a registered Contents are added, and the break below keeps just
			// the first matching Contents. Example: banners "x" with ids [5,6] and "x" with ids
			// [6] give one entry for "x" with events 5 and 6.
			foreach( int id in banner.ids ){
				//登録済みリストを検索
				foreach( Contents c in m_contents ){
					if( id != c.EventID ){
						continue;
					}

					//一致したIDが見つかったので格納
					ResGachaEvents ev = new ResGachaEvents();
					ev.id = id;
					ev.open_date = c.OpenTime;
					ev.end_date  = c.CloseTime;
					
					//ロードリストを検索 	
					foreach( LoadContents lc in m_loadContents )
					{
						if( banner.url != lc.URL ){
							continue;
						}
							
						// Skips an ID the entry already has, so repeated IDs across banners with
						// the same URL are added once.
						if( lc.isInEventID( id ) ){
							break;
						}
						lc.AddEvent( ev );
						break;
					}
					break;
				}
			}
		}
	}


	//取得したデータをすべて破棄
	public void Unload(){
		
		
		// Clears each Contents' image list before dropping the list, then releases the downloaded
		// bytes of each LoadContents, and then asks Unity to unload assets that nothing
		// references.
		foreach( Contents c in m_contents ){
			c.Unload();
		}
		
		m_contents.Clear();
		
		foreach( LoadContents lc in m_loadContents ){
			lc.Unload();
		}
		
		m_loadContents.Clear();
		
		Resources.UnloadUnusedAssets();
	}


//=============================================================================
// GetMethod  
//=============================================================================

	//すべてのコンテンツ
    public List<Contents> GetAllContents() {
    	// Returns the live list, so later SetCampaign or Unload calls change what the caller sees.
    	return m_contents;
	}

    public List<Contents> GetContents( GachaCategory category)
    {
		// Builds a new list on each call, keeping m_contents order; it is empty if no content has
		// that category.
		List<Contents> list = new List<Contents>();

		foreach( Contents c in m_contents ){
			if( c.DrawCategory != category ){
				continue;
			}
			
			list.Add( c );
		}
		
		return list;
	}
}
