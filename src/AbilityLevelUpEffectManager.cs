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
	/// Places each effect in the list at the grid cell of its own index and plays it.
	/// </summary>
	public void PlayEffect(){
		if( grid == null ){ return; }
		for( int i = 0 ; i < effects.Count ; i++ ){
			Vector3 vec = effects[i].transform.localPosition;
			vec.x = grid.cellWidth * i;
			effects[i].transform.localPosition = vec;
			effects[i].PlayLoopEffect();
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
