/*
 * Editor-time helper that, whenever its inspector values are validated, fills in the sprite
 * renderer from its own GameObject if none is assigned.
 */
using UnityEngine;

public class AtlasToUnitySprite : MonoBehaviour {
	public SpriteRenderer targetSpriteRenderer;

	public UIAtlas atlas;
	public UnityEngine.Sprite sprite;
	public int index;

	void Start () {
	
	}
	
	void Update () {
	}

	void OnValidate(){
		//初期化時に自分がコントロールするスプライト描画クラスを登録する
		if( targetSpriteRenderer==null
			){
			this.targetSpriteRenderer= gameObject.GetComponent<UnityEngine.SpriteRenderer>();
		}
		 
		if( atlas.spriteList.IsValidIndex( index ) ){
		}
	}
}
