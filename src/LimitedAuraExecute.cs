/*
 * Evaluates limited-aura assist commands: each public helper scans a list of assists for one
 * command kind and wraps each match in LimiteAuraCommand to read its typed parameters. Depending
 * on the kind, it sums the values, keeps the largest ones or only reports that the kind is
 * present. The AddSkillPhase and AddSkillAttack checks compare against one shared roll held in the
 * static percent array, which SetCommandSkillParam draws from 0 to 100. That roll stays fixed
 * between calls and is 0 before the first one. The other percentage checks go through
 * IsValidPercent, which rolls anew for each command.
 */
using System.Collections.Generic;
using UnityEngine;

public class LimitedAuraExecute : LimitedAuraBase
{
////// PRIVATE //////

	private static int[] percent =new int[1];

	/// <summary>固定判定率</summary>
	private static int percentStatic{ get{ return percent[0]; } }
	
	/// <summary>ランダム判定率</summary>
	private static int percentRandom{ get{ return UnityEngine.Random.Range( 1, 101 ); } }

////// PUBLIC STATIC FUNCTION //////
	
	/// <summary>対象判定率か.</summary>
	public static bool IsValidPercent( int percent ){
		// Random.Range with int bounds excludes the upper bound, so this draws 1 to 100 inclusive,
		// fresh on every call.
		int rnd = percentRandom; // 乱数をここで決めると、呼び出した場所でコントロールできるので固定化できる
		// A percent of 100 always succeeds and a percent of 0 never succeeds.
		if( 0 < rnd && percent >= rnd ){ // 0以下はあり得ない
			// Success when the roll falls in 1..percent, so the chance is percent out of 100;
			// values above 100 behave like 100.
			return true;
		}
		return false;
	}

	/// <summary>固定判定率をセットする</summary>
	public static void SetCommandSkillParam(){
		// ここで固定判定乱数値を高速化簡易化の為に決定している
		percent[0] = UnityEngine.Random.Range( 0, 101 );
	}

