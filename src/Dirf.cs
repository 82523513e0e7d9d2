using UnityEngine;



/// <summary>
/// 16方向
/// </summary>
public static class Dirf
{
    /// <summary>
    /// 方向ベクトル
    /// </summary>
    public static IVector2[] dirVectors = new[]
    {
        new IVector2( 0,  1),  // down
        new IVector2( 1,  0),  // right
        new IVector2( 0, -1),  // up
        new IVector2(-1,  0)   // left
    };

    /// <summary>
    /// 2点間から最も近いDir値を返す
    /// </summary>
    /// <param name="eye">視点となる座標</param>
    /// <param name="target">注視する座標</param>
    /// <returns>Dir.Downが0になる方向値。(0 - 3)</returns>
    public static Dir GetLookAtDir(Vector2 eye, Vector2 target)
    {
        Vector2 d = target - eye;
        return GetDir(d);
    }
    
    /// <summary>
    /// 具象座標間ベクトルから最も近いDir値を返す
    /// </summary>
    /// <param name="d">具象座標間ベクトル</param>
    /// <returns>Dir.Downが0になる方向値。(0 - 3)</returns>
    public static Dir GetDir(Vector2 d)
    {
        // 画面座標系から方向値を求める
        // 上が北、右が東。 東=0 , 北=π/2 , 西=±π 南=-π/2
        float angle = Mathf.Atan2(-d.y, d.x);

        // 4分割に変換　※45度ずらし
        int dir = Mathf.FloorToInt((angle - (0.25f * Mathf.PI)) / (0.5f * Mathf.PI)) + 2 & 0x3;
        return (Dir)dir;
    }

    /// <summary>
    /// 2点間から最も近いDir16値を返す
    /// </summary>
    /// <param name="eye">視点となる座標</param>
    /// <param name="target">注視する座標</param>
    /// <returns>Dir.Downが(-PI/4〜PI/4)になる方向値。(0 - 65535)</returns>
    public static Dir16 GetLookAtDir16(Vector2 eye, Vector2 target)
    {
        Vector2 d = target - eye;
        return GetDir16(d);
    }

    /// <summary>
    /// 具象座標間ベクトルから最も近いDir16値を返す
    /// </summary>
    /// <param name="d">具象座標間ベクトル</param>
    /// <returns>Dir.Downが(-PI/4〜PI/4)になる方向値。(0 - 65535)</returns>
    public static Dir16 GetDir16(Vector2 d)
    {
        // 画面座標系から方向値を求める
        float angle = Mathf.Atan2(-d.y, d.x);
        // 0 - 65535の範囲に変換
        int dir = Mathf.FloorToInt((angle / (2.0f * Mathf.PI)) * 65536 + 16384) & 65535;
        return (Dir16)dir;
    }

    /// <summary>
    /// Dir.Down = 0  が (プラス方向)
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    public static Dir16 DirToDir16(Dir dir)
    {
        switch(dir)
        {
            case Dir.Down:  return Dir16.Down;
            case Dir.Right: return Dir16.Right;
            case Dir.Up:    return Dir16.Up;
            case Dir.Left:  return Dir16.Left;
        }
        
        // Unknown values fall back to Down.
        return Dir16.Down;
    }

    /// <summary>
    /// 16方向( + xy軸)を0-3の4方向( + )に変換
    /// </summary>
    /// <param name="dir16"></param>
    /// <returns></returns>
    public static Dir Dir16ToDir(Dir16 dir16)
    {
        // Adding 0x2000 (one eighth turn) rounds to the nearest quarter; >>14 gives 0..3.
        return (Dir)(((uint)dir16 + 0x2000) >> 14 & 3);
    }

    public static Dir16 WayToDir16(int way)
    {
        Dir16[] table = new Dir16[]
        {
            Dir16.Down,
            Dir16.DownLeft,
            
            Dir16.Down,
            Dir16.DownRight,
            
            Dir16.Left,
            Dir16.Down,
            
            Dir16.Right,
            Dir16.UpLeft,
            
            Dir16.Up,
            Dir16.UpRight
        };

        // Out-of-range indexes return Down.
        return (way < 0 || way >= table.Length) ? Dir16.Down : table[way];
    }
}
