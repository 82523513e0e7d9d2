/*
 * Holds crystal-merge ratios: one jennyRatio value and eight rows of five experience ratios. Clone
 * rebuilds every row, so edits to the copy leave the source untouched.
 */
using System;


/// <summary>
/// クリスタル合成時取得のデータクラス
/// </summary>
[Serializable]
public class CrystalExpRatio
{
    public int[] ratio = new int[5];

    public CrystalExpRatio() { }
    
    public CrystalExpRatio( CrystalExpRatio exp)
    {
        // Copies five slots by index, so the source must expose at least five entries or its
        // indexer throws.
        for (int i = 0; i < ratio.Length; i++)
        {
            ratio[i] = exp[i];
        }
    }

    public int this[int indexer]
    {
        get{ return ratio[indexer];}
        set{ ratio[indexer] = value;}
    }
}


[Serializable]    
public class CrystalMix
{
    public int jennyRatio = 1000;
    public CrystalExpRatio[] expRatio = new CrystalExpRatio[8];

    public CrystalMix()
    {
        for (int i = 0; i < 8; i++)
        {
            this.expRatio[i] = new CrystalExpRatio();
        }
    }

    public CrystalMix Clone()
    {
        CrystalMix data = new CrystalMix();
        data.jennyRatio = jennyRatio;
        
        for (int i = 0; i < data.expRatio.Length; i++)
        {
            // Each row the constructor built is replaced with a fresh copy of the matching source
            // row.
            data.expRatio[i] = new CrystalExpRatio(this[i]);
        }
        return data;
    }
    
    
    public CrystalExpRatio this[int indexer]
    {
        get{ return expRatio[indexer];}
        set{ expRatio[indexer] = value;}
    }
    
}
