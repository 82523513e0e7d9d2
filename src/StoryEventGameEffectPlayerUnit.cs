/*
 * Plays one game effect for a story event. Process applies the effect's layer, and outside edit
 * mode it looks for an instance keyframe whose time equals player.time. On a match it picks a
 * CharaAnimEffect prefab from the owner's template by blend type, instantiates it under this unit,
 * sets its layer and initialises it. The progress, wait and skip callbacks step the most recent
 * effect through MyUpdate. Init must run first so that id and the owning player are set.
 */
using System;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class StoryEventGameEffectPlayerUnit:MonoBehaviour , IStoryEventPlayer{
	[SerializeField]
	private StoryEventGameEffectPlayer gameEffectPlayer;
	[SerializeField]
		private CharaAnimEffect	charaAnimEffect;
	/// <summary>
	/// Stays -1 until Init copies the effect id; the owner matches units by this value.
	/// </summary>
	public int id = -1;
	public bool isDone{
		get{
			return true;
		}
	}
	// 初期化
	public void Init(StoryEventGameEffectPlayer gameEffectPlayer,StoryEvent.GameEffect ge){
		this.id = ge.id;
		this.gameEffectPlayer = gameEffectPlayer;
	}
	
	#region IStoryEventPlayer Members
	public void OnProgress(StoryEventPlayer player){
		this.InternalUpdate();
	}
	public void OnWait(StoryEventPlayer player){
		this.InternalUpdate();
	}
	public void OnSkip(StoryEventPlayer player){
		this.InternalUpdate();
	}
	#endregion
		//-----

	private void InternalUpdate(){
		// Unity's object check skips the update when no effect has been made or the effect has
		// been destroyed.
		if(this.charaAnimEffect){
			this.charaAnimEffect.MyUpdate();
		}	
	}
	#region IStoryEventPlayer Members
	public void ForceSkip(){
	}
	#endregion
	//---------------------------------------
	//
	//---------------------------------------
	public void Process(StoryEventPlayer player,StoryEvent.GameEffect ge){
		// レイアウト
		player.layerDatabase.ApplyLayer(this.transform,ge.layer);

		// In the editor outside play mode, only the layer is applied and no effect is
		// instantiated.
		if (Application.isEditor && !Application.isPlaying) {
			return;
		}

		// インスタンスイベントを処理
		this.ProcessInstanceEvent(player,ge);
	}
	//---------------------------------------
	//
	//---------------------------------------
	public void ProcessInstanceEvent(StoryEventPlayer player,StoryEvent.GameEffect ge){
		StoryEvent.GameEffect.InstanceEvent anim = ge.instanceEvent;
		// Only a keyframe whose time exactly equals player.time fires on this step.
		int index = anim.keyframes.FindIndex(k=>k.time == player.time);
		if(index < 0){
			// 該当なし
			return;
		}
		StoryEvent.GameEffect.InstanceKeyframe key = anim.keyframes[index];
		// nextKey is null at the last keyframe; ProcessInstanceKeyframe does not read it.
		StoryEvent.GameEffect.InstanceKeyframe nextKey = key;
		if(index + 1 < anim.keyframes.Count){
			nextKey = anim.keyframes[index+1];
		}else{
			nextKey = null;
		}
		this.ProcessInstanceKeyframe(key,nextKey);
	}

	private void ProcessInstanceKeyframe(StoryEvent.GameEffect.InstanceKeyframe key,StoryEvent.GameEffect.InstanceKeyframe nextKey){
		if(key == null)
			throw new Exception("NULL is Not Support!");
		
		try{
			CharaAnimEffect template = null;
			switch(key.blendType){
				case EffectInfo.BlendType.Add:
					template = this.gameEffectPlayer.template.additive;
					break;
				case EffectInfo.BlendType.Blend:
					template = this.gameEffectPlayer.template.blend;
					break;
				case EffectInfo.BlendType.Sub:
					template = this.gameEffectPlayer.template.subtraction;
					break;
			}
			// A blend type with no case, or an empty template slot, throws here; the catch below
			// wraps it with the keyframe time.
			if(template == null) throw new NullReferenceException();

			// Each matching keyframe creates a new instance, and this field then refers to the
			// newest one, so only that instance receives MyUpdate.
			charaAnimEffect = GameObject.Instantiate(template) as CharaAnimEffect;
			charaAnimEffect.transform.parent        = this.gameObject.transform;
			charaAnimEffect.transform.localPosition = Vector3.zero;
			charaAnimEffect.transform.localScale    = Vector3.one;
			charaAnimEffect.gameObject.SetLayerRecursively(LayerMask.NameToLayer("StoryEvent"));
			// The keyframe id is cast to int and passed along with the action, a white colour, 0
			// and the StoryEvent usage.
			charaAnimEffect.Init((int)key.id, key.action, Color.white, 0.0f, CharaAnimEffect.Usage.StoryEvent);
		}catch(Exception e){
			throw new Exception("["+this.GetType()+"] Failed at Keyframe[ "+ key.time+" ]",e);
		}
	}
}
