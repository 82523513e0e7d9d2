/*
 * Holds sort and filter choices: a selected sort index, an order flag and four bitmasks for type,
 * attribute, rarity and double filters. Filter values map to bits starting at bit 1, so bit 0 is
 * never part of a full mask. The private *All properties build each full mask from HomeSortPanel's
 * MAX_* counts, and the IsFilter* checks compare against it. Being a struct, it is copied on
 * assignment, so a copy can be edited and handed back whole.
 */
#region DataHomeSortFilter

public struct DataHomeSortFilter
{
    public int CurrentSelect { get; set; }
    public bool CurrentOrderReverse { get; set; }
    public int BitType { get; set; }
    public int BitAttr { get; set; }
    public int BitRare { get; set; }
    public int BitDouble { get; set; }

    /// <summary>
    /// True when any mask differs from its full set, including a mask cleared to zero.
    /// </summary>
    public bool IsAnyFilter()
    {
        return IsFilterType() || IsFilterAttr() || IsFilterRare() ||
            IsFilterDouble();
    }

    public bool IsFilterType()
    {
        return BitType != BitTypeAll;
    }

    public bool IsFilterAttr()
    {
        return BitAttr != BitAttrAll;
    }

    public bool IsFilterRare()
    {
        return BitRare != BitRareAll;
    }

    public bool IsFilterDouble()
    {
        return BitDouble != BitDoubleAll;
    }

    public void SelectAll()
    {
        BitType = BitTypeAll;
        BitAttr = BitAttrAll;
        BitRare = BitRareAll;
        BitDouble = BitDoubleAll;
    }

    public void ClearAll()
    {
        BitType = 0;
        BitAttr = 0;
        BitRare = 0;
        BitDouble = 0;
    }

    public void ClearBitType()
    {
        BitType = 0;
    }

    public void ClearBitAttr()
    {
        BitAttr = 0;
    }

    public void ClearBitRare()
    {
        BitRare = 0;
    }

    public void ClearBitDouble()
    {
        BitDouble = 0;
    }

    public void SetBitType(int type)
    {
        // The shift count is masked to 0..31, so type 33 sets bit 1, the same as type 1.
        BitType |= (1 << (type & 31));
    }

    public void SetBitAttr(int attr)
    {
        BitAttr |= (1 << (attr & 31));
    }

    public void SetBitRare(int rare)
    {
        BitRare |= 1 << (rare & 31);
    }

    public void SetBitDouble(int bit)
    {
        BitDouble |= (1 << (bit & 31));
    }

    private int BitTypeAll
    {
        get
        {
            var value = 0;

            // Sets bits 1 to MAX_TYPE; with MAX_TYPE 9 that is bits 1..9, value 1022.
            for (var i = 0; i < HomeSortPanel.MAX_TYPE; ++i)
                value |= 1 << ((i + 1) & 31);

            return value;
        }
    }

    private int BitAttrAll
    {
        get
        {
            var value = 0;

            for (var i = 0; i < HomeSortPanel.MAX_ATTR; ++i)
                value |= 1 << ((i + 1) & 31);

            return value;
        }
    }

    private int BitRareAll
    {
        get
        {
            var value = 0;

            for (var i = 0; i < HomeSortPanel.MAX_RARE; ++i)
                value |= 1 << ((i + 1) & 31);

            return value;
        }
    }

    private int BitDoubleAll
    {
        get
        {
            var value = 0;

            // MAX_DOUBLE is 0, so this loop never runs and the full double mask is 0;
            // IsFilterDouble is then true whenever any double bit is set.
            for (var i = 0; i < HomeSortPanel.MAX_DOUBLE; ++i)
                value |= 1 << ((i + 1) & 31);

            return value;
        }
    }
}

#endregion
