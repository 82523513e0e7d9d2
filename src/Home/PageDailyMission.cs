/*
 * Daily mission page shell: isOnTransitMode always returns false, so it never turns on through
 * PageBase, and its other overrides only call the base versions.
 */
using UnityEngine;

namespace Home{
//HomeManager.PageDailyMissionにコードが占有されてしまっているので
//派生クラスのPage**は空のクラスで定義してあります
[System.Serializable]
public class DataPageDailyMission{
}

public class PageDailyMission : PageBase {
	// インスタンス & 初期化
	public PageDailyMission(HomeManager hm, Transform root) : base(hm,root){}

	// 更新
	public override bool isOnTransitMode(TransitMode transitMode) {
		return false;
	}

	public override string GetMessage() {
		return base.GetMessage();
	}

	public override void Start() {
		base.Start();
	}

	// 更新
	public override void Update() {
		base.Update();
	}
}
}
