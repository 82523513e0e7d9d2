/*
 * Draws a screen wipe as a generated mesh of 320 horizontal strips, each row shifted by its own x
 * offset in pxs. MyFixedUpdate, which must be called from elsewhere, pushes each row toward its
 * target by a random amount. The target is 0 when covering and −640 or +640 when uncovering, on
 * the side given by isRight. Update then rebuilds the vertex positions from pxs. Setting isOn
 * starts a transition. When every row settles, the renderer stays visible only if the wipe is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class WipeWind : WipeBase
{
	private Mesh mesh;

	private const int SZ = 320;
	/// <summary>
	/// Two vertices per row over 321 rows gives 642 vertices.
	/// </summary>
	private const int VERTEX_SZ = (SZ + 1) * 2;

	private bool _isOn = false;
	public bool isBusy = false;

	private bool _isRight = false;
	public Color wipeColor = Color.black;

	/// <summary>
	/// pxs holds each row's x offset and vxs its per-step velocity.
	/// </summary>
	private float[] pxs = new float[(SZ + 1)];
	private float[] vxs = new float[(SZ + 1)];
	private bool isUpdate = true;

	public bool isOn
	{
		get
		{
			return _isOn;
		}

		set
		{
			if( _isOn != value )
			{
				_isOn = value;
				isBusy = true;

				// The renderer is shown before the motion starts, so rows are visible while they
				// move.
				base.GetComponent<Renderer>().enabled = true;
			}
		}
	}

	public bool isRight
	{
		get
		{
			return _isRight;
		}

		set
		{
			if( _isRight != value )
			{
				_isRight = value;

				for (int i = 0; i <= SZ; i++)
				{
					// A side change moves every row to the resting spot on the new side, or to 0
					// when the wipe is on.
					pxs[i] = !isOn ? (!_isRight ? -640 : 640) : 0;
					vxs[i] = 0;
				}
			}
		}
	}

	/// <summary>
	/// isRight も同時に変更したい場合のみ
	/// </summary>
	/// <param name="isOn"></param>
	public void SetOn( bool isOn )
	{
		// Unlike the setter, this always places every row at its target, so the next MyFixedUpdate
		// completes at once.
		_isOn = isOn;
		isBusy = true;

		base.GetComponent<Renderer>().enabled = true;

		for (int i = 0; i <= SZ; i++)
		{
			pxs[i] = !isOn ? (!_isRight ? -640 : 640) : 0;
			vxs[i] = 0;
		}
	}

	// Use this for initialization
	void Start()
	{
		MeshFilter mf = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
		mesh = new Mesh();
		mf.mesh = mesh;
		// An unlit shader with a 1×1 white texture; the visible colour comes from wipeColor, which
		// is read once in Start.
		Material mat = new Material(Shader.Find("UnlitPMA/Transparent Colored"));
		Texture2D texture = new Texture2D(1, 1);
		texture.name = "wipeTexture";
		texture.SetPixel(0, 0, Color.white);
		texture.Apply();
		mat.mainTexture = texture;
		gameObject.AddComponent<MeshRenderer>();
		GetComponent<Renderer>().material = mat;

		int i;
		for (i = 0; i <= SZ; i++)
		{
			pxs[i] = -640;
			vxs[i] = 0;
		}

		Vector3[] vertices = new Vector3[VERTEX_SZ];
		Color[] colors = new Color[VERTEX_SZ];
		Vector2[] uv = new Vector2[VERTEX_SZ];

		int y, x;
		for (y = 0; y <= SZ; y++)
		{
			for (x = 0; x < 2; x++)
			{
				int id = y * 2 + x;
				// Each row is 2 units below the previous, so 321 rows span 640 units downward.
				vertices[id] = new Vector3(-640 + x * 640, -y * 2, 0);
				colors[id] = wipeColor;
				uv[id] = Vector2.zero;
			}
		}
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;

		List<int> indices = new List<int>();
		for (int j = 0; j < SZ; j++)
		{
			// Two triangles fill the strip between row j and row j+1.
			indices.Add(j * 2);
			indices.Add(j * 2 + 1);
			indices.Add(j * 2 + 2);
			indices.Add(j * 2 + 2);
			indices.Add(j * 2 + 1);
			indices.Add(j * 2+ 3);
		}
		mesh.triangles = indices.ToArray();

		// The wipe stays hidden until isOn or SetOn turns it on.
		GetComponent<Renderer>().enabled = false;
	}

	public void MyFixedUpdate()
	{
		if (isBusy)
		{
			float target = !isOn ? (!isRight ? -640 : 640) : 0;

			float max	= 2f;//max value
			bool complete = true;
			for (int i = 0; i <= SZ; i++)
			{
				float random = Rnd.value;			
				// The sign is −1 when isOn equals isRight and +1 otherwise. Each step adds between
				// 0.2 and 2.2 to the velocity, and velocity is capped at ±100.
				vxs[i] += (!(isOn ^ isRight) ? -1 : 1) * (0.1f + random * random) * max;
				vxs[i] = Mathf.Clamp(vxs[i], -100, 100);
				pxs[i] += vxs[i];

				if (isRight)
				{
					// A row that overshoots is pinned at the edge and stopped; the target always
					// lies on one of these edges, so it is reached exactly.
					if (pxs[i] < 0 || pxs[i] > 640)
					{
						pxs[i] = Mathf.Clamp(pxs[i], 0, 640);
						vxs[i] = 0;
					}
				}
				else
				{
					if (pxs[i] < -640 || pxs[i] > 0)
					{
						pxs[i] = Mathf.Clamp(pxs[i], -640, 0);
						vxs[i] = 0;
					}
				}
					
				if (pxs[i] != target)
				{
					complete = false;
				}
			}

			if (complete)
			{
				isBusy = false;
				// The renderer stays on after settling only when the wipe is covering.
				GetComponent<Renderer>().enabled = isOn;
			}

			isUpdate = true;
		}
	}

	void Update()
	{
		if (isUpdate)
		{
			Vector3[] vertices = new Vector3[VERTEX_SZ];
			for (int y = 0; y <= SZ; y++)
			{
				for (int x = 0; x < 2; x++)
				{
					int id = y * 2 + x;
					// Each strip is 641 wide, from pxs − 320 to pxs + 321. At pxs 0 it spans
					// −320..321; at pxs −640 it spans −960..−319.
					vertices[id] = new Vector3(pxs[y] - 320 + x * 641, -y * 2, 0);
				}
			}
			mesh.vertices = vertices;
		}
	}
}
