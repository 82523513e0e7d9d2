/*
 * Shows HP by sliding the UV rect over a texture. Start gives every bar one static material copy,
 * Init caches the bar's scale and inverse texture size, and SetProgress shifts the rect
 * vertically.
 */
using UnityEngine;

public class HpBar : MonoBehaviour {
	
	public UITexture hpBarTexture;
	public static Material commonMaterial;

	float width;
	float height;
	float texRw;
	float texRh;
	
	
	// Use this for initialization
	void Start () {
		if (commonMaterial == null)
		{
			commonMaterial = new Material(hpBarTexture.material);
		}
		hpBarTexture.material = commonMaterial;
	}
	
	public void Init()
	{
		width  = this.hpBarTexture.transform.localScale.x;
		height = this.hpBarTexture.transform.localScale.y;
		texRw  = 1.0f / this.hpBarTexture.mainTexture.width;
		texRh  = 1.0f / this.hpBarTexture.mainTexture.height;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetProgress(float progress)
	{
		// Init must run first. With width 104 and progress 0.5, clipw is 50, so the rect starts
		// 450 texel rows down.
		float clipw = Mathf.FloorToInt((width - 4) * progress);
		hpBarTexture.uvRect = new Rect(0, clipw * 9 * texRh, width * texRw, height * texRh);
	}
	
	public static HpBar Instantiate()
	{
		// Returns null when no Manager instance exists.
		if (Manager.inctance == null) {
			return null;
		}
		
		Manager manager = Manager.inctance;
		return manager.hpBarPrefab.Instantiate<HpBar>(manager.hpBarRoot);
	}
}
