/*
 * Fills a UITexture with a single solid colour. Apply writes baseColor into a generated 1x1
 * texture, assigns that texture to a material using the Unlit/Transparent Colored shader, and puts
 * the material on the UITexture; later calls reuse the texture and material. Start calls Apply
 * once, and OnDestroy destroys both generated objects when a texture exists.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class UITextureSimple : MonoBehaviour {
	public UITexture uiTexture;
	public Color baseColor;
	public Texture2D texture;
	public Material material;

	void Start() {
		Apply();
	}

	void OnDestroy() {
		if(texture != null) {
			var m = material;
			uiTexture.material = m;
			if(m) {
				uiTexture.material = null;
			}
			Destroy(texture);
			texture = null;
			Destroy(material);
			material = null;
		}
	}

	public void Apply() {
		if(uiTexture == null) {
			uiTexture = GetComponent<UITexture>();
		}
		
		if(texture == null) {
			texture = new Texture2D(1,1);
		}
		texture.name = "(Generated)UITextureSimple(" + baseColor + ")";
		texture.SetPixel(0, 0, baseColor);
		texture.Apply();
		
		if(material == null) {
			Shader shader = Shader.Find("Unlit/Transparent Colored");
			material = new Material(shader);
		}
		texture.name = "(Generated)UITextureSimple(" + baseColor + ")";
		material.mainTexture = texture;
		uiTexture.material = material;
	}
}
