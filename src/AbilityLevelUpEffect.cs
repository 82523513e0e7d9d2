/*
 * Drives a one-shot UI effect. At Start it collects the Tween, TweenAlpha and TweenScale
 * components found on the serialized objects. Play schedules a two-frame sequence through the
 * function field, which Update polls. On the first Update after Play the alpha and scale tweens
 * are reset, on the next they are played forward, and then the field is cleared so Update idles.
 * PlayLoopEffect only activates the GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityLevelUpEffect : MonoBehaviour {

	public enum EffectType{
		Tween,
		Alpha,
		Scale,
		}

	private System.Action			function;

	[SerializeField]
	private List<GameObject>		objects = new List<GameObject>();

	private List<Tween>				tweens =  new List<Tween>();
	private List<TweenAlpha>		alphas =  new List<TweenAlpha>();
	private List<TweenScale>		scales =  new List<TweenScale>();

	/// <summary>
	/// Start runs before the first Update once the object is active, so the lists are filled before
	/// any queued step reads them.
	/// </summary>
	void Start(){
		CleanList();
		GetData();
	}

	private void CleanList(){
		if ( tweens == null ){ tweens = new List<Tween>(); }
		tweens.Clear();
		if ( alphas == null ){ alphas = new List<TweenAlpha>(); }
		alphas.Clear();
		if ( scales == null ){ scales = new List<TweenScale>(); }
		scales.Clear();
	}

	/// <summary>
	/// Components are gathered only once, so objects or components added after Start are not seen
	/// by later plays.
	/// </summary>
	private void GetData(){
		foreach( GameObject o in objects ){
			foreach( Tween t in o.GetComponents<Tween>() ){
				tweens.Add(t);
			}
			foreach( TweenAlpha t in o.GetComponents<TweenAlpha>() ){
				alphas.Add(t);
			}
			foreach( TweenScale t in o.GetComponents<TweenScale>() ){
				scales.Add(t);
			}
		}
	}

	void Update(){
		if( function != null ){
			function();
		}
	}

	public void PlayLoopEffect(){
		gameObject.SetActive(true);
	}

	public void Play(){
		PlayEffect();
	}

	private void PlayEffect(){
		gameObject.SetActive(true);
		function = () => {
			if ( IsList( tweens ) ){ ResetEffect( EffectType.Tween ); } 
			if ( IsList( alphas ) ){ ResetEffect( EffectType.Alpha ); }
			if ( IsList( scales ) ){ ResetEffect( EffectType.Scale ); }
			// Swapping in the next step defers playing by one frame, so the reset values apply
			// before the tweens start.
			function = () => {
				if ( IsList( tweens ) ){ StartEffect( EffectType.Tween ); } 
				if ( IsList( alphas ) ){ StartEffect( EffectType.Alpha ); }
				if ( IsList( scales ) ){ StartEffect( EffectType.Scale ); }
				function = null;
			}; 
		};
	}

	private bool IsList<T>(List<T> list){
		return list != null && list.Count > 0 ? true : false;
	}

	private void ResetEffect(EffectType type){
		switch(type){
			case EffectType.Tween:
				break;
			case EffectType.Alpha:
				foreach( TweenAlpha t in alphas ){
					t.Reset();
				}
				break;
			case EffectType.Scale:
				foreach( TweenScale t in scales ){
					t.Reset();
				}
				break;
			default:
				break;
		}
	}

	private void StartEffect(EffectType type){
		switch(type){
			case EffectType.Tween:
				break;
			case EffectType.Alpha:
				foreach( TweenAlpha t in alphas ){
					t.Play(true);
				}
				break;
			case EffectType.Scale:
				foreach( TweenScale t in scales ){
					t.Play(true);
				}
				break;
			default:
				break;
		}
	}
}
