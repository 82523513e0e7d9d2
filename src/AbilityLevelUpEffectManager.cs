using System.Collections.Generic;
using UnityEngine;

public class AbilityLevelUpEffectManager : MonoBehaviour {

	[SerializeField]
	private AbilityLevelUpEffect	effect;
	[SerializeField]
	private UIGrid					grid;
	[SerializeField]
	private List<AbilityLevelUpEffect>	effects = new List<AbilityLevelUpEffect>();

	/// <summary>
	/// Each index moves the same single effect, so only the last index's position remains.
	/// </summary>
	public void PlayEffect(){
		for( int i = 0 ; i < effects.Count ; i++ ){
			PlayEffect(i);
		}
	}

	/// <summary>
	/// Places the effect at cell "level" of the grid. For example, a cellWidth of 80 and level 3
	/// gives x = 240. If there is no grid, it does nothing.
	/// </summary>
	public void PlayEffect(int level){
		if( grid == null ){ return; }
		float num = grid.cellWidth;
		Vector3 vec = effect.transform.localPosition;
		vec.x = num * level;
		effect.transform.localPosition = vec;
		effect.PlayLoopEffect();
	}
}
