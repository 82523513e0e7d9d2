/*
 * Serializable list of talk-plate entries with a deep clone and a newline-separated text form in
 * which each line is one entry.
 */
using System.Collections.Generic;

[System.Serializable]
public class TalkPlateData
{
	#region public
	public List<TalkPlateInfo> list;
	#endregion

	#region construct
	public TalkPlateData()
	{
		this.list = new List<TalkPlateInfo>();
	}

	/// <summary>
	/// ディープコピー
	/// </summary>
	public TalkPlateData Clone()
	{
		// The shallow copy would share the list, so it is replaced with a list of cloned entries.
		TalkPlateData robject = (TalkPlateData)MemberwiseClone();
		robject.list = new List<TalkPlateInfo>();
		foreach( TalkPlateInfo info in this.list )
		{
			robject.list.Add( info.Clone() );
		}
		return robject;
	}
	#endregion

	#region serialize
	public static string Serialize( TalkPlateData data )
	{
		string text = string.Empty;
		List<string> lines = new List<string>();
		foreach( var info in data.list )
		{
			lines.Add( TalkPlateInfo.Serialize( info ) );
		}
		text += string.Join( "\n", lines.ToArray() );
		return text;
	}

	public static TalkPlateData Deserialize( string text )
	{
		TalkPlateData data = new TalkPlateData();
		// A failing line ends parsing, and the entries read before it are kept.
		try {
			var lines = text.Split( new char[]{ '\n' } );
			foreach ( var line in lines ) {
				data.list.Add( TalkPlateInfo.Deserialize( line ) );
			}
		} catch ( System.Exception ) {
			//アプリケーションの続行を重視する
		}
		return data;
	}
	#endregion
}
