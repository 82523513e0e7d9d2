/*
 * Builds a 3×3-cell quad mesh over a map-object texture whose outer ring of vertices has zero
 * alpha, scrolls its UVs over time and can sway its position. Init(EnvEff, int) must run first: it
 * clones the settings, adds the MeshFilter and MeshRenderer, creates the blend-shader material and
 * fills the vertex, color, base-UV and triangle arrays. MyFixedUpdate advances the frame counter
 * and scroll offset, and Update turns those into fresh UVs and a moved localPosition. OnDestroy
 * releases the mesh, texture and material.
 */
using UnityEngine;

public class EnvEffect : MonoBehaviour {
	private Mesh mesh;
	private Vector3[] vertices = new Vector3[4 * 4];
	private Color[] colors = new Color[4 * 4];
	private Vector2[] uvs = new Vector2[4 * 4];
	/// <summary>
	/// Sized for 9 cells × 2 triangles × 3 indices = 54; Init replaces it with an array of the same
	/// length.
	/// </summary>
	private int[] triangles = new int[(4 - 1) * (4 - 1) * 6];
	

	private float textureWidth;
	private float textureHeight;
	private float textureInvWidth;
	private float textureInvHeight;
	private EnvEff _envEff;
	public EnvEff envEff { 
		get { 
			return this._envEff;
		} 
		set { 
			this._envEff = value;
		} 
	}
	
	private float texScale;
	private float texInvScale;
	
	/// <summary>
	/// Grid positions in the effect's own pixel space, before the x/y offset and the y flip; Update
	/// derives the UVs from these.
	/// </summary>
	private Vector2[] uvs0 = new Vector2[4 * 4];
	
	private Vector2 deltaUv;
	private Vector2 animUv;
	private int animFrame;
	
	private Vector3 position;
	
	//レイヤー再生成用
	private Vector3 originalLocalPosition;
	/// <summary>
	/// Re-bases the depth on the position saved by the full Init; before that runs,
	/// originalLocalPosition is still Vector3.zero.
	/// </summary>
	public void Init(int z) {
		position = originalLocalPosition + new Vector3(0, 0, z);
	}
	
	
	public void Init(EnvEff envEff, int z)
	{
		GlobalObject g = GlobalObject.instance;
		this.envEff = envEff.Clone();
		
		//Texture設定
		this.texScale = envEff.scale / (float)0x10000;
		this.texInvScale = 1.0f / this.texScale;
		
		this.animFrame = 0;
		this.animUv = new Vector2(0, 0);
		// Scroll speed per fixed step, in the same fixed-point units as scale.
		this.deltaUv = new Vector2(envEff.vu, envEff.vv) / (float)0x10000;
		originalLocalPosition = transform.localPosition;
		position = transform.localPosition + new Vector3(0, 0, z);
		
		MeshFilter meshFilter = (MeshFilter)this.gameObject.AddComponent(typeof(MeshFilter));
		mesh = new Mesh();
		meshFilter.mesh = mesh;
		
		Material material = new Material(Shader.Find(EnvEff.GetBlendShaderNames()[(int)envEff.blend]));
		
		this.gameObject.AddComponent<MeshRenderer>();
		
		this.GetComponent<Renderer>().material = material;
		Texture2D texture = g.LoadMapObjTexture(envEff.mapObjId);
		
		// Without a texture, the width and inverse-size fields stay zero.
		if (texture != null) {
			GetComponent<Renderer>().material.mainTexture = texture;
			this.textureWidth = texture.width;
			this.textureHeight = texture.height;
			this.textureInvWidth = 1.0f / texture.width;
			this.textureInvHeight = 1.0f / texture.height;
			// Repeat wrapping lets the scrolling UVs run past 0..1 without clamping.
			texture.wrapMode = TextureWrapMode.Repeat;
		}
		
		Color c0 = envEff.color.ToColor();
		Color c1 = new Color(c0.r, c0.g, c0.b, 0);
		
		// Columns sit at x = 0, left, w - right, w and rows at y = 0, top, h - bottom, h; for
		// example w = 100, left = 10 and right = 20 give 0, 10, 80, 100.
		for (int j = 0; j <= 3; j++) {
			for (int i = 0; i <= 3; i++) {
				int p = j * 4 + i;
				
				// Border vertices take the same color with alpha 0, so the effect fades out across
				// the left, right, top and bottom margins.
				this.colors[p] = ((i == 0 || i == 3 || j == 0 || j == 3) ? c1 : c0);
				
				Vector3 vec = new Vector3( (i > 1 ? envEff.w : 0), (j > 1 ? envEff.h : 0), 0);
				if (i == 1) { vec.x += envEff.left; }
				if (i == 2) { vec.x -= envEff.right; }
				if (j == 1) { vec.y += envEff.top; }
				if (j == 2) { vec.y -= envEff.bottom; }
				
				// Saved before the x/y offset, so the texture stays anchored to the effect's own
				// rectangle.
				this.uvs0[p] = vec;
				
				vec.x += envEff.x;
				vec.y += envEff.y;
				
				this.vertices[p] = vec.FlipY();
			}
		}
		
		var tList = new System.Collections.Generic.List<int>();
		for (int v = 0; v < 4 - 1; v++) {
			for (int u = 0; u < 4 - 1; u++) {
				// In the top-right and bottom-left cells the diagonal is flipped, so in all four
				// corner cells it joins the two edge vertices and never the outer corner.
				if ((u == 4 - 2 && v == 0) || (u == 0 && v == 4 - 2)) {
					tList.Add(v * 4 + u);
					tList.Add((v + 1) * 4 + (u + 1));
					tList.Add((v + 1) * 4 + u);
					tList.Add(v * 4 + u);
					tList.Add(v * 4 + (u + 1));
					tList.Add((v + 1) * 4 + (u + 1));
				} else {
					tList.Add(v * 4 + u);
					tList.Add(v * 4 + (u + 1));
					tList.Add((v + 1) * 4 + u);
					tList.Add((v + 1) * 4 + u);
					tList.Add(v * 4 + (u + 1));
					tList.Add((v + 1) * 4 + (u + 1));
				}
			}
		}
		
		this.triangles = tList.ToArray();
		
		mesh.vertices = vertices;
		mesh.colors = colors;
		// The uvs are still zero here; Update fills them on each frame.
		mesh.uv = uvs;
		mesh.triangles = triangles;
	}
	
