using System.Collections.Generic;
using System.Text;
using Xunit;

// Master data as the client reads it: ObfuscatedText (the client's own encoder as the writer), the
// dungeon table read from it, and the skill sheet import.
public class MasterDataTests
{
	[Fact]
	public void ObfuscatedTextCarriesItsSeedAndDecodesBack()
	{
		string text = "{\"a\":\"ダンジョン\"}" + new string('x', 500);
		byte[] bin = ObfuscatedText.Encode(text, 0x12345678u);
		// The first four bytes hold the seed with its low byte first.
		Assert.Equal(new byte[] { 0x78, 0x56, 0x34, 0x12 }, bin[..4]);
		// The 500 'x' characters let the test require output shorter than the UTF-8 input.
		Assert.True(bin.Length < Encoding.UTF8.GetByteCount(text));
		Assert.Equal(text, ObfuscatedText.Decode(bin));
		// A seed one higher gives different bytes after the four-byte seed.
		Assert.NotEqual(bin[4..], ObfuscatedText.Encode(text, 0x12345679u)[4..]);
	}

	[Fact]
	public void ObfuscatedStringUsesTheLettersAToPAsDigits()
	{
		string s = ObfuscatedText.EncodeToString("milestone 42");
		// Only the sixteen letters A to P may appear.
		Assert.Matches("^[A-P]+$", s);
		Assert.Equal("milestone 42", ObfuscatedText.DecodeToString(s));
	}

	static DungeonInfo Dungeons()
	{
		// Group 0 holds dungeon 1 (stages 11 to 14, onlyOnce) and dungeon 2 (stage 21); group 1
		// holds dungeon 3 (stages 31, 32).
		string json = "{\"dungeons\":[{\"dungeonList\":[{\"id\":1,\"stageList\":[11,12,13,14],\"onlyOnce\":true},{\"id\":2,\"stageList\":[21]}]},{\"dungeonList\":[{\"id\":3,\"stageList\":[31,32]}]}]}";
		return ObfuscatedText.Decode(ObfuscatedText.Encode(json, 7u)).JsonToObject<DungeonInfo>();
	}

	[Fact]
	public void DungeonTableClampsIndicesToTheLoadedLists()
	{
		var d = Dungeons();
		// Stage index 10 clamps to the last stage, 14.
		Assert.Equal(14, d.GetStageId(0, 0, 10));
		// Dungeon 5 clamps to dungeon 2 and stage -1 to its first stage, 21.
		Assert.Equal(21, d.GetStageId(0, 5, -1));
		Assert.Equal(32, d.GetStageId(1, 0, 1));
		// Index -3 clamps to dungeon 1, which is onlyOnce; dungeon 2 has no flag.
		Assert.True(d.IsOnlyOnce(0, -3));
		Assert.False(d.IsOnlyOnce(0, 1));
	}

	[Fact]
	public void DungeonTypesBeyondTheLoadedListsAreClosed()
	{
		var d = Dungeons();
		Assert.True(d.IsOpen(DungeonInfo.Type.Heroic));
		Assert.False(d.IsOpen(DungeonInfo.Type.Events));
		Assert.False(d.GetDungeonLimited(0, 0).IsLimited());
		var ev = new DungeonData { EventId = 1203 };
		// EventId 1203 splits into ev_main 12 and ev_sub 3.
		Assert.Equal(12, ev.ev_main);
		Assert.Equal(3, ev.ev_sub);
	}

	[Fact]
	public void SkillSheetReadsColumnsByTitleAndSkipsBlankRows()
	{
		// The unknown column and the extra trailing field are ignored, and the blank line is
		// skipped. Row 8's "bad" execPoint reads as 0, and its coopRate[3] is 500 with no column
		// for it.
		var list = SkillList.Import("id\tnameJP\texecPoint\tcoopRate2\tunknown\r\n7\t斬撃\t12\t450\tz\textra\n\n8\tname\tbad\n");
		Assert.Equal(2, list.Count);
		Assert.Equal(7, list[0].id);
		Assert.Equal("斬撃", list[0].nameJP);
		Assert.Equal(12, list[0].execPoint);
		Assert.Equal(450, list[0].coopRate[2]);
		Assert.Equal(0, list[1].execPoint);
		Assert.Equal(500, list[1].coopRate[3]);
	}

	[Fact]
	public void CrystalMixCopyKeepsTheLoadedMoneyRatio()
	{
		CrystalMix mix = "{\"jennyRatio\":20}".JsonToObject<CrystalMix>();
		mix[1][2] = 150;
		CrystalMix copy = mix.Clone();
		Assert.Equal(20, copy.jennyRatio);
		Assert.Equal(150, copy[1][2]);
	}

	class Counts : DictionaryToMember
	{
		public Dictionary<string, int> counts;
	}

	[Fact]
	public void DictionaryMemberTakesTheParsedValuesInItsOwnType()
	{
		// The inner values are plain objects, so CreateInstance must convert them to ints.
		var dic = new Dictionary<string, object> { { "counts", new Dictionary<string, object> { { "slime", 3 } } } };
		Counts c = DictionaryToMember.CreateInstance<Counts>(dic);
		Assert.Equal(3, c.counts["slime"]);
	}
}
