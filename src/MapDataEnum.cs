/// <summary>
/// Holds the map constant 6; as a const it is compiled into each caller, so changing it needs the
/// callers rebuilt.
/// </summary>
public static class MapDataEnum
{
	public const int NumberOfDeployFloorPens = 6;
}
