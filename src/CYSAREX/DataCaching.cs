/*
 * Generic cache entry holding a named Unity asset and a LoadLevel tag. Unload releases the asset.
 */
using UnityEngine;
using System;

namespace CYSAREX
{
	[Serializable]
	public abstract class DataCaching <T> where T : UnityEngine.Object
	{
		public enum LoadLevel
		{
			Always,
			Scene,
			Instance,
		}
		
		protected LoadLevel m_LoadLevel;
		[SerializeField] protected string	m_Name;
		[SerializeField] protected T		m_Data;
		
		protected DataCaching(){}
		
		public DataCaching(string name, T data, LoadLevel loadLevel = LoadLevel.Scene)
		{
			m_Name		= name;
			m_Data		= data;
			m_LoadLevel	= loadLevel;
		}
		
		public void Unload()
		{
			// Releases the asset through Resources and then drops the reference, so Data returns
			// null afterwards.
			Resources.UnloadAsset(m_Data);
			m_Data = null;
		}
		
		public LoadLevel _LoadLevel	{ get { return m_LoadLevel; } }
		public string Name			{ get { return m_Name; } }
		public T Data				{ get { return m_Data; } }
	}
}
