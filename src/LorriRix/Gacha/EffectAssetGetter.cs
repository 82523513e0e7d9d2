/*
 * Serialized settings for one UI component: the load type, the rank group and the loaded asset's
 * name. EffectAssetLoader uses these to assign an atlas with sprite SpriteName, or a texture, to a
 * UISprite or UITexture on the same GameObject.
 */
using UnityEngine;

namespace LorriRix.Gacha {
public class EffectAssetGetter : MonoBehaviour {

	[SerializeField]
	private EffectAssetLoader.LoadType		m_loadType = EffectAssetLoader.LoadType.OBJECT;
	[SerializeField]
	private AssetLoadType					m_assetLoadType = AssetLoadType.All;
	[SerializeField]
	private string							m_loadName = "GetObjName";
	[SerializeField]
	private string							m_spriteName = "DrawSpriteName";

	void Start () {
	
	}

	void Update () {
	
	}

	public EffectAssetLoader.LoadType		Type{ get{ return m_loadType; } set{ m_loadType = value; } }
	public AssetLoadType					LoadType{ get{ return m_assetLoadType; } set{ m_assetLoadType = value; } }
	public string							LoadName{ get{ return m_loadName; } set{ m_loadName = value; } }
	public string							SpriteName{ get{ return m_spriteName; } set{ m_spriteName = value; } }
}

}
