/*
 * A ScriptableObject asset that maps atlas names to the names of the assets that load them, and
 * looks up a name with a fallback when no entry matches. Initialize or SetList supplies the list;
 * Add keeps atlas names unique by updating an existing entry in place. Clone and SetData copy
 * entries, so edits to a copy do not change the stored ones.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorriRix.Gacha
{

	[System.Serializable]
	public class GMAtlasExportData :  ScriptableObject
	{
	
		[System.Serializable]
		public class ExportData
		{
			[SerializeField]
				private string m_atlasName;

			[SerializeField]
				private string m_loadAssetsName;
		
		#region properties
			public string AtlasName {
				get { return m_atlasName; }
				set { m_atlasName = value; }
			}
			
			public string LoadAssetsName {
				get { return m_loadAssetsName; }
				set { m_loadAssetsName = value; }
			}
		#endregion

		/// <summary>
		/// 展開先のアトラスから変換後の画像名を取得
		/// </summary>
		/// <returns>The assets name.</returns>
		/// <param name="atlasName">Assets to string.</param>
		/// <param name="nonMatchPath">Non match path.</param>
			public string GetAssetsName (string atlasName, string nonMatchPath)
			{
				// Match is an exact, case-sensitive string comparison.
				if (m_atlasName == atlasName) {
					return m_loadAssetsName;
				}

				return nonMatchPath;
			}
		}
	
		[SerializeField]
			private List<ExportData> m_dataList;
	
		/// <summary>
		/// リストを新規作成
		/// </summary>
		public void Initialize ()
		{
			// Creates the list if it is missing and always empties it, so this must run before Add
			// on an asset without a list.
			if (m_dataList == null) {
				m_dataList = new List<ExportData>();
			}

			m_dataList.Clear ();
		}

		/// <summary>
		/// データを追加
		/// </summary>
		/// <param name="atlasName">Atlas name.</param>
		/// <param name="loadAssetsName">Load assets name.</param>
		public void Add (string atlasName, string loadAssetsName)
		{
			// The loop stops at the first entry with the same atlas name: it leaves it as it is if
			// the asset name matches, or replaces the asset name otherwise. A new entry is
			// appended only when no atlas name matches.
			bool isSearched = true;

			foreach (ExportData data in m_dataList) { 
				if (data.AtlasName == atlasName && data.LoadAssetsName == loadAssetsName) {
					isSearched = false;
					break;
				}else if(data.AtlasName == atlasName){
					data.LoadAssetsName = loadAssetsName;
					isSearched = false;
					break;
				}
			}

			if (!isSearched)
				return;

			ExportData exportData = new ExportData ();
			exportData.AtlasName = atlasName;
			exportData.LoadAssetsName = loadAssetsName;

			m_dataList.Add (exportData);

		}

		/// <summary>
		/// 各データの挿入
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="data">Data.</param>
		public void SetData (int index, ExportData data)
		{
			if (m_dataList == null)
				return;

			// An index at or past Count is ignored rather than added.
			if (m_dataList.Count <= index)
				return;

			ExportData newData = new ExportData ();

			// String.Clone returns the same instance, and strings are immutable; the separate
			// ExportData object is what keeps this entry independent of the one passed in.
			newData.AtlasName = (string)data.AtlasName.Clone();
			newData.LoadAssetsName = (string)data.LoadAssetsName.Clone();

			m_dataList[index] = newData;

		}

		/// <summary>
		/// 各データの取得
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="index">Index.</param>
		public ExportData GetData (int index)
		{
			if (m_dataList == null)
				return null;

			// Out-of-range indices at or past Count give null. The entry is returned by reference,
			// so changes to it change the stored list.
			if (m_dataList.Count <= index)
				return null;


			return m_dataList[index];

		}

		/// <summary>
		/// リストを挿入
		/// </summary>
		/// <param name="list">List.</param>
		public void SetList (List<ExportData> list)
		{
			// Stores the caller's list as is, so later changes on either side are shared.
			m_dataList = list;
		}

		/// <summary>
		/// リストの深いコピー
		/// </summary>
		public List<ExportData> Clone()
		{
			// The entries are new objects, so changing one in the copy leaves this asset's list
			// unchanged.
			List<ExportData> list = new List<ExportData>();

			foreach (ExportData data in m_dataList)
			{
				ExportData newData = new ExportData ();
				newData.AtlasName = (string)data.AtlasName.Clone();
				newData.LoadAssetsName = (string)data.LoadAssetsName.Clone();

				list.Add(newData);
			}

			return list;
		}

		/// <summary>
		/// Assetsのフォルダ名取得
		/// </summary>
		/// <returns>The atlas to assets directory.</returns>
		/// <param name="atlasName">Assets name.</param>
		/// <param name="nonMatchPath">Export path.</param>
		public string GetAssetLoadPath(string atlasName, string nonMatchPath)
		{
			string path = nonMatchPath;
			// Returns the asset name of the first entry whose atlas name matches. With no match,
			// path keeps the nonMatchPath it started with.
			foreach (ExportData data in m_dataList) { 
				string dir = data.GetAssetsName(atlasName, path);
				if (dir != path) {
					path = dir;
					break;
				}
			}
			return path;
		}


		public int ListCount {
			get { return m_dataList.Count; }
		}
	}

}
