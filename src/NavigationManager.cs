/*
 * Turns a Map's tile grid into a graph of walkable cells and answers two movement questions over
 * it: whether a straight grid line between two cells crosses a blocked tile, and what cell-by-cell
 * route A* finds between them. Init sets the map, creates one AStarNode per tile and links each
 * node to its passable neighbours. The queries read those nodes and the single AStar instance,
 * whose path field holds the result of the latest search. World positions go through
 * Map.ToIntPosition before the integer overloads do the work. The rest draws tiles, a character
 * marker, straight lines and routes as gizmos, switching between the line view and the route view
 * over time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 経路探索クラス
/// </summary>
public class NavigationManager {

    /// <summary>
    /// Created in Init; FindNavigationRoute and DrawNavigationRoute both run their searches on this
    /// one instance, so each search replaces the path left by the previous one.
    /// </summary>
    private AStar astarAlgorithm = null;    //!< A* 探索アルゴ
    /// <summary>
    /// Indexed [x, y]. All nodes are built before any Connect call, so every neighbour a node links
    /// to already exists.
    /// </summary>
    private AStarNode[,] astarNodes = null; //!< ノードリスト
    private Map mapManager = null;  //!< マップマネージャ
    /// <summary>
    /// Set by Init and read by Connect: when true, links may reach the array edges; when false, the
    /// outermost ring of cells gets no links at all.
    /// </summary>
    private bool isMarutai = false;

    //! 経路リスト
    public List<AStarNode> path
    {
        get
        {
            // This is the path from the latest search. It is null after FindNavigationRoute
            // returns early, because that method clears it before its checks.
            return astarAlgorithm.path;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="m">Map.</param>
    public void Init(Map m, bool isMarutai)
    {
        mapManager = m;

        astarAlgorithm = new AStar();

        // The map array is [y, x] while the node array is [x, y], so its two lengths are swapped
        // here. Every bounds check below compares x against the node array's GetLength(0) and y
        // against its GetLength(1).
        astarNodes = new AStarNode[mapManager.map.GetLength(1), mapManager.map.GetLength(0)];

        for (int i = 0; i < mapManager.map.GetLength(1); ++i)
        {
            for (int ii = 0; ii < mapManager.map.GetLength(0); ++ii)
            {
                astarNodes[i, ii] = new AStarNode();
                // Start runs before the coordinates and chip are assigned, so whatever it sets up
                // cannot depend on x, y or chip.
                astarNodes[i, ii].Start();
                astarNodes[i, ii].x = i;
                astarNodes[i, ii].y = ii;
                astarNodes[i, ii].chip = (Map.Chip)mapManager.GetMap(i, ii);
            }
        }

        this.isMarutai = isMarutai;

        if (isMarutai == true)
        {
            for (int x = 0; x < mapManager.map.GetLength(1); ++x)
            {
                for (int y = 0; y < mapManager.map.GetLength(0); ++y)
                {
                    // The 3x3 block includes the cell itself, so a passable cell gains a link to
                    // itself as well as to up to eight neighbours. Connect repeats the bounds
                    // checks, so offsets past the edge are simply rejected.
                    Connect(x, y, x - 1, y - 1);
                    Connect(x, y, x, y - 1);
                    Connect(x, y, x + 1, y - 1);
                    Connect(x, y, x - 1, y);
                    Connect(x, y, x, y);
                    Connect(x, y, x + 1, y);
                    Connect(x, y, x - 1, y + 1);
                    Connect(x, y, x, y + 1);
                    Connect(x, y, x + 1, y + 1);
                }
            }
        }
        else
        {
            // Both loops start at 1 and stop one short of the end, which matches the inner-ring
            // bounds Connect applies in this mode.
            for (int x = 1; x < mapManager.map.GetLength(1) - 1; ++x)
            {
                for (int y = 1; y < mapManager.map.GetLength(0) - 1; ++y)
                {
                    Connect(x, y, x - 1, y - 1);
                    Connect(x, y, x, y - 1);
                    Connect(x, y, x + 1, y - 1);
                    Connect(x, y, x - 1, y);
                    Connect(x, y, x, y);
                    Connect(x, y, x + 1, y);
                    Connect(x, y, x - 1, y + 1);
                    Connect(x, y, x, y + 1);
                    Connect(x, y, x + 1, y + 1);
                }
            }
        }
    }

    // マップチップを取得する
    private Map.Chip GetMapchip(int x, int y)
    {
        // The map's value is cast to Map.Chip here, and every passability test in this class reads
        // cells through this method.
        return (Map.Chip)mapManager.GetMap(x, y);
    }

    /// <summary>
    /// ノードを接続
    /// </summary>
    /// <param name="x">x.</param>
    /// <param name="y">y.</param>
    /// <param name="tx">Tx.</param>
    /// <param name="ty">Ty.</param>
    private bool Connect(int x, int y, int tx, int ty)
    {
        // A link is added only when both endpoints fall inside the allowed area. For example, on a
        // 10x10 grid with isMarutai false, x or tx equal to 0 or 9 is refused.
        if (isMarutai)
        {
            if (x < 0) return false;
            if (x >= astarNodes.GetLength(0)) return false;
            if (y < 0) return false;
            if (y >= astarNodes.GetLength(1)) return false;

            if (tx < 0) return false;
            if (tx >= astarNodes.GetLength(0)) return false;
            if (ty < 0) return false;
            if (ty >= astarNodes.GetLength(1)) return false;
        }
        else
        {
            if (x < 1) return false;
            if (x >= astarNodes.GetLength(0) - 1) return false;
            if (y < 1) return false;
            if (y >= astarNodes.GetLength(1) - 1) return false;

            if (tx < 1) return false;
            if (tx >= astarNodes.GetLength(0) - 1) return false;
            if (ty < 1) return false;
            if (ty >= astarNodes.GetLength(1) - 1) return false;
        }

        // 移動不可能
        if (GetMapchip(x, y).IsDismovableChip()) return false;
        // 移動不可能
        if (GetMapchip(tx, ty).IsDismovableChip()) return false;

        // For a diagonal step, both orthogonal cells beside the step must be passable too. Moving
        // from (2,2) to (3,3) therefore also needs (2,3) and (3,2), so the path cannot cut between
        // two blocked corners.
        if (x != tx && y != ty)
        {
            // 移動不可能
            if (GetMapchip(x, ty).IsDismovableChip()) return false;
            // 移動不可能
            if (GetMapchip(tx, y).IsDismovableChip()) return false;
        }

        // Links are one-way. The reverse link only exists because the loops in Init also visit the
        // target cell and connect back from it.
        astarNodes[x, y].connections.Add(astarNodes[tx, ty]);

        return true;
    }

    /// <summary>
    /// ナビゲーション計算
    /// </summary>
    /// <returns><c>true</c>, if navigation search was ised, <c>false</c> otherwise.</returns>
    /// <param name="start">Start.</param>
    /// <param name="end">End.</param>
    public bool IsMovableNavigationDirect(Vector2 start, Vector2 end)
    {
        IVector2 s = Map.ToIntPosition(start);
        IVector2 e = Map.ToIntPosition(end);
        // Starts at (-1,-1) and is thrown away, so these overloads only report yes or no, not
        // where the line was blocked.
        var result = new IVector2(-1, -1);
        return IsMovableNavigationDirect(s.x, s.y, e.x, e.y, ref result);
    }

    public bool IsMovableNavigationDirect(Vector3 start, Vector3 end)
    {
        IVector2 s = Map.ToIntPosition((Vector2)start);
        IVector2 e = Map.ToIntPosition((Vector2)end);
        var result = new IVector2(-1, -1);
        return IsMovableNavigationDirect(s.x, s.y, e.x, e.y, ref result);
    }

    /// <summary>
    /// ナビゲーション計算
    /// </summary>
    /// <returns><c>true</c>, if navigation search was ised, <c>false</c> otherwise.</returns>
    /// <param name="x0">X0.</param>
    /// <param name="y0">Y0.</param>
    /// <param name="x1">X1.</param>
    /// <param name="y1">Y1.</param>
    /// <param name="result">Result.</param>
    public bool IsMovableNavigationDirect(int x0, int y0, int x1, int y1, ref IVector2 result)
    {
        var dx = x1 - x0;
        var dy = y1 - y0;

        // Unity's Mathf.Sign returns 1 for zero. When start and end are the same cell, the dx == 0
        // branch therefore checks just that one cell.
        var xSign = (int)Mathf.Sign(dx);
        var ySign = (int)Mathf.Sign(dy);

        if (dx == 0)
        {
            // The stop value y1 + ySign means y1 itself is checked, so both endpoints are included
            // in the test.
            for (int y = y0; y != (y1 + ySign); y += ySign)
            {
                if (GetMapchip(x0, y).IsDismovableChip())
                {
                    result.x = x0;
                    result.y = y;
                    return false;
                }
            }
        }
        else if (dy == 0)
        {
            for (int x = x0; x != x1 + xSign; x += xSign)
            {
                if (GetMapchip(x, y0).IsDismovableChip())
                {
                    result.x = x;
                    result.y = y0;
                    return false;
                }
            }
        }
        else if (Mathf.Abs(dx) > Mathf.Abs(dy))
        {
            // The loop steps one cell along the longer axis and adds the slope to rest. Once rest
            // reaches 0.5, y moves one cell and that new cell is checked at the same x, so every
            // cell stepped through shares an edge with the one before. Trace (0,0) to (4,2), where
            // d = 0.5: check (0,0), step to (0,1); check (1,1); check (2,1), step to (2,2); check
            // (3,2); check (4,2). The line ends exactly on the end cell.
            var rest = 0.0f;
            var d = Mathf.Abs((float)dy / (float)dx);
            var y = y0;

            for (int x = x0; x != (x1 + xSign); x += xSign)
            {
                if (GetMapchip(x, y).IsDismovableChip())
                {
                    result.x = x;
                    result.y = y;
                    return false;
                }

                rest += d;

                // The x != x1 guard stops a step on the last column, which would otherwise move
                // the walk past the end cell.
                if (rest >= 0.5f && x != x1)
                {
                    y += ySign;
                    if (GetMapchip(x, y).IsDismovableChip())
                    {
                        result.x = x;
                        result.y = y;
                        return false;
                    }
                    rest -= 1.0f;
                }
            }
        }
        else
        {
            // This mirrors the branch above with the axes swapped: y is the longer axis and x
            // moves whenever rest reaches 0.5.
            var rest = 0.0f;
            var d = Mathf.Abs((float)dx / (float)dy);
            var x = x0;

            for (int y = y0; y != y1 + ySign; y += ySign)
            {
                if (GetMapchip(x, y).IsDismovableChip())
                {
                    result.x = x;
                    result.y = y;
                    return false;
                }

                rest += d;

                if (rest >= 0.5f && y != y1)
                {
                    x += xSign;
                    if (GetMapchip(x, y).IsDismovableChip())
                    {
                        result.x = x;
                        result.y = y;
                        return false;
                    }
                    rest -= 1.0f;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// ナビゲーション計算
    /// </summary>
    /// <param name="start">Start.</param>
    /// <param name="end">End.</param>
    public bool FindNavigationRoute(Vector3 start, Vector3 end)
    {
        IVector2 s = Map.ToIntPosition((Vector2)start);
        IVector2 e = Map.ToIntPosition((Vector2)end);
        return FindNavigationRoute(s.x, s.y, e.x, e.y);
    }

    public bool FindNavigationRoute(Vector2 start, Vector2 end)
    {
        IVector2 s = Map.ToIntPosition(start);
        IVector2 e = Map.ToIntPosition(end);
        return FindNavigationRoute(s.x, s.y, e.x, e.y);
    }

    /// <summary>
    /// ナビゲーション計算
    /// </summary>
    /// <param name="x0">X0.</param>
    /// <param name="y0">Y0.</param>
    /// <param name="x1">X1.</param>
    /// <param name="y1">Y1.</param>
    private bool FindNavigationRoute(int x0, int y0, int x1, int y1)
    {
        // The path is cleared first, so every early return below also leaves path null instead of
        // a stale route.
        astarAlgorithm.path = null;

        if (astarNodes == null)
        {
            return false;
        }

        // Indices are tested against the node array, which is [x, y], so an off-map start or end
        // returns false instead of throwing.
        if (x0 < 0) return false;
        if (x0 >= astarNodes.GetLength(0)) return false;
        if (y0 < 0) return false;
        if (y0 >= astarNodes.GetLength(1)) return false;

        if (x1 < 0) return false;
        if (x1 >= astarNodes.GetLength(0)) return false;
        if (y1 < 0) return false;
        if (y1 >= astarNodes.GetLength(1)) return false;

        var start = astarNodes[x0, y0];
        var end = astarNodes[x1, y1];

        // Only the goal is tested with isHit. The start cell is not checked here.
        if (mapManager.isHit(new IVector2(end.x, end.y)))
        {
            // ゴールが移動不可能設定されてたら失敗とする。
            return false;
        }

        // 経路探索する。
        astarAlgorithm.FindPath(start, end);

        // A null path after FindPath means no route was found, which is the only failure this
        // method reports after the search runs.
        if (astarAlgorithm.path == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// 描画
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="size">Size.</param>
    void DrawMapTip2D(Vector3 pos, float size, Color color)
    {
        // Halving size makes the square span size in total, centred on pos. The corners are a
        // top-left, b top-right, c bottom-left and d bottom-right.
        size *= 0.5f;

        var a = pos + Vector3.left * size + Vector3.up * size;
        var b = pos + Vector3.right * size + Vector3.up * size;
        var c = pos + Vector3.left * size + Vector3.down * size;
        var d = pos + Vector3.right * size + Vector3.down * size;

        // The lines use whatever Gizmos.color the caller set; DrawTip sets it just before calling
        // here.
        Gizmos.DrawLine(a, b);
        Gizmos.DrawLine(a, c);
        Gizmos.DrawLine(b, d);
        Gizmos.DrawLine(c, d);
    }

    /// <summary>
    /// チップ描画
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    /// <param name="c">C.</param>
    void DrawTip(int x, int y, Color c)
    {
        // Map.Chip.Count acts as "no filter", so the tile is drawn whatever its chip.
        DrawTip(x, y, c, Map.Chip.Count);
    }


    /// <summary>
    /// チップ描画
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    /// <param name="c">C.</param>
    /// <param name="checkType">Check type.</param>
    void DrawTip(int x, int y, Color c, Map.Chip checkType)
    {
        var chip = GetMapchip(x, y);
        if (checkType != Map.Chip.Count)
        {
            if (chip != checkType)
            {
                return;
            }
        }

        var tipsize = 0.5f;
        // Tiles are laid out 0.5 units apart, with y flipped so that row numbers grow downward.
        // The z value rises by 0.1 per chip value, so tiles of different chip types sit at
        // different depths.
        var pos = new Vector3((float)x * tipsize, -(float)y * tipsize, -5.0f + (int)chip * 0.1f);
        pos += Vector3.right * 5.0f;
        pos += Vector3.up * 5.0f;
        Gizmos.color = c;
        DrawMapTip2D(pos, tipsize, Color.green);
    }


        
    /// <summary>
    /// キャラ描画
    /// </summary>
    /// <param name="p">P.</param>
    /// <param name="c">C.</param>
    public void DrawChara(Vector3 p, Color c)
    {
        var tipsize = 0.5f;

        // Each coordinate is divided by 64 and floored, then placed with the same 0.5 spacing,
        // flipped y and (5,5) offset that DrawTip uses.
        var pos = new Vector3(Mathf.FloorToInt(p.x / 64.0f) * tipsize, Mathf.FloorToInt(p.y / 64.0f) * -tipsize, 0.0f);
        pos += Vector3.right * 5.0f;
        pos += Vector3.up * 5.0f;

        var charasize = 0.25f;

        Gizmos.color = c;
        Gizmos.DrawSphere(pos, charasize);
    }


    /// <summary>
    /// 直線経路の描画
    /// </summary>
    /// <param name="start">Start.</param>
    /// <param name="end">End.</param>
    public void DrawNavigationLine(Vector2 start, Vector2 end)
    {
        IVector2 s = Map.ToIntPosition(start);
        IVector2 e = Map.ToIntPosition(end);
        DrawNavigationLine(s.x, s.y, e.x, e.y);
    }

    public void DrawNavigationLine(Vector3 start, Vector3 end)
    {
        IVector2 s = Map.ToIntPosition((Vector2)start);
        IVector2 e = Map.ToIntPosition((Vector2)end);
        DrawNavigationLine(s.x, s.y, e.x, e.y);
    }

    /// <summary>
    /// 直線経路の描画
    /// </summary>
    /// <param name="x0">X0.</param>
    /// <param name="y0">Y0.</param>
    /// <param name="x1">X1.</param>
    /// <param name="y1">Y1.</param>
    void DrawNavigationLine(int x0, int y0, int x1, int y1)
    {
        var dx = x1 - x0;
        var dy = y1 - y0;

        var xSign = (int)Mathf.Sign(dx);
        var ySign = (int)Mathf.Sign(dy);

        // This is the same line walk as IsMovableNavigationDirect, but it draws a single cell per
        // step along the longer axis and has no guard on the last step. The cells drawn can
        // therefore differ from the set of cells checked there.
        if (dx == 0)
        {
            for (int y = y0; y != y1 + ySign; y += ySign)
            {
                DrawTip(x0, y, Color.blue);
            }
        }
        else if (dy == 0)
        {
            for (int x = x0; x != x1 + xSign; x += xSign)
            {
                DrawTip(x, y0, Color.blue);
            }
        }
        else if (Mathf.Abs(dx) > Mathf.Abs(dy))
        {
            var rest = 0.0f;
            var d = Mathf.Abs((float)dy / (float)dx);
            var y = y0;

            for (int x = x0; x != x1 + xSign; x += xSign)
            {
                DrawTip(x, y, Color.blue);

                rest += d;

                if (rest >= 0.5f)
                {
                    y += ySign;
                    rest -= 1.0f;
                }
            }
        }
        else
        {
            var rest = 0.0f;
            var d = Mathf.Abs((float)dx / (float)dy);
            var x = x0;

            for (int y = y0; y != y1 + ySign; y += ySign)
            {
                DrawTip(x, y, Color.blue);

                rest += d;

                if (rest >= 0.5f)
                {
                    x += xSign;
                    rest -= 1.0f;
                }
            }
        }
    }

    /// <summary>
    /// 経路の描画
    /// </summary>
    /// <param name="start">Start.</param>
    /// <param name="end">End.</param>
    public void DrawNavigationRoute(Vector2 start, Vector2 end)
    {
        IVector2 s = Map.ToIntPosition(start);
        IVector2 e = Map.ToIntPosition(end);
        DrawNavigationRoute(s.x, s.y, e.x, e.y);
    }

    public void DrawNavigationRoute(Vector3 start, Vector3 end)
    {
        IVector2 s = Map.ToIntPosition((Vector2)start);
        IVector2 e = Map.ToIntPosition((Vector2)end);
        DrawNavigationRoute(s.x, s.y, e.x, e.y);
    }

    /// <summary>
    /// Unlike FindNavigationRoute, there is no bounds check here, so the coordinates must lie
    /// inside the node array. This method also runs a fresh search, which overwrites the shared
    /// path.
    /// </summary>
    public void DrawNavigationRoute(int x0, int y0, int x1, int y1)
    {
        if (astarNodes == null)
        {
            return;
        }

        var start = astarNodes[x0, y0];
        var end = astarNodes[x1, y1];

        // 経路探索する。
        astarAlgorithm.FindPath(start, end);

        if (astarAlgorithm.path == null)
        {
            return;
        }

        // 前回の経路探索結果を色を変えて描画する。
        foreach (var node in astarAlgorithm.path)
        {
            DrawTip(node.x, node.y, Color.cyan);
        }
    }
    /// <summary>
    /// Edit中描画用
    /// </summary>
    public void OnDrawGizmos()
    {
        // Nothing is drawn until Init has set the map and Manager.inctance exists.
        if (mapManager == null) return;

        if( Manager.inctance == null ) return;

        // マップチップ描画。
        for (int chip = 0; chip < 26; ++chip)
        {
            // Chip 0 is drawn green, chip 1 white and every other chip red.
            var color = Color.red;
            if (chip == 0)
            {
                color = Color.green;
            }
            else if (chip == 1)
            {
                color = Color.white;
            }

            // Because DrawTip filters by chip, each pass draws only the cells whose chip equals
            // the pass number, so each cell whose chip lies in the looped range is drawn once.
            for( int x = 0; x < mapManager.map.GetLength(1); ++x )
            {
                for( int y = 0; y < mapManager.map.GetLength(0); ++y )
                {
                    DrawTip( x, y, color, (Map.Chip)chip );
                }
            }
        }

        // The counter decreases on every call and bit 64 picks the view. Starting from 0, values
        // -1 through -64 have that bit set and draw the route, values -65 through -128 clear it
        // and draw the line, and the pattern repeats every 64 calls.
        _counter--;
        if ( (_counter & 64) == 0 )
        {
            DrawNavigationLine( _x0, _y0, _x1, _y1 );
        }
        else
        {
            if (astarNodes != null)
            {
                DrawNavigationRoute( _x0, _y0, _x1, _y1 );
            }
        }
    }

    /// <summary>
    /// Gizmos描画用
    /// </summary>
    private int _counter = 0;
    /// <summary>
    /// These are the endpoints OnDrawGizmos passes to its line and route drawing; they start at 0.
    /// </summary>
    private int _x0;
    private int _x1;
    private int _y0;
    private int _y1;
}
