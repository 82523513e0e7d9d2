/// <summary>
/// Arena match mode kept in GlobalObject.arenaType. Normal is 0, so a new GlobalObject starts in
/// normal matching until an exhibition match sets Exhibition.
/// </summary>
public enum ArenaMatchingType
{
	Normal,			// 通常対戦
	Exhibition,		// エキシビション
}
