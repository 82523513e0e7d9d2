/*
 * Serializable set of Inspector references for a friend list page: the plate prefab, the parent
 * for spawned plates, sort and count labels, and a reject-all button.
 */
using UnityEngine;

namespace Home{
//ページが分かれるかもしれないのでここでクラスを分けておいた方がいいのかもしれないです
[System.Serializable]
public class DataPageFriendList {
	public GameObject friendPlatePrefab;//フレンド一覧のプレハブ

	public UILabel friendListSortLabel;

	public UILabel friendListCountName;
	public UILabel friendListCountLabel;

	public Transform friendObjectRoot;

	public GameObject friendRejectAllButton;
	public UIButtonMessage friendRejectAllButtonMessage;
	public UISprite   friendRejectAllButtonBG;
}
}
