/*
 * Wraps one row of the arena bonus list behind a shared interface for points, reward, explanation
 * text and clear state. The Bonus variant pairs a point entry and a reward entry for one subject,
 * and either of them may be null; it reads its explanation and clear state from global data by
 * subject id. The Achieve variant has no subject id and counts cleared subjects against a required
 * number.
 */
using Arena;public abstract class ArenaSubjectItemData{protected ArenaSubjectItemData(){
}
/// <summary>
/// INVALID_SUBJECTID marks rows that have no subject; ArenaSubjectPanel compares against it to
/// choose the row's icon.
/// </summary>
public const int INVALID_SUBJECTID = -1;protected GlobalObject Go{get{return GlobalObject.instance;}}protected SubjectBonus CurrentSubject{get{return Go.currentArenaSubject;}}
// ポイントを取得する
public abstract int GetPoint();public abstract SubjectRewardData GetReward();
// 条件を取得する
public abstract string GetExplanation();
// クリア済み判定
public abstract bool IsClear();
public abstract int SubjectId{get;}public abstract bool IsPoint{get;}}
// ポイントランク・専門ランクの項目のデータ
public class ArenaSubjectItemDataBonus:ArenaSubjectItemData{SubjectPoint m_Point;SubjectReward m_Reward;protected ArenaSubjectItemDataBonus(){
}
/// <summary>
/// GetExplanation returns empty text when the id is negative or has no master data. When the master
/// explanation is empty, it builds the text from the subject and the player parameters.
/// </summary>
public ArenaSubjectItemDataBonus(SubjectPoint point){Set(point,null);}public ArenaSubjectItemDataBonus(SubjectReward reward){Set(null,reward);}public ArenaSubjectItemDataBonus(SubjectPoint point,SubjectReward reward){Set(point,reward);}void Set(SubjectPoint point,SubjectReward reward){m_Point = point;m_Reward = reward;}public override int SubjectId{get{
// どちらかにnullが含まれる可能性がある
// Either may be null
if(m_Point != null){return m_Point.m_SubjectId;}if(m_Reward != null){return m_Reward.m_SubjectId;}
// どちらもnull
// Both are null
return INVALID_SUBJECTID;}}public override bool IsPoint{get{return true;}}public override int GetPoint(){if(m_Point == null){return 0;}return m_Point.m_AddPoint;}public override SubjectRewardData GetReward(){if(m_Reward == null){return null;}return m_Reward.m_Reward;}public override string GetExplanation(){var currentId = SubjectId;if(currentId < 0){return string.Empty;}var subject = Go.FindArenaSubjectMasterData(currentId);if(subject == null){return string.Empty;}if(string.IsNullOrEmpty(subject.m_Explanation)){return Subject.CreateExplanation(subject,Go.playerParamInfo);}return subject.m_Explanation;}public override bool IsClear(){return Go.IsClearArenaSubject(SubjectId);}}
// 達成条件の項目のデータ
// Data item of conditions to achieve
public class ArenaSubjectItemDataAchieve:ArenaSubjectItemData{SubjectAchieve m_Achieve;protected ArenaSubjectItemDataAchieve(){
}
public ArenaSubjectItemDataAchieve(SubjectAchieve achieve){m_Achieve = achieve;}public override int SubjectId{get{return INVALID_SUBJECTID;}}public override bool IsPoint{get{return false;}}int NeedClearSubject{get{return m_Achieve.m_NumClear;}}
// ポイントを取得する
// Get points
public override int GetPoint(){return 0;}public override SubjectRewardData GetReward(){
// IsClear counts a null clear list as zero, so a required count of 0 is always met. For example,
// needing 3 with 2 subjects cleared returns false.
if(m_Achieve == null){return null;}return m_Achieve.m_Reward;}public override string GetExplanation(){return string.Format(Go.homeStringList.GetString(HomeArenaEnum.Mes_ExpClearSubject),NeedClearSubject);}public override bool IsClear(){
// 全科目分の回答を提出したか
// Whether you submitted answers for all subjects
var clearSubjectCount = 0;var all = Go.GetClearArenaSubject();if(all != null){clearSubjectCount = all.Length;}return clearSubjectCount >= NeedClearSubject;}}
