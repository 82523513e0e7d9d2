/*
 * Cache of named audio clips, each tagged with a load level; lookups scan the list and return the
 * first match, and Add does not check for existing names.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYSAREX {
		[System.Serializable()]
		public class BgmCachingManager
		{
				[SerializeField]
				List<AudioCaching> m_AudioCachingList = new List<AudioCaching>();
				public bool Contain (string name)
				{
						int count = m_AudioCachingList.Count;
						for (int i = 0; i < count; i++) {
								if (m_AudioCachingList [i].Name == name) {
										return true;
								}
						}
						return false;
				}

				public AudioClip GetData (string name)
				{
						int count = m_AudioCachingList.Count;
						for (int i = 0; i < count; i++) {
								if (m_AudioCachingList [i].Name == name) {
										return m_AudioCachingList [i].Data;
								}
						}
						return null;
				}

				public void Add (string name, AudioClip data, DataCaching<AudioClip>.LoadLevel loadLevel = DataCaching<AudioClip>.LoadLevel.Scene)
				{
						m_AudioCachingList.Add (new AudioCaching (name, data, loadLevel));
				}
				
				public void Unload (DataCaching <AudioClip>.LoadLevel loadLevel)
				{
						int listCount = m_AudioCachingList.Count;
						// Walks backwards so RemoveAt does not skip the next entry; every entry at
						// or above the given level is unloaded and removed.
						for (int i = listCount - 1; i >= 0; i--) {
								if (m_AudioCachingList [i]._LoadLevel >= loadLevel) {
										m_AudioCachingList [i].Unload ();
										m_AudioCachingList.RemoveAt (i);
								}
						}					
						// Asks Unity to free assets no longer referenced after the removals.
						Resources.UnloadUnusedAssets ();
				}
		}
}
