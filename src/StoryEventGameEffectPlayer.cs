/*
 * Runs the game effects of a story event. Each effect id in the current section maps to one unit,
 * which is found in units or created from unitTemplate on first use. The unit then handles that
 * effect's keyframes. The progress, wait and skip callbacks are passed on to every unit created so
 * far.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryEventGameEffectPlayer:MonoBehaviour,IStoryEventPlayer{
	public Transform				unitRoot;
	/// <summary>
	/// Holds the effect prefabs that a unit picks from by the keyframe's blend type.
	/// </summary>
	public Template                 template;
	public Vector3					unitOffset;
	public StoryEventGameEffectPlayerUnit unitTemplate;
	/// <summary>
	/// Units live until this player is destroyed; Process searches them by effect id.
	/// </summary>
	public List<StoryEventGameEffectPlayerUnit> units = new List<StoryEventGameEffectPlayerUnit>();

	[Serializable]
	public class Template {
	    public CharaAnimEffect additive;
	    public CharaAnimEffect blend;
	    public CharaAnimEffect subtraction;
	}

	public enum Mode{
		Additive = 0,
		Blend = 1,
		Subtraction = 2,
	}

	public void Process(StoryEventPlayer player){
		foreach (StoryEvent.GameEffect gameEffect in player.CurrentSection.gameEffects){
			// Find returns the first unit with a matching id; on a miss, a new unit is created
			// before Process is forwarded.
			var target = units.Find(obj=>obj.id == gameEffect.id);
			if(target == null){
				target = this.CreateUnit(gameEffect);
			}
			target.Process(player,gameEffect);
		}
	}
	//---------------------------------------
	//
	//---------------------------------------
	public StoryEventGameEffectPlayerUnit CreateUnit(StoryEvent.GameEffect ge){
		// The clone is placed under unitRoot at unitOffset, set to the "StoryEvent" layer and
		// initialised before it is added to units.
		StoryEventGameEffectPlayerUnit unit = Instantiate(this.unitTemplate) as StoryEventGameEffectPlayerUnit;
		unit.transform.parent = this.unitRoot;
		unit.transform.localPosition = Vector3.zero + this.unitOffset;
		unit.transform.localRotation = Quaternion.identity;
		unit.transform.localScale = Vector3.one;
		unit.gameObject.SetLayerRecursively(LayerMask.NameToLayer("StoryEvent"));
		unit.Init(this,ge);
		this.units.Add(unit);
		return unit;
	}

	#region  IStoryEventPlayer Members
	public void OnProgress(StoryEventPlayer player){
		foreach(StoryEventGameEffectPlayerUnit unit in units){
			unit.OnProgress(player);
		}
	}

	public void OnWait(StoryEventPlayer player){
		foreach(StoryEventGameEffectPlayerUnit unit in units){
			unit.OnWait(player);
		}
	}

	public void OnSkip(StoryEventPlayer player){
		foreach(StoryEventGameEffectPlayerUnit unit in units){
			unit.OnSkip(player);
		}
	}
	#endregion

	public void ForceSkip(){
	}
	public bool isDone{get;private set;}
}
