/*
 * Serializable list of subject master rows, with a load path for its binary data, access by list
 * position, and lookup by m_SeqId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Arena;

[System.Serializable]
public class ArenaSubjectMasterTable
{
	/// <summary>バトルアリーナデータベース
	/// </summary>
	public List<SubjectMasterData> m_DB = new List<SubjectMasterData>();

	public static string GetBinLoadPath()
	{
		return @"ArenaDataBin/ArenaSubject";
	}

	/// <summary>指定した戦わずして勝つテーブルデータ取得
	/// </summary>
	public SubjectMasterData this[int indexer]
	{
		// This is the position in the list, not m_SeqId; FindDB searches by ID.
		get { return m_DB[indexer]; }
		private set
		{
			m_DB[indexer] = value;
		}
	}

	/// <summary>バトルアリーナデータベース取得
	/// </summary>
	public IList< SubjectMasterData > GetDB()
	{
		return m_DB;
	}

	/// <summary>指定した戦わずして勝つ情報検索
	/// </summary>
	/// <returns>null 入ってなかったら</returns>
	public SubjectMasterData FindDB(int subjectId )
	{
		// Returns the first row with that ID, or null when none matches.
		return m_DB.Find((db) => { return db.m_SeqId == subjectId; });
	}
}
