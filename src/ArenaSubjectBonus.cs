using Arena;using System.Collections.Generic;public class ArenaSubjectBonus:ArenaSubjectBase{
// 消化することの無いランク
const int INVALID_RANK_ID = -1;public ArenaSubjectPanel[] SubjectItems{get;private set;}ItemList m_ItemList = new ItemList();public class ItemList{List<ArenaSubjectItemData> m_ArenaSubjects = new List<ArenaSubjectItemData>();void Reset(){m_ArenaSubjects.Clear();}public void Set(SubjectBonus bonus){Reset();if(bonus == null || !bonus.ValidAny()){return;}var currentSubject = new List<int>();var subjectSceneInfos = new Dictionary<int,SubjectPoint>();
// ポイント情報
// Point information
if(bonus.CheckValidPoint()){foreach(var info in bonus.m_Point){var subjectId = info.m_SubjectId;if(!currentSubject.Contains(subjectId)){currentSubject.Add(subjectId);}if(!subjectSceneInfos.ContainsKey(subjectId)){subjectSceneInfos.Add(subjectId,info);}}}var subjectMasters = new Dictionary<int,SubjectReward>();
// Rewardの情報
// Reward information
if(bonus.CheckValidReward()){foreach(var info in bonus.m_Reward){var subjectId = info.m_SubjectId;if(!currentSubject.Contains(subjectId)){currentSubject.Add(subjectId);}if(!subjectMasters.ContainsKey(subjectId)){subjectMasters.Add(subjectId,info);}}}foreach(var subjectId in currentSubject){var sceneInfo = subjectSceneInfos.ContainsKey(subjectId) ? subjectSceneInfos[subjectId] : null;var masterInfo = subjectMasters.ContainsKey(subjectId) ? subjectMasters[subjectId] : null;m_ArenaSubjects.Add(new ArenaSubjectItemDataBonus(sceneInfo,masterInfo));}
// 達成条件
// Achievement conditions
if(bonus.CheckValidAchieve()){foreach(var info in bonus.m_Achieve){m_ArenaSubjects.Add(new ArenaSubjectItemDataAchieve(info));}}}public List<ArenaSubjectItemData> SubjectItem{get{return m_ArenaSubjects;}}}public ArenaSubjectBonus(HomeManager hm):base(hm){
// prefabから項目を生成
SubjectItems = new ArenaSubjectPanel[MAX_SUBJECT_ITEM];for(var i=0;i<MAX_SUBJECT_ITEM;++i){var initPos = new UnityEngine.Vector3(320,180 - i * SUBJECT_ITEM_HEIGHT,0);this[i] = GameObjectExtension.Instantiate<ArenaSubjectPanel>(hm.hma.ao.subjectItemPrefab,hm.arenaSubjectScrollPanel.objectRoot,initPos + new UnityEngine.Vector3(0,-SUBJECT_ITEM_HEIGHT,0));}
// ScrollViewの設定
_ScrollView = hm.arenaSubjectScrollPanel.CreateScrollView();_ScrollView.barOffset = -135;_ScrollView.barHeightOffset = -95;_ScrollView.isLoop = true;_ScrollView.loopHeight = SUBJECT_ITEM_HEIGHT;_ScrollView.loopTop = 20;_ScrollPanel = new List<ScrollPanel> {hm.arenaSubjectScrollPanel};OnHideImmediate();}public override void Initialize(){foreach(var item in SubjectItems){item.Initialize(Hm.hma.gameObject);}Hm.hma.ao.subjectObjectRoot = Hm.subjectObjectRoot;InitScrollList();}void InitScrollList(){
// itemリストの生成
m_ItemList.Set(Go.currentArenaSubject);Hm.hma.ao.subjectObjectRoot.localPosition = UnityEngine.Vector3.zero;var count = UnityEngine.Mathf.Max(1,ArenaSubjects.Count);_ScrollView.height = UnityEngine.Mathf.Max(0.0f,SUBJECT_ITEM_HEIGHT * count + 60 - _ScrollView.viewHeight);if(!_ScrollView.isEnable){Hm.arenaSubjectScrollPanel.ResetClipRange();}_ScrollView.Update();}public override string GetMessage{get{return Go.homeStringList.GetString(HomeArenaEnum.Telop_CompetitionPointBonus);}}
// ScrollViewに項目をセットする
public override void SetViewableScrollItems(){var repeatCount = _ScrollView.repeatCount;var lastIndex = m_ItemList.SubjectItem.Count - 1;for(var i=0;i<SubjectItems.Length;++i){var item = SubjectItems[i];var index = i + repeatCount;if(index>=0 && index<=lastIndex){item.Set(m_ItemList.SubjectItem,index);item.transform.localScale = UnityEngine.Vector3.one;
// 表示中
}else{item.OnHide();item.transform.localScale = new UnityEngine.Vector3(-0.01f,0.01f,0.01f);
// 非表示
}}var pos = Hm.arenaSubjectScrollPanel.panel.transform.localPosition;foreach(var scrollPanel in _ScrollPanel){scrollPanel.panel.transform.localPosition = pos;scrollPanel.SetClipRange(_ScrollView);}}public ArenaSubjectPanel this[int indexer]{get{return SubjectItems[indexer];}set{SubjectItems[indexer] = value;}}
// 項目の高さ
protected override int SUBJECT_ITEM_HEIGHT{get{return 300;}}
// 最大登録項目数
protected override int MAX_SUBJECT_ITEM{get{return 4;}}
// 最小登録項目数
protected override int MIN_SUBJECT_ITEM{get{return 3;}}
// スクロールの基準となる項目リストのインデックス
protected override int START_SCROLL_ITEM{get{return 5;}}public IList<ArenaSubjectItemData> ArenaSubjects{get{return m_ItemList.SubjectItem;}}}
