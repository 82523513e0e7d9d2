/// <summary>
/// Only Map.Chip.Wall is impassable; any other value, including new ones, counts as movable.
/// </summary>
internal static class ChipExt
{
    public static bool IsMovableChip( this Map.Chip chip )
    {
        switch ( chip )
        {
        case Map.Chip.Wall: return false;
        default: return true;
        }
    }

    public static bool IsDismovableChip( this Map.Chip chip )
    {
        return !IsMovableChip( chip );
    }
}