	/// <summary>CommandAddSkillPhaseのパラメータを取得.</summary>
	public static bool CommandAddSkillPhase( List<LimitedAuraAssist> assists, out int skillPhase ){
		// Each matching command that passes adds its skillPhase. With a fixed roll of 40, a
		// command with percent 50 passes and one with percent 30 fails, so only the first one's
		// skillPhase is counted.
		bool flg = false;
		skillPhase = 0;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.AddSkillPhase ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandAddSkillPhase command = limit.GetCommandAddSkillPhase();
				// Here a roll of 0 passes any non-negative percent, unlike IsValidPercent, which
				// never draws 0.
				if( percentStatic <= command.percent ){
					// All commands are compared against the same roll, so whenever a command with
					// a lower percent passes, every command with a higher percent passes as well.
					skillPhase += command.skillPhase;
					flg = true;
				}
			}
		}
		return flg;
	}
	
	/// <summary>CommandAddSkillAttackのパラメータを取得.</summary>
	public static bool CommandAddSkillAttack( List<LimitedAuraAssist> assists, out float damageRate ){
		// Works like CommandAddSkillPhase: passing commands against the shared roll add their
		// damageRate into a float total, which starts at 0.
		bool flg = false;
		damageRate = 0;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.AddSkillAttack ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandAddSkillAttack command = limit.GetCommandAddSkillAttack();
				if( percentStatic <= command.percent ){
					damageRate += command.damageRate;
					flg = true;
				}
			}
		}
		return flg;
	}

	/// <summary>CommandResurrectのパラメータを取得.</summary>
	public static bool CommandRessurect( List<LimitedAuraAssist> assists, out int percentHp, out int skillPhase ){
		// Each Resurrect command rolls on its own, and the two outputs take the largest value seen
		// among the passing commands, field by field. For example, with passing commands
		// (percentHp 30, skillPhase 1) and (percentHp 20, skillPhase 2), the result is 30 and 2.
		// Because both outputs start at 0, negative values never lower them.
		bool flg = false;
		percentHp = 0;
		skillPhase = 0;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.Resurrect ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandResurrect command = limit.GetCommandResurrect();
				if( IsValidPercent( command.percent ) ){
					if( percentHp < command.percentHp ){
						percentHp = command.percentHp;
					}
					if( skillPhase < command.skillPhase ){
						skillPhase = command.skillPhase;
					}
					flg = true;
				}
			}
		}
		return flg;
	}

	/// <summary>CommandParamUpInNoMoveのパラメータを取得.</summary>
	public static bool IsCommandParamUpInNoMove( List<LimitedAuraAssist> assists ){
		// Only checks that the kind is present: no roll is made and no parameters are read.
		bool flg = false;
		foreach( LimitedAuraAssist assist in assists ){
			if( assist.command.command == LimitedAuraBase.Command.ParamUpInNoMove ){
				flg = true;
			}
		}
		return flg;
	}

	/// <summary>CommandDoubleAttackのパラメータを取得.</summary>
	public static bool CommandDoubleAttack( List<LimitedAuraAssist> assists ){
		// Every matching command is rolled, because the loop does not stop at the first success;
		// the result is true if any roll passes.
		bool flg = false;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.DoubleAttack ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandDoubleAttack command = limit.GetCommandDoubleAttack();
				if( IsValidPercent( command.percent ) ){
					flg = true;
				}
			}
		}
		return flg;
	}

	/// <summary>CommandAddHpHealのパラメータを取得.</summary>
	public static bool CommandAddHpHeal( List<LimitedAuraAssist> assists, out int percentHpHeal ){
		// Each matching command rolls separately, and each one that passes adds its percentHpHeal
		// to the total.
		bool flg = false;
		percentHpHeal = 0;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.AddHpHeal ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandAddHpHeal command = limit.GetCommandAddHpHeal();
				if( IsValidPercent( command.percent ) ){
					percentHpHeal += command.percentHpHeal;
					flg = true;
				}
			}
		}
		return flg;
	}

	/// <summary>CommandCriticalInStunのパラメータを取得.</summary>
	public static bool CommandCriticalInStun( List<LimitedAuraAssist> assists ){
		// Same shape as CommandDoubleAttack: true if any CriticalInStun command passes its own
		// roll.
		bool flg = false;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.CriticalInStun ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandCriticalInStun command = limit.GetCommandCriticalInStun();
				if( IsValidPercent( command.percent ) ){
					flg = true;
				}
			}
		}
		return flg;
	}
	
	/// <summary>CommandSpHealAtClearMapのパラメータを取得.</summary>
	public static bool CommandSpHealAtClearMap( List<LimitedAuraAssist> assists, out int spHeal ){
		// No roll is made here: every matching command adds its spHeal unconditionally.
		bool flg = false;
		spHeal = 0;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.SpHealAtClearMap ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandSpHealAtClearMap command = limit.GetCommandSpHealAtClearMap();
				spHeal += command.spHeal;
				flg = true;
			}
		}
		return flg;
	}

	/// <summary>CommandSpHealAtClearMapのパラメータを取得.</summary>
	public static bool IsCommandSpHealAtClearMap( List<LimitedAuraAssist> assists ){
		// Reports only that a SpHealAtClearMap command exists, without reading its value.
		bool flg = false;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.SpHealAtClearMap ){
				flg = true;
			}
		}
		return flg;
	}
	
	/// <summary>CommandSpNoCostのパラメータを取得.</summary>
	public static bool CommandSpNoCost( List<LimitedAuraAssist> assists ){
		// True if any SpNoCost command passes its own roll.
		bool flg = false;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.SpNoCost ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandSpNoCost command = limit.GetCommandSpNoCost();
				if( IsValidPercent( command.percent ) ){
					flg = true;
				}
			}
		}
		return flg;
	}

	/// <summary>CommandParamUpInAutoModeのパラメータを取得.</summary>
	public static bool CommandParamUpInAutoMode( List<LimitedAuraAssist> assists, Param param, out int paramValue ){
		// Only commands whose param equals the requested one count, and there is no roll. The
		// method can return false even when ParamUpInAutoMode commands exist, if all of them
		// target other params.
		bool flg = false;
		paramValue = 0;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.ParamUpInAutoMode ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandParamUpInAutoMode command = limit.GetCommandParamUpInAutoMode();
				if( command.param == param ){
					paramValue += command.paramValue;
					flg = true;
				}
			}
		}
		return flg;
	}

	/// <summary>CommandParamUpInAutoModeのパラメータを取得.</summary>
	public static bool IsCommandParamUpInAutoMode( List<LimitedAuraAssist> assists ){
		// Unlike CommandParamUpInAutoMode, this ignores which param the command targets.
		bool flg = false;
		foreach( LimitedAuraAssist assist in assists ){
			if( assist.command.command == LimitedAuraBase.Command.ParamUpInAutoMode ){
				flg = true;
			}
		}
		return flg;
	}

	/// <summary>CommandHpHealAtFrontのパラメータを取得.</summary>
	public static bool CommandHpHealAtFront( List<LimitedAuraAssist> assists, out int percentHpHeal ){
		// Sums percentHpHeal over every matching command with no roll.
		bool flg = false;
		percentHpHeal = 0;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.HpHealAtFront ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandHpHealAtFront command = limit.GetCommandHpHealAtFront();
				percentHpHeal += command.percentHpHeal;
				flg = true;
			}
		}
		return flg;
	}

	/// <summary>CommandHpHealAtFrontのパラメータを取得.</summary>
	public static bool IsCommandHpHealAtFront( List<LimitedAuraAssist> assists ){
		bool flg = false;
		foreach( LimitedAuraAssist assist in assists ){
			if( assist.command.command == LimitedAuraBase.Command.HpHealAtFront ){
				flg = true;
			}
		}
		return flg;
	}
	
	/// <summary>CommandParamUpRangeのパラメータを取得.</summary>
	public static bool IsCommandParamUpRange( List<LimitedAuraAssist> assists ){
		// Presence check only; this file reads no ParamUpRange parameters.
		bool flg = false;
		foreach( LimitedAuraAssist assist in assists ){
			if( assist.command.command == LimitedAuraBase.Command.ParamUpRange ){
				flg = true;
			}
		}
		return flg;
	}

	/// <summary>CommandHpNoDamageのパラメータを取得.</summary>
	public static bool CommandHpNoDamage( List<LimitedAuraAssist> assists ){
		// True if any HpNoDamage command passes its own roll.
		bool flg = false;
		foreach( LimitedAuraAssist assist in assists )
		{
			if( assist.command.command == LimitedAuraBase.Command.HpNoDamage ){
				LimiteAuraCommand limit = new LimiteAuraCommand(assist.command);
				LimitedAuraCommandHpNoDamage command = limit.GetCommandHpNoDamage();
				if( IsValidPercent( command.percent ) ){
					flg = true;
				}
			}
		}
		return flg;
	}
	
	/// <summary>CommandHealAddCureする.</summary>
	public static bool CommandHealAddCure( LimitedAuraCommandHealAdd command, Disease disease ){
		bool flg = false;
		// The disease's integer value picks a bit of the mask; disease value 3 tests 1 << 3 = 8.
		// The roll happens only when that bit is set.
		if( (command.mask & (1 << (int)disease)) != 0 ){
			if( IsValidPercent( command.percent ) ){
				flg = true;
			}
		}
		return flg;
	}

	/// <summary>CommandHealAddDispelする.</summary>
	public static bool CommandHealAddDispel( LimitedAuraCommandHealAdd command, Param param ){
		bool flg = false;
		// Same bit test as CommandHealAddCure, but keyed by the param's integer value.
		if( (command.mask & (1 << (int)param)) != 0 ){
			if( IsValidPercent( command.percent ) ){
				flg = true;
			}
		}
		return flg;
	}

	/// <summary>Commandのクローンを生成する.</summary>
	public static List<LimiteAuraCommandBase> CreateCommands( List<LimitedAuraAssist> assists ){
		// Builds one typed command per assist, in list order, and silently skips assists of any
		// other kind. It covers AddDisease and HealAdd as well as every kind the evaluators above
		// handle.
		List<LimiteAuraCommandBase> commands = new List<LimiteAuraCommandBase>();
		foreach( LimitedAuraAssist assist in assists )
		{
			// typeで処理を振り分ける
			if( assist.command.command == LimitedAuraBase.Command.AddSkillPhase ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandAddSkillPhase() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.AddSkillAttack ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandAddSkillAttack() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.Resurrect ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandResurrect() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.ParamUpInNoMove ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandParamUpInNoMove() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.DoubleAttack ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandDoubleAttack() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.AddHpHeal ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandAddHpHeal() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.CriticalInStun ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandCriticalInStun() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.SpHealAtClearMap ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandSpHealAtClearMap() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.SpNoCost ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandSpNoCost() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.ParamUpInAutoMode ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandParamUpInAutoMode() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.HpHealAtFront ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandHpHealAtFront() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.HpNoDamage ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandHpNoDamage() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.ParamUpRange ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandParamUpRange() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.AddDisease ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandAddDisease() );
			}
			else if( assist.command.command == LimitedAuraBase.Command.HealAdd ){
				commands.Add( new LimiteAuraCommand(assist.command).GetCommandHealAdd() );
			}
		}
		return commands;
	}
}
