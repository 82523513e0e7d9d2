/*
 * Keeps one stage's grid of 64-pixel tiles, its per-cell attribute bit flags and the positions and
 * settings derived from them. Static helpers classify tile codes and convert between pixel and
 * cell coordinates. The GetMap overloads read tiles and let MapContext walls override them, and
 * isHitCircle and MoveCircle push circles out of blocking tiles. Init must run before the instance
 * queries, because map, attr and the lists it fills are empty until then. UpdateTexture later
 * bakes map objects into one 640x640 background texture shown through the UITexture that Awake
 * adds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// マップ
/// </summary>
public class Map : MonoBehaviour
{
	public enum Chip
	{
		Wall = 0,
		Floor = 1,
		/// <summary>
		/// Implicit values continue from Floor, so Enter is 2 and Outer is 7, and
		/// DeployFloor1..DeployFloor6 are 8..13; Init and the deploy scan rely on these six being
		/// consecutive.
		/// </summary>
		Enter,
		Exit,
		Rock,
		DeployFloor,
		VipFloor,
		Outer,
		DeployFloor1,
		DeployFloor2,
		DeployFloor3,
		DeployFloor4,
		DeployFloor5,
		DeployFloor6,
		/// <summary>
		/// Enter1..Enter10 are 16..25, a consecutive run that Init's range test and
		/// GetEnterPositions' Enter1 + enterId - 1 arithmetic depend on.
		/// </summary>
		Enter1 = 16,
		Enter2,
		Enter3,
		Enter4,
		Enter5,
		Enter6,
		Enter7,
		Enter8,
		Enter9,
		Enter10,
		Count,
	}

	public enum Attr
	{
		/// <summary>
		/// Each member is a bit index: a cell's attr value holds flag 1 &lt;&lt; (int)Attr, as
		/// GetAttrBilinear tests.
		/// </summary>
		Shadow = 0,	// 光源あるマップに敵がいる場合、通過できるかどうかを管理しておきたい場合もあるかも。
		Water,		// 水面
		FootPrint,	// 足あと
		Poison,		// 毒
		Slow,		// 低速
		SlipSp,		// スリップサイン
		Poison2,	// 毒2
	}

	/// <summary>
	/// Indexed by (int)Attr, so the order must match the Attr enum.
	/// </summary>
	public static readonly string[] attrNames = new string[]{
		"影",
		"水面",
		"足跡",
		"毒",
		"低速",
		"スリップSP",
		"毒2",
	};


	public const int Width = 10;
	public const int Height = 10;
	/// <summary>
	/// Pixels per tile edge; a 10-tile row is 640 pixels, matching the texture UpdateTexture
	/// builds.
	/// </summary>
	public const int Size = 64;
	public static readonly int EnterMax = 10;

	/// <summary>
	/// Only Wall and Rock block movement; Outer, returned for cells off the grid, does not, unlike
	/// isWall.
	/// </summary>
	static public bool isHit(int chip)
	{
		switch((Chip)chip)
		{
		case Chip.Wall:
		case Chip.Rock:
			return true;
		}
		return false;
	}

	static public bool isEnter(int chip)
	{
		switch((Chip)chip)
		{
		case Chip.Enter1:
		case Chip.Enter2:
		case Chip.Enter3:
		case Chip.Enter4:
		case Chip.Enter5:
		case Chip.Enter6:
		case Chip.Enter7:
		case Chip.Enter8:
		case Chip.Enter9:
		case Chip.Enter10:
		case Chip.Enter:
			return true;
		}
		return false;
	}

	static public Vector2 ToPosition(IVector2 p)
	{
		// Returns the pixel centre of a cell, e.g. cell (2,3) gives (2*64+32, 3*64+32) =
		// (160,224).
		return (Vector2)(p * Size + new IVector2(Size/2, Size/2));
	}

	static public IVector2 ToIntPosition(Vector2 p)
	{
		// Floors rather than truncates, so negative pixels map to negative cells, e.g. x = -10
		// gives -1.
		return new IVector2(Mathf.FloorToInt(p.x / Size), Mathf.FloorToInt(p.y / Size));
	}

	/// <summary>
	/// Picks the two columns nearest a pixel x; e.g. px = 100 gives cell 1 with offset 36 &gt; 32,
	/// so 1..2, while px = 80 gives offset 16, so 0..1. The results are clamped to 0 and Width.
	/// </summary>
	static public void ToIntPositionRangeX(float px, ref int minX, ref int maxX)
	{
		int x0 = Mathf.FloorToInt(px);
		int x1 = Mathf.FloorToInt((float)(x0 / Size));
		int x2 = x0 - Size * x1;
		if(x2 > (Size/2))
		{// 右側のマス
			minX = x1;
			maxX = Mathf.Min(Width, x1 + 1);
		}
		else
		{// 左側のマス
			minX = Mathf.Max(x1 - 1, 0);
			maxX = x1;
		}
	}
	/// <summary>
	/// Same as ToIntPositionRangeX on the vertical axis, clamped to 0 and Height.
	/// </summary>
	static public void ToIntPositionRangeY(float py, ref int minY, ref int maxY)
	{
		int y0 = Mathf.FloorToInt(py);
		int y1 = Mathf.FloorToInt((float)(y0 / Size));
		int y2 = y0 - Size * y1;
		if(y2 > (Size/2))
		{// 下側のマス
			minY = y1;
			maxY = Mathf.Min(Height, y1 + 1);
		}
		else
		{// 上側のマス
			minY = Mathf.Max(y1 - 1, 0);
			maxY = y1;
		}
	}

	public int mapId = -1;

	// 壁が何マスあるか
	private int _upperWallCount;
	public int upperWallCount{get{return _upperWallCount;}}
	private int _downWallCount;
	public int downWallCount{get{return _downWallCount;}}
	public string title;
	public string subTitle;
	public MapInfo.ClearCond clearCound;
	public MapInfo.Marutai marutai;
	public int vipUnitId;
	public bool isPossibleAttackVip;
	public int hp;
	public int lv;
	public int poisonDamage;
	public int poisonDamage2;
	public int spDamage;
	public float shearShadowHeight;
	public float shearShadowSlide;
	public float shearShadowAlpha;
	public float shearShadowHeadAlpha;
	public int[,] map;
	public int[,] attr;
	public List<MapObj> mapObjList;
	public List<EnvEff> mapEffList;
	public List<MapItemInfo> mapItemList;
	public List<IVector2> enters = new List<IVector2>();
	public List<IVector2> exits = new List<IVector2>();
	public IVector2[] deployFloors;
	public int[] deployWays;
	public int vipWay;
	public List<WaveInfo> attackerSet = new List<WaveInfo>();
	/// <summary>
	/// Overlay passed to GetMap; its walls read as Wall without changing the map array.
	/// </summary>
	public MapContext mapContext;
	
	public UITexture mapUiTexture;
	public NavigationManager navi;

	// マップのテクスチャをキャッシュしておく。
	private Dictionary<int, Texture2D> cacheMapObjTexture = new Dictionary<int, Texture2D>();

	public class MapContext
	{
		public bool isEnter; // true なら後ろに通れる
		public List<IVector2> walls = new List<IVector2>(); // 基本的には1個ある
		public MapContext()
		{
		}
		public MapContext(bool isEnter, List<IVector2> walls)
		{
			this.isEnter = isEnter;
			this.walls = walls;
		}
	}

	// マップにのみ存在している状態で、流動的に変更し、それをそのままマップデータに反映はさせない。情報のみ渡される。

	#region xxx map methods

	public int GetMap(int x, int y)
	{
		return GetMap(x, y, map, mapContext);
	}
	public int GetMap(IVector2 p)
	{
		return GetMap(p.x, p.y, map, mapContext);
	}


	/// <summary>
	/// Cells outside the array read as Outer. Otherwise the stored chip is returned, except that
	/// any cell listed in mc.walls reads as Wall; mc may be null.
	/// </summary>
	static public int GetMap(int x, int y, int[,] map, MapContext mc)
	{
		if(x < 0 || x >= map.GetLength(1) ||
		   y < 0 || y >= map.GetLength(0))
		{
			return (int)Chip.Outer;
		}
		int chip = map[x,y];
		if(mc != null)
		{
			foreach(IVector2 s in mc.walls)
			{
				if(s.x == x && s.y == y)
				{
					chip = (int)Chip.Wall;
				}
			}
		}
		return chip;
	}

	public int GetMap(Vector2 p)
	{
		// Casting truncates toward zero, so pixels just left of or above 0 (e.g. -10) land in cell
		// 0 rather than off the grid.
		return GetMap((int)(p.x / Size), (int)(p.y / Size));
	}

	public bool isHit(int x, int y)
	{
		return isHit(GetMap(x,y));
	}
	public bool isHit(IVector2 p)
	{
		return isHit(GetMap(p.x,p.y));
	}
	static public bool isHit(int x, int y, int[,] map, MapContext mc)
	{
		return isHit(GetMap(x, y, map, mc));
	}									   
	public bool isHit(Vector3 p)
	{
		return isHit(GetMap((int)(p.x / Size), (int)(p.y / Size)));
	}
	private int GetHits(int x, int y)
	{
		int r = 0;
		for(int i = -1; i <= 1; i++)
		{
			for(int j = -1; j <= 1; j++)
			{
				if(j == 0 && i == 0)
				{
					continue;
				}
				r <<= 1;
				r |= (isHit(x+j, y+i) ? 1 : 0);
			}
		}
		return r;
	}

	/// <summary>
	/// Returns the total displacement, not a final position. The move is split into N steps of at
	/// most 24 pixels, e.g. length 50 gives N = 3 steps of about 16.7. Each step adds isHitCircle's
	/// push-out before the next, so a step can never jump across a 64-pixel tile.
	/// </summary>
	public Vector2 MoveCircle(Vector2 position, Vector2 moveVector, float radius)
	{
		float length = moveVector.magnitude;
		int N = Mathf.FloorToInt(length / 24.0f) + 1;
		Vector2 diff = moveVector / N;
		moveVector = Vector2.zero;
		for(int i = 0; i < N; i++)
		{
			moveVector += diff;
			Vector2 hitVector = isHitCircle(position + moveVector, radius);
			moveVector += hitVector;
		}
		return moveVector;
	}
	/// <summary>
	/// Scans every tile the circle's bounding box touches. Corners of a blocking tile are checked
	/// first, and only when both neighbours on that corner are open; a corner hit returns a push
	/// away from the corner at once. Edge hits instead keep the largest push per axis.
	/// </summary>
	public Vector2 isHitCircle(Vector2 position, float radius)
	{
		Vector2 ret = new Vector2(0.0f, 0.0f);
		int startX = Mathf.FloorToInt((position.x - radius) / Size);
		int endX = Mathf.FloorToInt((position.x + radius) / Size);
		int startY = Mathf.FloorToInt((position.y - radius) / Size);
		int endY = Mathf.FloorToInt((position.y + radius) / Size);
		for(int y = startY; y <= endY; y++)
		{
			for(int x = startX; x <= endX; x++)
			{
				if(!isHit(GetMap(x, y)))
				{
					continue;
				}
				// 左上
				if((position.x <= x * Size) && (position.y <= y * Size) && !isHit(GetMap(x - 1, y)) && !isHit(GetMap(x, y - 1)))
				{
					// 左上に投影し、長さを計る
					Vector2 start = position - new Vector2(x * Size, y * Size);
					float len = start.magnitude;
					if(len <= radius)
					{
						// Moves the centre out along the corner-to-centre line by exactly the
						// overlap, radius - len.
						return start.normalized * (radius - len);
					}
				}
				// 右上
				if((position.x >= x * Size + Size) && (position.y <= y * Size) && !isHit(GetMap(x + 1, y)) && !isHit(GetMap(x, y - 1)))
				{
					Vector2 start = position - new Vector2(x * Size + Size, y * Size);
					float len = start.magnitude;
					if(len <= radius)
					{
						return start.normalized * (radius - len);
					}
				}
				// 左下
				if((position.x <= x * Size) && (position.y >= y * Size + Size) && !isHit(GetMap(x - 1, y)) && !isHit(GetMap(x, y + 1)))
				{
					Vector2 start = position - new Vector2(x * Size, y * Size + Size);
					float len = start.magnitude;
					if(len <= radius)
					{
						return start.normalized * (radius - len);
					}
				}
				// 右下
				if((position.x >= x * Size + Size) && (position.y >= y * Size + Size) && !isHit(GetMap(x + 1, y)) && !isHit(GetMap(x, y + 1)))
				{
					Vector2 start = position - new Vector2(x * Size + Size, y * Size + Size);
					float len = start.magnitude;
					if(len <= radius)
					{
						return start.normalized * (radius - len);
					}
				}
				// 左
				if((position.x <= x * Size) && !isHit(GetMap(x - 1, y)))
				{
					if(isCrossLineAndCircle(new Vector2(x * Size + 0, y * Size + 0), new Vector2(x * Size + 0, y * Size + Size), position, radius))
					{
						// Overlap past the left edge; e.g. edge at 128, centre 120, radius 20
						// gives 12, so ret.x becomes -12 (push left).
						float dist = -(x * Size - (position.x + radius));
						if(dist > Mathf.Abs(ret.x))
						{
							ret.x = -dist;
						}
					}
				}
				// 右
				if((position.x >= x * Size + Size) && !isHit(GetMap(x + 1, y)))
				{
					if(isCrossLineAndCircle(new Vector2(x * Size + Size, y * Size + 0), new Vector2(x * Size + Size, y * Size + Size), position, radius))
					{
						// Overlap past the right edge, pushed in the positive x direction.
						float dist = (x * Size + Size) - (position.x - radius);
						if(dist > Mathf.Abs(ret.x))
						{
							ret.x = dist;
						}
					}
				}
				// 上
				if((position.y <= y * Size) && !isHit(GetMap(x, y - 1)))
				{
					if(isCrossLineAndCircle(new Vector2(x * Size + 0, y * Size + 0), new Vector2(x * Size + Size, y * Size + 0), position, radius))
					{
						// Overlap past the top edge, pushed in the negative y direction.
						float dist = -(y * Size - (position.y + radius));
						if(dist > Mathf.Abs(ret.y))
						{
							ret.y = -dist;
						}
					}
				}
				// 下
				if((position.y >= y * Size + Size) && !isHit(GetMap(x, y + 1)))
				{
					if(isCrossLineAndCircle(new Vector2(x * Size + 0, y * Size + Size), new Vector2(x * Size + Size, y * Size + Size), position, radius))
					{
						// Overlap past the bottom edge, pushed in the positive y direction.
						float dist = (y * Size + Size) - (position.y - radius);
						if(dist > Mathf.Abs(ret.y))
						{
							ret.y = dist;
						}
					}
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// Solves |p0 + t*(p1-p0) - cc|^2 = r^2 for t and reports a hit only when a root lies in [0,1].
	/// A segment lying wholly inside the circle has both roots outside that range and returns
	/// false.
	/// </summary>
	private static bool isCrossLineAndCircle(Vector2 p0, Vector2 p1, Vector2 cc, float r)
	{
		Vector2 d0 = p1 - p0;
		Vector2 d1 = p0 - cc;
		float aa = (d0.x * d0.x) + (d0.y * d0.y);
		float bb = 2.0f * (d0.x * d1.x + d0.y * d1.y);
		float cc0 = (d1.x * d1.x) + (d1.y * d1.y) - r * r;
		float det = bb * bb - 4.0f * aa * cc0;
		if(det < 0.0f)
		{
		}
		else if(det == 0.0f)
		{
			det = Mathf.Sqrt(det);
			float t = -bb / (2.0f * aa);
			if(t >= 0.0f && t <= 1.0f)
			{
				return true;
			}
		}
		else
		{
			det = Mathf.Sqrt(det);
			float t0 = (-bb - det) / (2.0f * aa);
			if(t0 >= 0.0f && t0 <= 1.0f)
			{
				return true;
			}
			float t1 = (-bb + det) / (2.0f * aa);
			if(t1 >= 0.0f && t1 <= 1.0f)
			{
				return true;
			}
		}
		return false;
	}
	private static List<Vector2> GetCrossLineAndCircle(Vector2 p0, Vector2 p1, Vector2 cc, float r)
	{
		List<Vector2> list = new List<Vector2>();
		Vector2 d0 = p1 - p0;
		Vector2 d1 = p0 - cc;
		float aa = (d0.x * d0.x) + (d0.y * d0.y);
		float bb = 2.0f * (d0.x * d1.x + d0.y * d1.y);
		float cc0 = (d1.x * d1.x) + (d1.y * d1.y) - r * r;
		float det = bb * bb - 4.0f * aa * cc0;
		if(det < 0.0f)
		{
		}
		else if(det == 0.0f)
		{
			det = Mathf.Sqrt(det);
			float t = -bb / (2.0f * aa);
			if(t >= 0.0f && t <= 1.0f)
			{
				list.Add(p0 + d0 * t);
			}
		}
		else
		{
			det = Mathf.Sqrt(det);
			float t0 = (-bb - det) / (2.0f * aa);
			if(t0 >= 0.0f && t0 <= 1.0f)
			{
				list.Add(p0 + d0 * t0);
			}
			float t1 = (-bb + det) / (2.0f * aa);
			if(t1 >= 0.0f && t1 <= 1.0f)
			{
				list.Add(p0 + d0 * t1);
			}
		}
		return list;
	}

	// 置ける場所
	static public bool isPut(int chip)
	{
		switch((Chip)chip)
		{
		case Chip.DeployFloor:
		case Chip.DeployFloor1:
		case Chip.DeployFloor2:
		case Chip.DeployFloor3:
		case Chip.DeployFloor4:
		case Chip.DeployFloor5:
		case Chip.DeployFloor6:
			return true;
		}
		return false;
	}

	// 壁以外は床
	static public bool isFloor(int chip)
	{
		return !isWall(chip);
	}
	/// <summary>
	/// Unlike isHit, Outer counts as a wall here, so off-grid cells are never floor.
	/// </summary>
	static public bool isWall(int chip)
	{
		switch((Chip)chip)
		{
		case Chip.Wall:
		case Chip.Rock:
		case Chip.Outer:
			return true;
		}
		return false;
	}

	public int GetAttr(int x, int y)
	{
		// Out-of-range coordinates are clamped to the nearest edge cell instead of failing.
		return attr[Mathf.Clamp(x, 0, attr.GetLength(1) - 1), Mathf.Clamp(y, 0, attr.GetLength(0) - 1)];
	}
	public int GetAttr(IVector2 p)
	{
		return GetAttr(p.x, p.y);
	}
	public int GetAttr(Vector2 p)
	{
		return GetAttr((int)(p.x / Size), (int)(p.y / Size));
	}

	/// <summary>
	/// Reads the flag as 0 or 1 at four neighbouring cells and blends them bilinearly. Weights come
	/// from the position within the cell, e.g. p.x = 96 gives x = 1.5, x0 = 1 and weight 0.5. The
	/// value is 1 exactly at a flagged cell's top-left pixel, not its centre.
	/// </summary>
	public float GetAttrBilinear(Vector3 p, Attr attr)
	{
		int at = 1 << (int)attr;
		float x = p.x / Size;
		float y = p.y / Size;
		int x0 = Mathf.FloorToInt(x);
		int y0 = Mathf.FloorToInt(y);
		int c00 = (GetAttr(x0 + 0, y0 + 0) & at) != at ? 0 : 1;
		int c10 = (GetAttr(x0 + 1, y0 + 0) & at) != at ? 0 : 1;
		int c01 = (GetAttr(x0 + 0, y0 + 1) & at) != at ? 0 : 1;
		int c11 = (GetAttr(x0 + 1, y0 + 1) & at) != at ? 0 : 1;
		float x1 = x - x0;
		float y1 = y - y0;
		return Mathf.Lerp(Mathf.Lerp(c00, c10, x1), Mathf.Lerp(c01, c11, x1), y1);
	}

	#endregion

	public void Init(MapInfo mapInfo, MapBgInfo mapBgInfo, EnemySetData enemySetData, MapLoader.DriverType driverType)
	{
		title = mapInfo.title;
		subTitle = mapInfo.subTitle;
		clearCound = (MapInfo.ClearCond)mapInfo.clearCond;
		marutai = (MapInfo.Marutai)mapInfo.marutai;
		vipUnitId = mapInfo.vipUnitId;
		isPossibleAttackVip = mapInfo.isPossibleAttackVip;
		hp = mapInfo.hp;
		lv = mapInfo.lv;
		// Damage values below the minimums (10, 10 and 1) are raised to them.
		poisonDamage = Mathf.Max(10, mapInfo.poisonDamage);
		poisonDamage2 = Mathf.Max(10, mapInfo.poisonDamage2);
		spDamage = Mathf.Max(1, mapInfo.spDamage);
		// Background shadow settings are stored as 0..256 integers and scaled to fractions here.
		shearShadowHeight = mapBgInfo.shearShadowHeight / 256f;
		shearShadowSlide = mapBgInfo.shearShadowSlide / 256f;
		shearShadowAlpha = mapBgInfo.shearShadowAlpha / 256f;
		shearShadowHeadAlpha = mapBgInfo.shearShadowHeadAlpha / 256f;
		// The scans below read indices 0..Width and 0..Height, so the array must be at least 11 by
		// 11.
		map = mapInfo.map.ToArray();
		mapItemList = mapInfo.mapItemList;
		attr = mapBgInfo.attr.ToArray();
		mapObjList = mapBgInfo.mapObjList;
		mapEffList = mapBgInfo.envEffList;
		enters.Clear();
		exits.Clear();
		int attacker = 0;
		// Row-major scan (y outer, x inner): plain DeployFloor cells become DeployFloor1, 2, ...
		// in the order found. Any past the sixth become Floor. Exit and Enter cells are collected
		// along the way.
		for(int y = 0; y < Height + 1; y++)
		{
			for(int x = 0; x < Width + 1; x++)
			{
				if(map[x, y] == (int)Chip.DeployFloor)
				{
					if(attacker < 6)
					{
						map[x, y] = (int)Chip.DeployFloor1 + attacker;
						attacker++;
					}
					else
					{
						map[x, y] = (int)Chip.Floor;
					}
				}
				else if(map[x, y] == (int)Chip.Exit)
				{
					exits.Add(new IVector2(x, y));
				}
				else if(map[x, y] == (int)Chip.Enter || (map[x, y] >= (int)Chip.Enter1 && map[x, y] <= (int)Chip.Enter10))
				{
					enters.Add(new IVector2(x, y));
				}
			}
		}
		deployFloors = new IVector2[6];
		deployWays = new int[6];
		for(int i = 0; i < 6; i++)
		{
			// Default (5, 8) for slots with no matching cell; the next scan overwrites the slots
			// that have one.
			deployFloors[i] = new IVector2(5, Height - 2);
			// Per-slot ways are used only when exactly six are supplied; otherwise each slot gets
			// Width / 2 = 5.
			deployWays[i] = mapInfo.deployWays != null && mapInfo.deployWays.Length == 6 ? mapInfo.deployWays[i] : Map.Width / 2;
		}
		vipWay = mapInfo.vipWay;
		for(int y = 0; y < Height + 1; y++)
		{
			for(int x = 0; x < Width + 1; x++)
			{
				// Also picks up DeployFloor1..6 codes already present in the source data, and a
				// later cell with the same code replaces an earlier one.
				if(map[x, y] >= (int)Chip.DeployFloor1 && map[x, y] <= (int)Chip.DeployFloor6)
				{
					int stock = map[x, y] - (int)Chip.DeployFloor1;
					deployFloors[stock] = new IVector2(x, y);
				}
			}
		}
		attackerSet.Clear();
		// Waves are copied only for the Main driver, so other driver types leave attackerSet
		// empty.
		if(driverType == MapLoader.DriverType.Main)
		{
			if(enemySetData != null)
			{
				foreach(WaveInfo source in enemySetData.enemySet)
				{
					attackerSet.Add(source.Clone());
				}
			}
			if(attackerSet.Count == 0)
			{
				attackerSet.Add(new WaveInfo());	// 敵が１体もいないと、勝利と判定されてしまうので、最低限の情報を登録しておく。
			}
		}

		// 壁
		_upperWallCount = 1;
		_downWallCount = Height - 1;
		// Counts full blocking rows from row 1 downward, stopping at the first row with an open
		// cell or at 3; e.g. rows 1 and 2 full gives 3. Row 0 is never tested.
		while(_upperWallCount < 3/* 3を超えることは無い */)
		{
			int count = 0;
			for(int x = 0; x < Width + 1; x++)
			{
				if(!isHit(x, _upperWallCount))
				{
					break;
				}
				count ++;
			}
			if(count != Width + 1)
			{
				break;
			}
			_upperWallCount++;
		}
		// Mirrors the upper count from row 9 upward; the loop can decrement down to 6. E.g. rows 9
		// and 8 full but row 7 open gives 7.
		while(_downWallCount >= Height - 3/* 3を超えることは無い */)
		{
			int count = 0;
			for(int x = 0; x < Width + 1; x++)
			{
				if(!isHit(x, _downWallCount))
				{
					break;
				}
				count ++;
			}
			if(count != Width + 1)
			{
				break;
			}
			_downWallCount--;
		}
		// Created last because navi.Init receives this map after its grid and counts are final;
		// marutai 0 is passed as true.
		navi = new NavigationManager();
		bool isHitMaruta = mapInfo.marutai == 0;
		navi.Init(this, isHitMaruta);
	}
	void Awake()
	{
		// The material uses the "Unlit/Transparent Colored" shader found at runtime.
		mapUiTexture = gameObject.AddComponent(typeof(UITexture)) as UITexture;
		mapUiTexture.SetPivot(UIWidget.Pivot.TopLeft);
		Material m = new Material(Shader.Find("Unlit/Transparent Colored"));
		mapUiTexture.material = m;
	}


	/// <summary>
	/// Returns the generic Enter cells plus those coded for this entrance; enterId 1 matches Enter1
	/// (16). An id outside 1..10 computes a value that matches no entrance code, so only generic
	/// cells are returned.
	/// </summary>
	public List<IVector2> GetEnterPositions(int enterId)
	{
		List<IVector2> enters = new List<IVector2>();
		for(int y = 0; y < Height + 1; y++)
		{
			for(int x = 0; x < Width + 1; x++)
			{
				if(map[x, y] == (int)Chip.Enter)
				{
					enters.Add(new IVector2(x, y));
				}
				if(map[x, y] == (int)Chip.Enter1 + enterId - 1)
				{
					enters.Add(new IVector2(x, y));
				}
			}
		}
		return enters;
	}
	/// <summary>
	/// First VipFloor in row-major order, or (-1,-1) when there is none.
	/// </summary>
	public IVector2 GetVipPosition()
	{
		for(int y = 0; y < Height + 1; y++)
		{
			for(int x = 0; x < Width + 1; x++)
			{
				if(map[x, y] == (int)Chip.VipFloor)
				{
					return new IVector2(x, y);
				}
			}
		}
		return new IVector2(-1, -1);
	}

	/// <summary>
	/// Runs as a coroutine because each object texture is loaded asynchronously. The cached
	/// background's pixels seed a 640x640 texture, and the cache reference is cleared after
	/// copying.
	/// </summary>
	public IEnumerator UpdateTexture()
	{
		int i;
		UnityEngine.Texture2D mapTexture = new UnityEngine.Texture2D(640, 640, TextureFormat.ARGB32, false);
		Color32[] pp = GlobalObject.instance.textureCache.body.GetPixels32();
		GlobalObject.instance.textureCache.body = null;
		mapTexture.SetPixels32(pp);

		// マップオブジェクト
		List<SortMapObj> mapObjList2 = new List<SortMapObj>();
		int count = this.mapObjList.Count;
		for(i = 0; i < count; i++)
		{
			MapObj mapObj = this.mapObjList[i];
			// エフェクトとソート対象は MapLoader が別オブジェクトとして置くので、背景には焼き込まない
			if (mapObj.isEffect || mapObj.layer == (int)MapObj.Layer.Sort || mapObj.layer == (int)MapObj.Layer.BackSort) continue;
			int y = mapObj.y - 67;
			mapObjList2.Add(new SortMapObj(mapObj, i));
		}
		// Ascending y, so objects lower on screen are drawn later and cover those above them.
		mapObjList2.Sort((x, y) => x.mapObj.y - y.mapObj.y);
		foreach(SortMapObj source in mapObjList2)
		{
			MapObj mapObj = source.mapObj;
			Texture2D mapObjTex = null;
			yield return StartCoroutine(GlobalObject.instance.LoadMapObjTextureCoroutine(mapObj.mapObjId, delegate (Texture2D tex)
			                                                                           {
				mapObjTex = tex;
			}));
			this.DrawMapObj2(mapTexture, mapObj, mapObjTex);
			// Each object texture is released right after it is drawn, so only one is held at a
			// time.
			GlobalObject.instance.UnloadMapObjTexture(mapObjTex);
		}

		// SetPixel changes reach the GPU only after Apply, so it must follow all drawing.
		mapTexture.Apply();
		mapUiTexture.mainTexture = mapTexture;
		mapUiTexture.MakePixelPerfect();
		// The scale undoes UI2DTools.globalScale so the texture keeps one texel per screen unit.
		base.gameObject.transform.localScale = new Vector3(1.0f / UI2DTools.globalScale, 1.0f / UI2DTools.globalScale, 1.0f);
		// セットされたら、それと引き替えに、もともとセットされていたはずのが破壊される。
		foreach(Texture2D value in this.cacheMapObjTexture.Values)
		{
			UnityEngine.Object.Destroy(value);
		}
		this.cacheMapObjTexture.Clear();
		GlobalObject.instance.UnloadCacheMapObject();
	}

	/// <summary>
	/// Blits an object into the background in top-down pixel space. The image's bottom row lands at
	/// mapObj.y - 32 and its left column at mapObj.x - 32. E.g. scaled height 128 with y = 200
	/// covers rows 41..168. Texture2D rows run bottom-up, hence the height - 1 - y flip.
	/// </summary>
	private void DrawMapObj2(Texture2D mapTexture, MapObj mapObj, Texture2D mapObjTex)
	{
		if(mapObjTex == null)
		{
			return;
		}
		// The source image is stored at ImageScale.mapObjImageScale times its drawn size and
		// sampled with normalised coordinates, so any scale works.
		int mapObjTexWidth = (int)(mapObjTex.width / ImageScale.mapObjImageScale);
		int mapObjTexHeight = (int)(mapObjTex.height / ImageScale.mapObjImageScale);
		int orgY = mapObj.y - (mapObjTexHeight - 1) - 32;
		// Rows and columns are clipped to the 640-pixel texture so objects overhanging the edge
		// draw partially.
		int startY = Mathf.Clamp(orgY, 0, 639);
		int endY = Mathf.Clamp(orgY + mapObjTexHeight, 0, 640);
		for(int y = startY; y < endY; y++)
		{
			int orgX = mapObj.x - 32;	// y座標が原点なので、オブジェクトの中心x座標は画像の中心なので、拡大率も見る必要がある
			int startX = Mathf.Clamp(orgX, 0, 639);
			int endX = Mathf.Clamp(orgX + mapObjTexWidth, 0, 640);
			for(int x = startX; x < endX; x++)
			{
				Color dcol = mapTexture.GetPixel(x, mapTexture.height - 1 - y);
				int sx = x - orgX;
				if(mapObj.isFlip)
				{
					// Flipped objects mirror horizontally by reading the source from the opposite
					// side.
					sx = (mapObjTexWidth - 1) - sx;
				}
				int sy = mapObjTexHeight - 1 - (y - orgY);
				Color scol = mapObjTex.GetPixelBilinear((float)sx / mapObjTexWidth, (float)sy / mapObjTexHeight);
				// Over blend dst*(1-a) + src: the source colour is added unscaled by its alpha, so
				// it is treated as already premultiplied.
				mapTexture.SetPixel(x, mapTexture.height - 1 - y, (dcol * (1.0f - scol.a)) + scol);
			}
		}
	}

	private IEnumerator DrawMapObj(Texture2D mapTexture, MapObj mapObj)
	{
		GlobalObject g = GlobalObject.instance;
		Texture2D mapObjTex = null;
		GlobalObject.CacheMapObject c = g.GetCacheMapObject(mapObj.mapObjId);
		if(c != null)
		{
			mapObjTex = c.objTex;
		}
		else if(this.cacheMapObjTexture.ContainsKey(mapObj.mapObjId))
		{
			mapObjTex = this.cacheMapObjTexture[mapObj.mapObjId];
		}
		else
		{
			yield return StartCoroutine(g.LoadMapObjTextureCoroutine(mapObj.mapObjId, delegate(Texture2D tex)
			                                                         {
				mapObjTex = tex;
			}));
			this.cacheMapObjTexture.Add(mapObj.mapObjId, mapObjTex);
		}
		if(mapObjTex == null)
		{
			yield break;
		}
		int mapObjTexWidth = (int)(mapObjTex.width / ImageScale.mapObjImageScale);
		int mapObjTexHeight = (int)(mapObjTex.height / ImageScale.mapObjImageScale);
		int orgY = mapObj.y - (mapObjTexHeight - 1) - 32;
		int startY = Mathf.Clamp(orgY, 0, 639);
		int endY = Mathf.Clamp(orgY + mapObjTexHeight, 0, 640);
		for(int y = startY; y < endY; y++)
		{
			int orgX = mapObj.x - 32;	// y座標が原点なので、オブジェクトの中心x座標は画像の中心なので、拡大率も見る必要がある
			int startX = Mathf.Clamp(orgX, 0, 639);
			int endX = Mathf.Clamp(orgX + mapObjTexWidth, 0, 640);
			for(int x = startX; x < endX; x++)
			{
				Color dcol = mapTexture.GetPixel(x, mapTexture.height - 1 - y);
				int sx = x - orgX;
				if(mapObj.isFlip)
				{
					sx = (mapObjTexWidth - 1) - sx;
				}
				int sy = mapObjTexHeight - 1 - (y - orgY);
				Color scol = mapObjTex.GetPixelBilinear((float)sx / mapObjTexWidth, (float)sy / mapObjTexHeight);
				mapTexture.SetPixel(x, mapTexture.height - 1 - y, (dcol * (1.0f - scol.a)) + scol);
			}
		}
	}
	private void UnloadMapObjTexture(Texture2D texture)
	{
		UnityEngine.Object.Destroy(texture);
		texture = null;
	}
}
