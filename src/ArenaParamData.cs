/*
 * Holds the tunable arena battle settings with their defaults, one of them derived from the 60 fps
 * constant, plus nested resist and special-point tables. Clone gives a copy whose attack-percent
 * array and three resist objects are separate from the original.
 */
using UnityEngine;

[System.Serializable]
public class ArenaParamData
{
	private const int fps = 60;

	public	int		arenaFramesPerSecond			= fps;
	public	float	arenaParam_NearestDistance		= 50.0f;
	public	float	arenaParam_NearestMinDistance	= 100.0f;
	public	int		arenaParamCommon_AspMaxKeepFrame	= 600;
	public	int		arenaParamHealer_LimitDamage		= 100;
	public	int		arenaParamHenka_ResetFrame			= 300;
	public	float	arenaParamSousa_EscapeHpRatio		= 0.5f;
	public	int		screenLimitLeft		= 0;
	public	int		screenLimitTop		= 3;
	public	int		screenLimitRight	= 0;
	public	int		screenLimitBottom	= 2;
	public	int		arenaParam_MaxTacticsFrame			= 180;
	public	int		arenaParam_DisableTacticsFrame		= 300;
	public	int		arenaParam_AIMaxDelayTacticsFrame	= 60;
	public	int		arenaParam_AIUpdateFrame			= 10;
	public	float	arenaParam_AITacticsCounterGuardRatio	= 0.25f;
	public	float	arenaParam_AITacticsCounterChargeRatio	= 0.25f;
	/// <summary>
	/// 30 times 60 frames per second, which is 1800.
	/// </summary>
	public	int		arenaParam_AISkillExecDelayFrame	= 30 * fps;
	public	int		arenaMaxSkillExecCount				= 1;
	public	bool	isOnJinBug							= true;
	public	bool	isOpenRankingExhibition				= true;
	public	bool	isOpenFriendExhibition				= true;
	public	int		arenaParam_AICoopSkillWaitRate	= 70;

	public	ArenaSpPointArrange	arenaParam_SpPointArrange	= new ArenaSpPointArrange();
	public	ArenaResistParalyze		arenaParam_ResistParalyze		= new ArenaResistParalyze();
	public	ArenaResistSkillAttack	arenaParam_ResistSkillAttack	= new ArenaResistSkillAttack();
	public	ArenaResistParamDown	arenaParam_ResistParamDown		= new ArenaResistParamDown();
	
	/// <summary>
	/// Six zeroed entries until set from data; the five float arrays below also default to six
	/// entries each.
	/// </summary>
	public	int[]	arenaParam_LockonWait				= new int[6];
	public	float[] arenaParam_KeepDistanceAspFrameLevel	= new float[]{ 0.6f, 0.9f, 0.5f, 0.8f, 0.7f, 0.4f };
	public	float[] arenaParam_KeepDistanceCoeff			= new float[]{ 0.5f, 0.9f, 0.4f, 0.8f, 0.7f, 0.6f };
	public	float[] arenaParam_KeepDistanceMin				= new float[]{ 100f, 300f, 50f, 200f, 150f, 150f };
	public	float[] arenaParam_MoveAroundMyAspFrameLevel		= new float[]{ 0.2f, 0.3f, 0.1f, 0.1f, 0.4f, 0.5f };
	public	float[] arenaParam_MoveAroundOpponentAspFrameLevel	= new float[]{ 0.8f, 0.7f, 0.9f, 0.6f, 0.8f, 0.5f };
	/// <summary>
	/// Seven entries, one more than the six-entry arrays above.
	/// </summary>
	public	int[]	arenaParam_AttackPercent	= 
		new int[]
		{
			95,
			60,
			70,
			80,
			75,
			90,
			50,
		};

	/// <summary>
	/// MemberwiseClone copies every value field. The following lines then replace the
	/// attack-percent array and the paralyze, param-down and skill-attack resist objects with their
	/// own copies, so edits to those in the clone leave the original unchanged.
	/// </summary>
	public	ArenaParamData Clone()
	{
		ArenaParamData	clone	= (			ArenaParamData)MemberwiseClone();
					   clone.arenaParam_AttackPercent			= (int[])	clone.arenaParam_AttackPercent.Clone();

					   clone.arenaParam_ResistParalyze			= clone.arenaParam_ResistParalyze.Clone();
					   clone.arenaParam_ResistParamDown			= clone.arenaParam_ResistParamDown.Clone();
					   clone.arenaParam_ResistSkillAttack		= clone.arenaParam_ResistSkillAttack.Clone();

		return	clone;
	}
}
