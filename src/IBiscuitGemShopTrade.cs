/// <summary>
/// One biscuit gem trade entry: ids, three gem counts, trade limit, title, and icons indexed by gem
/// type.
/// </summary>
public interface IBiscuitGemShopTrade
{
	int SeqId { get; }

	int Index { get; }

	int NormalGem { get; }

	int RareGem { get; }

	int SpGem { get; }

	int MaxTrade { get; }

	BiscuitGemIcon this[HomeCRL.BiscuitGemType indexer] { get; }

	string Title { get; }
}
