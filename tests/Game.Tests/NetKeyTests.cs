using System.Collections.Generic;
using Xunit;

public class NetKeyTests
{
	[Fact]
	public void MakeKeyIsTheCrc32OfTheSortedParameters()
	{
		var param = new Dictionary<string, string> { { "uid", "7" }, { "akey", "abc" } };
		// CRC-32 of "akey=abcuid=7": the keys sorted, each as key=value, high byte first.
		Assert.Equal("15EFE794", AppNet.MakeKey(param));
	}
}
