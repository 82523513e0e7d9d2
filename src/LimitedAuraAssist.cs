/*
 * Turns an aura script into a list of assist objects, one per command. CreateAssists cuts the
 * script at each '/', builds an assist from every segment, and keeps only enabled ones unless the
 * editor flag is set. Each assist splits its segment on spaces, GetCommandBase picks a parser from
 * the first word, and the parsed values are then copied into the assist's own command.
 */
using System;
using System.Collections.Generic;

public class LimitedAuraAssist : LimitedAuraBase
{
	public bool enabled;
	public LimiteAuraCommand command = new LimiteAuraCommand();

	/// <summary>
	/// An empty segment becomes an enabled None command; an unknown keyword, or a parser that threw
	/// or returned early, leaves the command at its defaults, so enabled stays false.
	/// </summary>
	public LimitedAuraAssist(string script, bool isEditor)
	{
		if (script == string.Empty)
		{
			command.CommandNone();
			enabled = true;
		}
		else
		{
			string[] values = script.Split(new char[] {' '});
			LimiteAuraCommandBase command = GetCommandBase(values);
			if (command != null)
			{
				this.command.ImportValue(command);
			}
			enabled = this.command.enabled;
		}
	}

	public static List<LimitedAuraAssist> CreateAssistsBattle(Defender defender)
	{
		LimitedAura limitedAura = defender.GetLimitedAuraBattle();
		return CreateAssists(limitedAura.script);
	}

	public static List<LimitedAuraAssist> CreateAssistsArena(Defender defender)
	{
		LimitedAura limitedAura = defender.GetLimitedAuraArena();
		return CreateAssists(limitedAura.script);
	}

	public static List<LimitedAuraAssist> CreateAssists(string script)
	{
		return CreateAssists(script, false);
	}

	/// <summary>
	/// Example: "doubleattack 30%/spnocost 10%" gives two assists; a trailing '/' adds an empty
	/// segment that turns into an enabled None assist, and an empty script yields a single None
	/// assist rather than an empty list.
	/// </summary>
	public static List<LimitedAuraAssist> CreateAssists(string script, bool isEditor)
	{
		List<LimitedAuraAssist> list = new List<LimitedAuraAssist>();
		while (true)
		{
			int num = script.IndexOf('/');
			string commandScript;
			if (num < 0)
			{
				commandScript = script;
			}
			else
			{
				commandScript = script.Substring(0, num);
				script = script.Substring(num + 1);
			}
			LimitedAuraAssist limitedAuraAssist = new LimitedAuraAssist(commandScript, isEditor);
			if (limitedAuraAssist.enabled || isEditor)
			{
				list.Add(limitedAuraAssist);
			}
			if (num < 0)
			{
				break;
			}
		}
		return list;
	}

	/// <summary>
	/// Only the keyword is lowercased; later words reach each parser unchanged, and the parsers
	/// match their key words case-sensitively.
	/// </summary>
	private static LimiteAuraCommandBase GetCommandBase(string[] words)
	{
		switch (words[0].ToLower())
		{
		case "addskillphase":
			return new LimitedAuraCommandAddSkillPhase(words);
		case "addskillattack":
			return new LimitedAuraCommandAddSkillAttack(words);
		case "resurrect":
			return new LimitedAuraCommandResurrect(words);
		case "paramupinnomove":
			return new LimitedAuraCommandParamUpInNoMove(words);
		case "doubleattack":
			return new LimitedAuraCommandDoubleAttack(words);
		case "addhpheal":
			return new LimitedAuraCommandAddHpHeal(words);
		case "criticalinstun":
			return new LimitedAuraCommandCriticalInStun(words);
		case "sphealatclearmap":
			return new LimitedAuraCommandSpHealAtClearMap(words);
		case "spnocost":
			return new LimitedAuraCommandSpNoCost(words);
		case "paramupinautomode":
			return new LimitedAuraCommandParamUpInAutoMode(words);
		case "hphealatfront":
			return new LimitedAuraCommandHpHealAtFront(words);
		case "areaattack":
			return new LimitedAuraCommandAreaAttack(words);
		case "hpnodamage":
			return new LimitedAuraCommandHpNoDamage(words);
		case "paramuprange":
			return new LimitedAuraCommandParamUpRange(words);
		case "adddisease":
			return new LimitedAuraCommandAddDisease(words);
		case "healadd":
			return new LimitedAuraCommandHealAdd(words);
		}
		return null;
	}
}
