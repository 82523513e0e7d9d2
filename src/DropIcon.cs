/*
 * Defines the puzzle drop icon types, with static helpers that parse a type mask from text and
 * turn drop weights into rates.
 */
using UnityEngine;

public class DropIcon : MonoBehaviour {
	/// <summary>
	/// A character's index is its Type's bit number. The 12 characters match the 12 types before
	/// Count.
	/// </summary>
	public const string typeInitials = "1234567BCNJE";
	
	public enum Type {
		AspUp,
		Heart,
		RareDropUp,
		RingUp,
		Skill,
		AtkUp,
		RangeUp,
		AtkUpFire,
		AtkUpIce,
		AtkUpWind,
		AtkUpEarth,
		AtkUpThunder,
		Count,
	}
	private static string[] spriteNames = new string[]{
		"puzzle_ball1_ky",
		"puzzle_ball2_he",
		"puzzle_ball3_ho",
		"puzzle_ball4_gu",
		"puzzle_ball5_so",
		"puzzle_ball6_to",
		"puzzle_ball7_mu",
		"puzzle_ball1_ky",
		"puzzle_ball2_he",
		"puzzle_ball3_ho",
		"puzzle_ball4_gu",
		"puzzle_ball5_so",
	};

	public UISprite sprite;
	
	/// <summary>
	/// Starting at -1 makes the first assignment differ even for AspUp (0), so the sprite is always
	/// set.
	/// </summary>
	private Type _type = (Type)(-1);
	public Type type {
		get {
			return _type;
		}
		set {
			if(_type != value){
				_type = value;
				sprite.spriteName = spriteNames[(int)_type];
			}
		}
	}
	
	public IVector2 position;
	
	public Vector3 velocity;
	
	
	public static int GetDropIconMask(string text){
		// Outside that case, characters not in typeInitials are ignored. For example, "1B" sets
		// bits 0 and 7, giving 129. The & 0x1f keeps the shift below 32.
		if(text.IndexOf('*') >= 0) return -1; //=ALL
		
		int result = 0;
		foreach(var c in text){
			int idx = typeInitials.IndexOf(c);
			if(idx >= 0){
				result |= 1 << (idx & 0x1f);
			}
		}
		return result;
	} 
	
	public static float[] DropPowerToRate(int[] powers){
		// An array of the wrong length is replaced with all zeros, which then takes the zero-sum
		// path.
		if(powers.Length != (int)Type.Count) powers = new int[(int)Type.Count];
		
		var sum = 0;
		foreach(var power in powers) sum += power;
		var rates = new float[powers.Length];
		// With no weight at all, AspUp gets rate 1. Otherwise, weights of 3 and 1 give 0.75 and
		// 0.25.
		if(sum == 0){
			for(int i = 0; i < rates.Length; i++){
				rates[i] = i == 0 ? 1f : 0f;
			}
		} else {
			for(int i = 0; i < rates.Length; i++){
				rates[i] = (float)powers[i] / (float)sum;
			}
		}
		return rates;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
