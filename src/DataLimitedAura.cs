/*
 * Holds LimitedAura (自伝) records and loads them either from a packed binary buffer or from a
 * tab-separated table. Each record points to another through nextId, and IsInvalid and
 * IsTerminated compare ids with the static invalidId. LimitedAuraAsset keeps a loaded list on a
 * component and builds the fixed asset, binary and TSV paths from directory and file-name parts.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 自伝データベースアクセスクラス
/// </summary>
[System.Serializable]
public class LimitedAura : LimitedAuraBase
{
	public int id;
	public int nextId;
	public int point;
	public int cap;
	public int series;
	public string nameJP = string.Empty;
	public string script = string.Empty;
	public string explanationJP = string.Empty;
	public string effectExplanationJP = string.Empty;

	/// <summary>
	/// このインスタンスのコピーを作成
	/// </summary>
	public LimitedAura Clone()
	{
		// MemberwiseClone copies each field value into a new instance; the fields here are ints
		// and strings.
		LimitedAura dest = (LimitedAura)this.MemberwiseClone();
		return dest;
	}

	/// <summary>
	/// 解説文
	/// </summary>
	public static string GetExplanation( string _script, PlayerParamInfo playerParamInfo, Dictionary<int, Unit> units )
	{
		string explanation = string.Empty;
		explanation = string.Empty;
		return explanation;
	}
	
	/// <summary>
	/// 解説文
	/// </summary>
	public static string GetEffectExplanation( string _script, PlayerParamInfo playerParamInfo, Dictionary<int, Unit> units )
	{
		string explanation = string.Empty;
		explanation = string.Empty;
		return explanation;
	}

	// 無効の自伝に設定するＩＤ
	public static int invalidId = 0;

	// 自伝の終端に設定するＩＤ
	public static int terminatedId = 0;

	/// <summary>
	/// 無効の自伝かどうか
	/// </summary>
	public bool IsInvalid()
	{
		// True when id equals invalidId, which is 0.
		return ( id == invalidId );
	}

	/// <summary>
	/// 終端の自伝かどうか
	/// </summary>
	public bool IsTerminated()
	{
		// True when nextId equals invalidId, so a nextId of 0 marks the end of the chain.
		return ( nextId == invalidId );
	}
}

/// <summary>
/// 自伝データベースのアセットを直接操作する
/// </summary>
[System.Serializable]
public class LimitedAuraAsset : MonoBehaviour
{
	public List<LimitedAura> limitedAuras;

	public static string GetAssetDir()
	{
		return "Assets/SourceResources/LimitedAura/";
	}

	public static string GetAssetName()
	{
		return "LimitedAuraList.prefab";
	}

	public static string GetAssetPath()
	{
		return GetAssetDir() + GetAssetName();
	}
	
	public static string GetBinDir()
	{
		return "Assets/ImportAssets/LimitedAura/";
	}

	public static string GetBinName()
	{
		return "LimitedAuraList.bytes";
	}
	
	public static string GetBinSavePath()
	{
		return GetBinDir() + GetBinName();
	}
	
	public static string GetBinLoadPath()
	{
		// Unlike GetBinSavePath, this path has no directory prefix and no .bytes extension.
		return "LimitedAura/LimitedAuraList";
	}

	public static string GetTSVDir()
	{
		// Relative to the project, this points at a Server folder beside Assets.
		return "Assets/../Server/";
	}
	
	public static string GetTSVName()
	{
		return "LimitedAuraList.tsv";
	}
	
	public static string GetTSVPath()
	{
		return GetTSVDir() + GetTSVName();
	}

	/// <summary>
	/// Reads records back to back until the buffer ends: id, nextId and point as ints, series as a
	/// byte, then four strings. The buffer must follow exactly this order. cap keeps its default.
	/// </summary>
	public static List<LimitedAura> Import( byte[] b )
	{
		List<LimitedAura> limitedAuras = new List<LimitedAura>();
		BinDataImport bi = new BinDataImport(b);
		while( bi.isEnd() == false )
		{
			LimitedAura lp = new LimitedAura();
			lp.id = bi.GetInt();
			lp.nextId = bi.GetInt();
			lp.point = bi.GetInt();
			lp.series = bi.GetByte();
			lp.nameJP = bi.GetString();
			lp.script = bi.GetString();
			lp.explanationJP = bi.GetString();
			lp.effectExplanationJP = bi.GetString();
			limitedAuras.Add(lp);
		}
		return limitedAuras;
	}

	public static List<LimitedAura> Import( string serial )
	{
		List<LimitedAura> limitedAuras = new List<LimitedAura>();
		// Header-driven like the leader skill import: row 0 names the columns, blank rows are
		// skipped, extra cells are ignored and non-numeric cells give 0 for int fields.
		string[] line = serial.Replace("\r",string.Empty).Split('\n');
		if ( line.Length > 0 )
		{
			string[] keys = line[0].Split('\t');
			for ( int y = 1; y < line.Length; y++ )
			{
				if ( line[y] == string.Empty ) continue;
				string[] data = line[y].Split('\t');
				LimitedAura lp = new LimitedAura();
				for ( int x = 0; x < data.Length; x++ )
				{
					if ( x >= keys.Length ) break;
					string strData = data[x];
					int numData = 0;
					try{ numData = int.Parse(strData); }catch{}
					switch ( keys[x] )
					{
					case "laid": lp.id = numData; break;
					case "nextlaid": lp.nextId = numData; break;
					case "lpt": lp.point = numData; break;
					case "lcap": lp.cap = numData; break;
					case "series": lp.series = numData; break;
					case "nameJP": lp.nameJP = strData; break;
					case "script": lp.script = strData; break;
					case "explanationJP": lp.explanationJP = strData; break;
					case "effectExplanationJP": lp.effectExplanationJP = strData; break;
					}
				}
				limitedAuras.Add(lp);
			}
		}
		return limitedAuras;
	}
}
