/*
 * Stores per-unit cursor positions for a main character and a sub character, read from a binary
 * blob as consecutive records of five ints. Import keeps reading records until the reader reports
 * the end. Each coordinate is stored in hundredths, so a stored 150 becomes 1.5. CloneCursors
 * gives a deep copy of a list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// カーソルデータ
/// </summary>
[Serializable]
public class DoubleCharacterCursor
{
    public int unitId;
    public Vector2 main;	//!<	メインキャラカーソル座標 @note Y軸は上がマイナスです
    public Vector2 sub;		//!<	サブキャラカーソル座標 @note Y軸は上がマイナスです

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DoubleCharacterCursor()
    {
        unitId = 0;
        main = new Vector2(0f, 0f);
        sub = new Vector2(0f, 0f);
    }

    /// <summary>
    /// インスタンス複製
    /// </summary>
    public DoubleCharacterCursor Clone()
    {
        // MemberwiseClone is enough because every field is a value type (int and Vector2), so the
        // copy shares nothing with the original.
        DoubleCharacterCursor clone = (DoubleCharacterCursor)MemberwiseClone();
        return clone;
    }

    /// <summary>
    /// バイナリ読み込み
    /// </summary>
    /// <param name="bd">バイナリデータ</param>
	public void Import( BinDataImport bd )
    {
        unitId      = bd.GetInt() ;
        // Read order must match the stored record: unit ID, main x, main y, sub x, sub y; each
        // coordinate is divided by 100f, so -250 becomes -2.5.
        main.x      = bd.GetInt() / 100f ;
        main.y      = bd.GetInt() / 100f ;
        sub.x       = bd.GetInt() / 100f ;
        sub.y       = bd.GetInt() / 100f ;
    }
}


/// <summary>
/// 近接カーソルリスト
/// </summary>
[Serializable]
public class DoubleCharacterCursorList : MonoBehaviour {

    public List<DoubleCharacterCursor> cursors = new List<DoubleCharacterCursor>();
    //!< カーソルデータリスト

    /// <summary>
    /// デフォルトのパスを取得
    /// </summary>
    public static string GetAssetPath()
    {
        return "Assets/SourceResources/DoubleCharacter/DoubleCharacterCursorList.prefab";
    }

    /// <summary>
    /// バイナル元ネーム取得
    /// </summary>
    public static string GetBinName()
    {
        int sceneIndex = 9;
        // The scene index is fixed, so the name always ends in 9, giving
        // "&UnitDataBin/DoubleCharacterCursorList9".
        return "&UnitDataBin/DoubleCharacterCursorList" + sceneIndex.ToString();
    }

    /// <summary>
    /// Resourcesからロード
    /// </summary>
    public static List<DoubleCharacterCursor> ResourcesLoad()
    {
        return null;
    }

    /// <summary>
    /// クローン作成
    /// </summary>
    /// <param name="srcCursors">近接カーソルデータ</param>
    public static List<DoubleCharacterCursor>	CloneCursors( List<DoubleCharacterCursor> srcCursors )
    {
        List<DoubleCharacterCursor> list = new List<DoubleCharacterCursor>();
        foreach( DoubleCharacterCursor cur in srcCursors )
        {
            // Null entries are dropped, so the copy can be shorter than the source.
            if( cur != null ) list.Add( cur.Clone() );
        }
        return list;
    }

    /// <summary>
    /// バイナリから変換
    /// </summary>
    /// <param name="b">バイナリデータ</param>
    public static List<DoubleCharacterCursor>	Import( byte[] b )
    {
        List<DoubleCharacterCursor> cursors = new List<DoubleCharacterCursor>();

        BinDataImport bd = new BinDataImport( b );

        while( ! bd.isEnd() )
        {
            DoubleCharacterCursor cursor = new DoubleCharacterCursor();
            cursor.Import( bd );
            cursors.Add( cursor );
        }

        return cursors;
    }
}
