using System;using System.Collections.Generic;public abstract class ArenaSubjectBase{public abstract void Initialize();
// 表示するメッセージ取得
public abstract string GetMessage{get;}
// スクロールに表示する項目をセットする関数
public abstract void SetViewableScrollItems();
// 項目の高さ
protected abstract int SUBJECT_ITEM_HEIGHT{get;}
// 最大登録項目数
protected abstract int MAX_SUBJECT_ITEM{get;}
// 最小登録項目数
protected abstract int MIN_SUBJECT_ITEM{get;}
// スクロールの基準となる項目リストのインデックス
protected abstract int START_SCROLL_ITEM{get;}
/// <summary>
/// Exists only for derived types that set Hm and the scroll view themselves.
/// </summary>
protected ArenaSubjectBase(){
}
/// <summary>
/// SUBJECT_ITEM_HEIGHT is a virtual property read here, before the derived constructor body runs,
/// so overrides must not depend on derived fields.
/// </summary>
public ArenaSubjectBase(HomeManager hm){Hm = hm;_ScrollView = hm.arenaSubjectScrollPanel.CreateScrollView();_ScrollView.barOffset = -SUBJECT_ITEM_HEIGHT;_ScrollView.barHeightOffset = -80f;
// ScrollViewの設定
_ScrollView.isLoop = true;_ScrollView.loopHeight = SUBJECT_ITEM_HEIGHT;_ScrollView.loopTop = SUBJECT_ITEM_HEIGHT;}
public HomeManager Hm{get;protected set;}
public ScrollView _ScrollView{get;protected set;}
public List<ScrollPanel> _ScrollPanel{get;protected set;}
protected GlobalObject Go{get{return Hm.go;}}
// It is called when a change to this subject tab is started
// このテーマのタブへの変更が始まったときに呼ばれる
public void OnShow(Action onEnd){var cnt = _ScrollPanel.Count;Hm.telop.SetMessage(GetMessage);foreach(var scrollPanel in _ScrollPanel){
// 右からスライドインする
scrollPanel.tween.SetStartIn(Tween.Type.Right);scrollPanel.UpdateEnable();scrollPanel.tween.callWhenTweenIn = () => {if((cnt-=1) == 0){onEnd();}};}
}
// It is called when the change from this subject tab is started
// このテーマのタブからの変更が始まったときに呼ばれる
public void OnHide(Action onEnd){var cnt = _ScrollPanel.Count;foreach(var scrollPanel in _ScrollPanel){scrollPanel.tween.isOn = false;
// 表示中の項目を後ろに消えるよう演出を開始する
scrollPanel.tween.callWhenTweenOut = () => {scrollPanel.UpdateEnable();if((cnt-=1) == 0){onEnd();}};}
}
// It is called when a change to this subject tab is started and it is completed immediately
public void OnHideImmediate(){foreach(var scrollPanel in _ScrollPanel){scrollPanel.tween.SetOnImmediate(false);scrollPanel.UpdateEnable();}
}
}
