/*
 * Fills one recycled scroll row from an ArenaSubjectItemData: point text, an explanation scaled to
 * fit, reward icons, a clear mark, the subject-type icon and the point labels. Initialize resets
 * the stored index. Set skips all work when asked for the index it already shows, so rows can be
 * refreshed at every scroll step at little cost.
 */
using System.Collections.Generic;using UnityEngine;public class ArenaSubjectPanel:ArenaSubjectItem{const int INVALID_INDEX = -1;const int MAX_SIZE_W = 450;const int MINIMUM_SIZE_FONT = 20;int Index{get;set;}
[SerializeField]UILabel m_BonusPointTitleLabel;
// 獲得ポイント
// Points acquired
[SerializeField]UILabel m_BonusPointLabel;
// 科目種類アイコン(切り替え)
// Subject type icon (switching)
[SerializeField]UISprite m_SubjectSprite;
// 科目クリアチェックマーク
// Subject Clear Checkmark
[SerializeField]UISprite m_ClearSprite;float m_CacheScaleX;
// ScrollViewでの初期化。基本的に一度しか処理しない
public void Initialize(GameObject eventTarget){Index = INVALID_INDEX;if(m_CacheScaleX != 0.0f){return;}m_CacheScaleX = m_ExplanationLabel.transform.localScale.x;foreach(var item in m_RewardIconList){
// Reward icons are initialized only on the first call, while the cached scale is still 0. Later
// calls only reset Index, so the next Set redraws the row.
item.Initialize(eventTarget);}}
// ScrollViewで使用する。初期化以降は頻繁に変更が行われる可能性がある
// Used in ScrollView Subsequent to initialization, changes may be made frequently
public void Set(List<ArenaSubjectItemData> arenaSubjects,int index){
// ResizeExplanation keeps the cached scale while the label stays under 450 wide. Otherwise the
// scale becomes 450 divided by the rounded-up relative width, with a floor of 20. For example, a
// relative width of 30 gives 15, which is raised to 20. The clear sprite and point labels are
// updated only when their enabled state changes.
var arenaSubject = arenaSubjects[index];if(!IsChange(index)){return;}SetIndex(index);SetBonusPoint(arenaSubject);OnSetExplanation(arenaSubject);OnSetReward(arenaSubject);SetUI(arenaSubject);}void SetBonusPoint(ArenaSubjectItemData arenaSubject){m_BonusPointLabel.text = string.Format("[ffff00]{0}[ffffff] P",arenaSubject.GetPoint());}void ResizeExplanation(){
// 指定のサイズ(MAX_SIZE_W)になるよう縮小・拡大を行う
float width = m_ExplanationLabel.relativeSize.x * m_CacheScaleX;if(width < MAX_SIZE_W){m_ExplanationLabel.transform.localScale = new Vector3(m_CacheScaleX,m_CacheScaleX,1.0f);return;}var count = Mathf.Max(1,Mathf.CeilToInt(m_ExplanationLabel.relativeSize.x));var size = Mathf.Max(MAX_SIZE_W/count,MINIMUM_SIZE_FONT);m_ExplanationLabel.transform.localScale = new Vector3(size,size,1.0f);}void OnSetExplanation(ArenaSubjectItemData arenaSubject){SetExplanation(arenaSubject);
// 条件表示のリサイズ
// Resizing condition display
ResizeExplanation();}void OnSetReward(ArenaSubjectItemData arenaSubject){var visibleCheckmark = SetReward(arenaSubject);
// 科目クリアアイコンの表示
// Subject clear icon display
SetClearEnable(!visibleCheckmark);}void SetClearEnable(bool enable){if(m_ClearSprite.enabled != enable){m_ClearSprite.enabled = enable;m_ClearSprite.Update();}}void SetUI(ArenaSubjectItemData arenaSubject){bool isSubject = arenaSubject.SubjectId != ArenaSubjectItemData.INVALID_SUBJECTID;m_SubjectSprite.spriteName = isSubject ? "kadai" : "jisseki";
// ポイントの表示
// Display points
var enablePoint = arenaSubject.IsPoint;if(m_BonusPointTitleLabel.enabled != enablePoint){m_BonusPointTitleLabel.enabled = enablePoint;m_BonusPointTitleLabel.Update();m_BonusPointLabel.enabled = enablePoint;m_BonusPointLabel.Update();}}public void OnHide(){
// Only the reward icons are hidden here; ArenaSubjectBonus hides the rest of the row by shrinking
// its scale.
foreach(var item in m_RewardIconList){item.Hide();}}
// 更新のチェック取得用
// Check for update
public void SetIndex(int index){Index = index;}bool IsChange(int index){return Index != index;}void ResetIndex(){Index = INVALID_INDEX;}}