	public void MyFixedUpdate()
	{
		this.animFrame++;
		// Wraps at one texture repeat in uvs0 units: width 256 with texScale 0.5 wraps at 128.
		this.animUv.x = Mathf.Repeat(this.animUv.x + this.deltaUv.x, this.textureWidth * this.texScale);
		this.animUv.y = Mathf.Repeat(this.animUv.y + this.deltaUv.y, this.textureHeight * this.texScale);
	}
	
	private void Update()
	{
		for (int j = 0; j <= 3; j++) {
			for (int i = 0; i <= 3; i++) {
				int p = j * 4 + i;
				// V is measured from h - y so the texture is not upside down. Example: uvs0.x 64,
				// animUv.x 0, width 256 and texScale 0.5 give u = 64 / 256 × 2 = 0.5.
				this.uvs[p] = new Vector2((this.uvs0[p].x - this.animUv.x) * this.textureInvWidth, (this.envEff.h - this.uvs0[p].y + this.animUv.y) * this.textureInvHeight) * this.texInvScale;
			}
		}
		this.mesh.uv = this.uvs;
		
		Vector3 movePosition = Vector3.zero;
		if (this.envEff.isMove)
		{
			if (this.envEff.mtx != 0)
			{
				// Sawtooth sway: with mtx = 60 the factor runs from -30 up to 29 and then jumps
				// back. The mask keeps the frame non-negative after the int counter overflows.
				movePosition.x = this.envEff.mx / (float)0x10000 * ((this.animFrame & 0x7fffffff) % this.envEff.mtx - this.envEff.mtx / 2);
			}
			if (this.envEff.mty != 0)
			{
				movePosition.y = this.envEff.my / (float)0x10000 * ((this.animFrame & 0x7fffffff) % this.envEff.mty - this.envEff.mty / 2);
			}
		}
		// Overwritten on every frame from the stored position, so any other change to
		// localPosition is lost.
		transform.localPosition = this.position + movePosition;
	}
	
	private void OnDestroy()
	{
		// Unload runs before the material is destroyed because it reads the material's
		// mainTexture.
		DestroyImmediate(this.mesh);
		Unload();
		DestroyImmediate(GetComponent<Renderer>().material);
	}
	
	private void Unload()
	{
		Destroy(this.GetComponent<Renderer>().material.mainTexture);
	GetComponent<Renderer>().material.mainTexture = null;
	}
	
}
