/*
 * Tutorial image panel. Apply starts an asynchronous texture load and enables the button. Update
 * pins the texture to offset every frame, and once the load finishes it shows the texture at its
 * pixel size and turns the tween on. Close drops any pending load, so its result is never shown.
 */
using UnityEngine;

public class TutorialTexturePanel : MonoBehaviour {
	public Tween tween;
	private IAsyncLoader<Texture2D> textureLoader;
	[SerializeField]	private UITexture      uiTexture;
	[SerializeField]	private Collider       buttonCollider;
	[SerializeField]	private VirtualResolution parentVirtualResolution; 
	[SerializeField]	private Vector3 offset = new Vector3(320,-568,0);
	void Start() {
		if(parentVirtualResolution == null) {
			parentVirtualResolution = GetComponentInParent<VirtualResolution>();
		}
		if(parentVirtualResolution != null) {
			var global = GlobalObject.instance;
			// With a VirtualResolution parent, y becomes minus half the virtual height minus the
			// header height, so 1136 and 40 give -608.
			offset.y = global.virtualHeight*-0.5f - global.headerHeight;
		}
	}
	void Update() {
		uiTexture.transform.localPosition = offset;
		if(textureLoader != null) {
			if(textureLoader.isDone) {
				uiTexture.mainTexture = textureLoader.result;
				uiTexture.transform.localScale = new Vector3(uiTexture.mainTexture.width, uiTexture.mainTexture.height, 1f);
				textureLoader = null;
				tween.isOn = true;
			}
		}
	}

	public void Apply(BattleTutorial ev) {
		textureLoader = ev.GetShowTexture();
		buttonCollider.enabled = true;
	}
	public void Close() {
		textureLoader = null;
		tween.isOn = false;
		buttonCollider.enabled = false;
	}
	
	public bool IsOpenOrWillBeOpen() {
		return textureLoader != null || tween.isOn;
	}
}
