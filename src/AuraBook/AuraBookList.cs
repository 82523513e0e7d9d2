/*
 * Serializable container for AuraBookData entries. It offers index access, access to the whole
 * list, lookup by sequence id, and the resource path returned by GetBinLoadPath.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AuraBook
{
	[Serializable]
	public class AuraBookList
	{
        public static string GetBinLoadPath() { return "AuraBookDataBin/AuraBook"; }

        public List<AuraBookData> m_DataList = new List<AuraBookData>();

		public AuraBookData this[int indexer]
		{
			get { return m_DataList[indexer]; }
			private set { m_DataList[indexer] = value; }
		}

		public IList<AuraBookData> GetList() { return m_DataList; }

		public AuraBookData FindData(int id)
		{
			// A linear search. It returns null when no entry has this m_SeqId, and the first match
			// when several do.
			return m_DataList.Find(dl => dl.m_SeqId == id);
		}
	}
}
