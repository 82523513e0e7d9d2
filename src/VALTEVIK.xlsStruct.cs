/*
 * A serializable record pairing a stage id with a tutorial id.
 */
using System;



[Serializable]
public class BattleTutorialStage
{
	public int stageId;
	public int tutorialId;
}
