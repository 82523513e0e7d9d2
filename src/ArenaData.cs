/*
 * Serializable record for one arena event: schedule strings, reward and navigator asset names, and
 * a list of boosted characters. The schedule strings are parsed again on every property read. They
 * become either a Unix time directly or a universal time with a fixed fallback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[Serializable]
public class ArenaData {
	
	/// 魔女解放後EXTRAステージ 
	public bool extra = false;
	
	/// 未開放の部屋か
	public bool locked = false;

	/// 魔女解放
	public bool release = false;

	/// 開催中に存在しない部屋を示すID
	public static readonly int NOT_OPEN_ARENA_ID = -1;

	
	/// id
	public int arenaId = 0;
	
	/// 名前
	public string name = "";
	
	/// 開始日時
	public string openDate = "";
	
	/// 終了日時
	public string closeDate = "";
	
	/// アリーナポイント増加量
	public int arenaPoint = 1;
	
	public int floorMax = 1;
	
	/// 報酬用アセット名
	public string rewardAssetName = "";

	/// 順位報酬用アセット名
	public string rankingRewardAssetName = "";

	/// ポイント報酬用アセット名
	public string pointAssetName = "";

	/// ナビゲーター名アセット名
	public string subjectAssetName = "";

	/// ナビゲーター台詞
	public string navigatorMessage = "";

	/// 特攻キャラ
	public List<TokkouInfo> tokkouList = new List<TokkouInfo>();


	//　特攻入りの職を返す
	public TokkouInfo GetTokkouInfo(int id){
		// Linear search; the first entry whose charaID matches is returned, and null means no
		// entry matches.
		foreach (var info in this.tokkouList){
			if (id == info.charaID){
				return info;
			}
		}
		return null;
	}
	
	/// 現在のファイルから読み出したローカルの開始時刻
	public int localOpenTime
	{
		get
		{
			// DateTime.Parse throws FormatException for empty or malformed text, whereas the
			// universal properties fall back to a fixed value.
			DateTime dateTime = DateTime.Parse( this.openDate );
			return TimeUtil.GetUnixTime( dateTime );
		}
	}
	
	/// 現在のファイルから読み出したローカルの終了時刻
	public int localCloseTime
	{
		get
		{
			DateTime dateTime = DateTime.Parse( this.closeDate );
			return TimeUtil.GetUnixTime( dateTime );
		}
	}
	

	/// このデータがどこの国の時刻かを知らない
	/// 一応UniversalTime形式にするが、
	/// ここでUniversalTimeに変換してもそれがタイムゾーン0の国の時間であることを保証できない
    /// 大抵、サーバの時刻を参照することを想定した実装なのだろう
	public int universalOpenTime
	{
		get
		{
			DateTime localOpenTime;
			if( !DateTime.TryParse( this.openDate, out localOpenTime ) )
			{
				localOpenTime = DateTime.Parse("1970/01/01 00:00:00");
			}
			// Text without an offset parses to an unspecified kind, which ToUniversalTime treats
			// as device local time, so the result shifts with the device time zone; the fallback
			// value shifts the same way.
			return TimeUtil.GetUnixTime( localOpenTime.ToUniversalTime() );
		}
	}
	
	/// このデータがどこの国の時刻かを知らない
	/// 一応UniversalTime形式にするが、
	/// ここでUniversalTimeに変換してもそれがタイムゾーン0の国の時間であることを保証できない
    /// 大抵、サーバの時刻を参照することを想定した実装なのだろう
	public int universalCloseTime
	{
		get
		{
			DateTime localCloseTime;
			if( !DateTime.TryParse( this.closeDate, out localCloseTime ) )
			{
				localCloseTime = DateTime.Parse("1970/01/01 00:00:00");
			}
			return TimeUtil.GetUnixTime( localCloseTime.ToUniversalTime() );
		}
	}


	/// 試験空間ナビゲート用
	public string[] splittedMessage{
		get{
			// A message without commas gives a one-element array, and an empty message gives a
			// single empty string.
			return this.navigatorMessage.Split(',');
		}
	}
	

	/// メンバ変数を深い階層までコピーしたインスタンスを返す
	public ArenaData Clone()
	{
		// MemberwiseClone copies every field value. The new list lets entries be added or removed
		// without touching the source, but both lists share the same TokkouInfo objects.
		ArenaData copyOne = base.MemberwiseClone() as ArenaData;
		copyOne.tokkouList = new List<TokkouInfo>(this.tokkouList);

		return copyOne;
	}
}
