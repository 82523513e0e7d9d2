/*
 * Holds one subject view for each ArenaSubjectType, here only Bonus, and tracks which one is
 * current. Initialize sets up every view before it selects a type. ChangeType hides the current
 * view and switches the type once the hide tweens end. It then shows the new view and calls onEnd
 * after every panel has slid in.
 */
using System;using System.Collections.Generic;using static HomeCRL;public class ArenaSubjectController{Dictionary<ArenaSubjectType,ArenaSubjectBase> ArenaSubjects;ArenaSubjectController(){
}
public ArenaSubjectController(HomeManager hm){CurrentType = ArenaSubjectType.Bonus;ArenaSubjects = new Dictionary<ArenaSubjectType,ArenaSubjectBase>{
{ArenaSubjectType.Bonus,new ArenaSubjectBonus(hm)},
};}public ArenaSubjectType CurrentType{get;private set;}public void Initialize(){Initialize(CurrentType);
}public void Initialize(ArenaSubjectType type){
foreach(var a in ArenaSubjects.Values){a.Initialize();}SetType(type);
}void SetType(ArenaSubjectType type){CurrentType = type;}public void ChangeType(ArenaSubjectType type,Action onEnd){CurrentSubject.OnHide(delegate{SetType(type);CurrentSubject.OnShow(() => onEnd());});}public ArenaSubjectBase CurrentSubject{get{return ArenaSubjects[CurrentType];}}public ArenaSubjectBase this[ArenaSubjectType indexer]{get{return ArenaSubjects[indexer];}}}
