/*
 * Darkens the screen except for a square window around a tutorial spot, with a soft round hole
 * inside that window. The mask is one mesh of nine quads on a 4x4 vertex grid, whose inner lines
 * sit at the spot position plus and minus the radius. Only the centre quad spans the whole
 * gradient texture, while the outer quads sample its opaque border. Set takes position, radius and
 * visibility from a HomeTutorial entry, Close hides the mask, and both rebuild the mesh. Start
 * must run first, because it creates the texture, renderer, filter and mesh that UpdateMesh needs.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 이 스크립트를 배경 컴포넌트에 달면,
/// 상하좌우 검은색 4개 배경을 만들어서 배경에 맞춰 띄워준다.
/// </summary>
public class TutorialSpotLight : MonoBehaviour
{
	[SerializeField]
	private VirtualResolution virtualResolution;
	public float radius = 100.0f;
	private Mesh mesh;
	private MeshRenderer meshRenderer;
	private MeshFilter meshFilter;
	private Texture2D texture;
	private float depth = -3990.0f;
	private float[] verticals;
	private float[] horizontals;
	private float alpha = 0.0f;
	public Vector2 position = new Vector2 ();
	public float Alpha
	{
		get{
			return this.alpha;
		}
	}

	public void Set(HomeTutorial ev)
	{
		if (ev.isSpotLight) {
			// Alpha is written into every vertex colour; 0.66 leaves the surroundings partly
			// visible, and 0 hides the mask.
			this.alpha = 0.66f;
			this.position = new Vector3 (ev.spotLightX, ev.spotLightY);
			this.radius = ev.spotLightRadius;
		} else {
			this.alpha = 0.0f;
		}

		UpdateMesh ();
	}

	public void Close()
	{
		this.alpha = 0.0f;
		this.UpdateMesh ();
	}

	void Start()
	{
		this.virtualResolution = FindObjectOfType<VirtualResolution> ();

		if (this.texture == null)
		{
			this.texture = new Texture2D (100, 100);
			TextureDrawer.Fill (
				this.texture,
				delegate (int x, int y) {
					Gradient gradient = new Gradient ();
					gradient.SetKeys (
						new GradientColorKey[]{
							new GradientColorKey(Color.black, 0.0f),
							new GradientColorKey(Color.black, 1.0f),
						},
						new GradientAlphaKey[]{
							new GradientAlphaKey(0.0f, 0.0f),
							new GradientAlphaKey(0.0f, 0.425f),
							new GradientAlphaKey(1.0f, 0.45f),
						}
					);

					float r = x / 100.0f;
					float g = y / 100.0f;

					// Clear out to 0.425 from the centre and opaque black from 0.45, so the hole
					// has a soft rim; the red and green channels are replaced by the pixel's
					// coordinates.
					Color color = gradient.Evaluate ((new Vector2 (x / 100.0f - 0.5f, y / 100.0f - 0.5f)).magnitude);
					color.r = r;
					color.g = g;
					return color;
				}
			);
			this.texture.wrapMode = TextureWrapMode.Clamp;
			this.texture.Apply ();
		}

		// Provisional edges that span the full screen with fixed inner lines; UpdateMesh replaces
		// them with values taken from the spot.
		this.verticals = new float[4] {
			this.virtualResolution.virtualWidth,
			370.0f,
			270.0f,
			0.0f
		};
		this.horizontals = new float[4] {
			0.0f,
			-400.0f,
			-500.0f,
			-this.virtualResolution.virtualHeight
		};

		if (this.meshRenderer == null) {
			this.meshRenderer = GetComponent<MeshRenderer> ();
			if (this.meshRenderer == null) {
				this.meshRenderer = gameObject.AddComponent<MeshRenderer> ();
			}
			this.meshRenderer.material = new Material (Shader.Find ("Unlit/Transparent Colored"));
			this.meshRenderer.material.mainTexture = this.texture;
		}

		if (this.meshFilter == null) {
			this.meshFilter = GetComponent<MeshFilter> ();
			if (this.meshFilter == null) {
				this.meshFilter = gameObject.AddComponent<MeshFilter> ();
			}
		}

		if (this.mesh == null) {
			this.mesh = new Mesh ();
			this.UpdateMesh ();
		}
	}

	void OnDestory()
	{
		// 배경에 부착되어 있을거니깐 배경만 지워질듯하다.
		if (this.texture != null)
		{
			Destroy (this.texture);
			this.texture = null;
		}
	}

	void UpdateMesh()
	{
		// Depth is applied before the guards, so it holds even when no mesh exists yet, as in an
		// OnValidate call before Start.
		this.transform.localPosition = this.transform.localPosition.SetZ (this.depth);

		if (this.mesh == null) {
			return;
		}
		if (this.virtualResolution == null) {
			return;
		}
		this.verticals = new float[4] {
			this.virtualResolution.virtualWidth,
			this.position.x + this.radius,
			this.position.x - this.radius,
			0.0f
		};
		float virtualHeight = this.virtualResolution.virtualHeight;
		virtualHeight += this.virtualResolution.headerHeight;
		// Y is negated because the spot's y counts downward from the top edge at 0, and the bottom
		// row adds the header height. Example: spot (300, 400) with radius 100 gives columns
		// width, 400, 200 and 0, and rows 0, -300, -500 and -height.
		this.horizontals = new float[4] {
			0.0f,
			-this.position.y + this.radius,
			-this.position.y - this.radius,
			-virtualHeight
		};

		this.mesh.Clear ();
		Destroy (this.mesh);
		this.mesh = new Mesh ();
		this.mesh.name = "Spot Light Mask";

		Vector3[] vertices = new Vector3[16];
		Color[] colors = new Color[16];
		for (int i = 0; i < vertices.Length; i++)
		{
			// Vertex i takes column i / 4 and row i % 4, so each group of four vertices forms one
			// column, from right to left, listed top row first.
			vertices [i] = new Vector3 (
				this.verticals[i / 4],
				this.horizontals[i % 4],
				0.0f
			);
			colors [i] = new Color (0.0f, 0.0f, 0.0f, this.alpha);
		}
		this.mesh.vertices = vertices;
		this.mesh.colors = colors;

		// The two right columns get u = 1 and the two left columns get u = 0; the top two rows get
		// v = 1 and the bottom two get v = 0. The centre quad therefore maps the whole texture,
		// while the outer quads map only its opaque border.
		this.mesh.uv = new Vector2[16] {
			new Vector2(1, 1),
			new Vector2(1, 1),
			new Vector2(1, 0),
			new Vector2(1, 0),
			
			new Vector2(1, 1),
			new Vector2(1, 1),
			new Vector2(1, 0),
			new Vector2(1, 0),

			new Vector2 (0, 1),
			new Vector2 (0, 1),
			new Vector2 (0, 0),
			new Vector2 (0, 0),

			new Vector2 (0, 1),
			new Vector2 (0, 1),
			new Vector2 (0, 0),
			new Vector2 (0, 0),
		};

		// Nine quads, one per grid cell, each listed around its four corners; the centre quad uses
		// vertices 5, 6, 10 and 9.
		this.mesh.SetIndices (new int[] {
			0, 1, 5, 4,
			1, 2, 6, 5,
			2, 3, 7, 6,
			
			4, 5, 9, 8,
			5, 6, 10, 9,
			6, 7, 11, 10,
			
			8, 9, 13, 12,
			9, 10, 14, 13,
			10, 11, 15, 14
		},	MeshTopology.Quads, 0);

		this.meshFilter.sharedMesh = this.mesh;
	}

	void OnValidate()
	{
		// Rebuilds in the editor when inspector values such as radius or position change.
		this.UpdateMesh ();
	}
}
