/*
 * Builds a flat, filled circle mesh once in Start, as a triangle fan of div rim vertices at radius
 * 0.5 around a center vertex, and recolors every vertex whenever color changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class RangeCircle : MonoBehaviour {
	[HideInInspector]
	public Color color=Color.white;
	public Shader shader;
	public Texture2D lineTexture;
	Color meshColor;
	public Color colorAttacker;
	public Color colorDefender;
	public int div=32;

	Mesh mesh;
	Color[] colors;

	// 初期化
	void Start () {
		MeshFilter filter=gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
		mesh=new Mesh();
		filter.mesh=mesh;
		
		gameObject.AddComponent<MeshRenderer>();
		GetComponent<Renderer>().material=new Material(shader);
		GetComponent<Renderer>().material.mainTexture=lineTexture;
		GetComponent<Renderer>().shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
		GetComponent<Renderer>().receiveShadows=false;
		
		Vector3[] verts=new Vector3[div+1];
		colors=new Color[div+1];
		Vector2[] uv=new Vector2[div+1];
		List<int> tris=new List<int>();
		
		verts[0]=new Vector3(0,0,0);
		colors[0]=meshColor=color;
		// The center has uv u=0 and the rim has u=1, so lineTexture is sampled from the center
		// outward along the radius.
		uv[0]=new Vector2(0,0);
		
		int i;
		float rad;
		for (i=1;i<=div;++i) {
			rad=Mathf.PI*2.0f*i/div;
			verts[i]=new Vector3(Mathf.Cos(rad),Mathf.Sin(rad),0)*0.5f;
			colors[i]=meshColor;
			uv[i]=new Vector2(1,0);
			
			tris.Add(0);
			tris.Add(i);
			// Equals 1+(i%div), which wraps the last triangle back to vertex 1: with div 32, i=32
			// gives triangle (0,32,1).
			tris.Add(1+(i-1+1)%div);
		}
		
		mesh.vertices=verts;
		mesh.colors=colors;
		mesh.uv=uv;
		mesh.triangles=tris.ToArray();
	}
	
	void Update() {
		// meshColor caches the last uploaded color, so the color array is rebuilt only when color
		// changes.
		if (meshColor!=color) {
			meshColor=color;
			for (int i=0;i<=div;++i) {
				colors[i]=meshColor;
			}
			mesh.colors=colors;
		}
	}
}
