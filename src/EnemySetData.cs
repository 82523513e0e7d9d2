/*
 * Holds an enemy set as a list of waves plus three gem-drop values. Clone copies each wave through
 * WaveInfo.Clone. Static helpers build asset paths and bin names from a set ID.
 */
using System.Collections.Generic;

public class EnemySetData
{
	/// <summary>
	/// The list-taking constructor stores the caller's list itself, so later changes by the caller
	/// show up here; Clone instead builds a new list.
	/// </summary>
	public List<WaveInfo> enemySet = new List<WaveInfo>();

	public int gemDropNormal;
    public int gemDropRare;
    public int gemDropSpecial;

    /// <summary>
	/// コンストラクタ
	/// </summary>
	public EnemySetData() { }

    /// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="enemySet">設定内容</param>
	public EnemySetData(List<WaveInfo> enemySet) { this.enemySet = enemySet; }

    /// <summary>
    /// クローン作成
    /// </summary>
    /// <returns></returns>
    public EnemySetData Clone()
    {
        EnemySetData data = new EnemySetData();

        // Each wave is copied through its own Clone, so the copy shares no WaveInfo with the
        // source.
        foreach( WaveInfo item in enemySet )
        {
            data.enemySet.Add( item.Clone() );
        }

        data.gemDropNormal = gemDropNormal;
        data.gemDropRare = gemDropRare;
        data.gemDropSpecial = gemDropSpecial;

        return data;
    }

    /// <summary>
    /// アセットまでのディレクトリ取得
    /// アセット自体の名称取得には使えないので注意
    /// </summary>
    /// <returns></returns>
    static public string GetAssetDir() { return "Assets/SourceResources/EnemySetData/"; }
    static public string GetAssetBinDir() { return "Assets/ImportAssets/&EnemySetDataBin/"; }

    static public string GetAssetName(int enemySetId) { return "EnemySet_" + enemySetId.ToString(); }
	/// <summary>
	/// For ID 5 the name is "EnemySet_5", the asset path is
	/// "Assets/SourceResources/EnemySetData/EnemySet_5.json" and the bin name is
	/// "&amp;EnemySetDataBin/EnemySet_5".
	/// </summary>
	static public string GetAssetPath(int enemySetId) { return GetAssetPath(GetAssetName(enemySetId)); }
	static public string GetAssetPath(string name) { return GetAssetDir() + name + ".json"; }
	static public string GetBinName(int enemySetId) { return "&EnemySetDataBin/" + GetAssetName(enemySetId); }
}
