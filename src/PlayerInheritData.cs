/*
 * A serializable record holding a version number and several lists of integer ids, each starting
 * empty. It includes new and known units and aura books, as well as favorite and old friends.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

#region 以降で使われるコード群
[Serializable]
public class PlayerInheritData
{
	public int version = 0;
	/// <summary>
	/// ユーザが新規で取得したユニットの情報を保存しておく 取得したらremoveして良し unitのidが格納される
	/// </summary>
	public List<int> newUnits = new List<int>();
	public List<int> favoriteUnits = new List<int>();
	public List<int> oldFriends = new List<int>();
	public List<int> favoriteFriends = new List<int>();
	public List<int> knownIds = new List<int>();

	public List<int> newAuraBooks = new List<int>();

	public List<int> knownAuraBooks = new List<int>();
}
#endregion
