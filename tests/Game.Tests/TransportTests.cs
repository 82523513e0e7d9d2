/*
 * Checks request building in Net.PostParam and response reading in Net against GameServer.Crypto,
 * keyed from GAME_CRYPT_KEY and GAME_CRYPT_IV. Form turns requests back into a name-value map, and
 * each value is decrypted on its own. Answers are written to a temp file that Probe hands to Net's
 * private www, so JsonToObject reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine;
using Xunit;

// Client–server transport: Net.PostParam signing and value encryption, and the response decryption,
// with the server stand-in's Crypto as the peer holding the same test key.
public class TransportTests
{
	/// <summary>
	/// Built once at class init, so the environment must hold the key and IV before any test here
	/// runs.
	/// </summary>
	static readonly GameServer.Crypto Server = new GameServer.Crypto(Environment.GetEnvironmentVariable("GAME_CRYPT_KEY"), Environment.GetEnvironmentVariable("GAME_CRYPT_IV"));

	/// <summary>
	/// Splits the form body on '&amp;' and '=' and URL-decodes both sides, so tests compare plain
	/// strings.
	/// </summary>
	static Dictionary<string, string> Form(Net.PostParam p, string ckey, bool encrypt)
	{
		string body = Encoding.UTF8.GetString(p.CreateWWWForm(ckey, encrypt).data);
		return body.Split('&').Select(f => f.Split('=')).ToDictionary(f => WebUtility.UrlDecode(f[0]), f => WebUtility.UrlDecode(f[1]));
	}

	[Fact]
	public void PostParamAddsTheTypeAndSignsItInTheKey()
	{
		var p = new Net.PostParam("u", new Dictionary<string, string> { { "uid", "7" }, { "key", "stale" } });
		// The passed "stale" key is replaced: the constructor adds the type field and a key equal
		// to MakeKey over the whole list.
		Assert.Equal("5tw", p.paramList["type"]);
		Assert.Equal(GameServer.Crypto.MakeKey(p.paramList), p.paramList["key"]);
	}

	[Fact]
	public void EncryptedFormValuesDecryptAtTheServerAndTheConsumeKeyIsSigned()
	{
		var p = new Net.PostParam("u", new Dictionary<string, string> { { "akey", "A1" }, { "name", "ユーザー名とても長い名前です" }, { "key", "" } });
		var sent = Form(p, "CK-9", true);
		// Every value is encrypted, consume_key and key included. After decryption the key equals
		// MakeKey of the plain values, so the signature covers consume_key.
		var plain = sent.ToDictionary(kv => kv.Key, kv => Server.Decrypt(kv.Value));
		Assert.Equal("ユーザー名とても長い名前です", plain["name"]);
		Assert.Equal("CK-9", plain["consume_key"]);
		Assert.Equal(GameServer.Crypto.MakeKey(plain), plain["key"]);
	}

	[Fact]
	public void ConsumeKeyIsAddedOnlyToAkeyRequestsAndNeverReplaced()
	{
		// Without akey, no consume_key is added; an existing consume_key is kept as sent.
		var noAkey = Form(new Net.PostParam("u", new Dictionary<string, string> { { "uid", "1" } }), "CK", false);
		Assert.False(noAkey.ContainsKey("consume_key"));
		var own = Form(new Net.PostParam("u", new Dictionary<string, string> { { "akey", "a" }, { "consume_key", "mine" } }), "CK", false);
		Assert.Equal("mine", own["consume_key"]);
	}

	[Fact]
	public void NullValueIsSentEmpty()
	{
		// A null value goes out as an empty field, even with encryption on.
		var sent = Form(new Net.PostParam("u", new Dictionary<string, string> { { "x", null } }), "", true);
		Assert.Equal("", sent["x"]);
	}

	/// <summary>
	/// Load writes the text to a temp file and sets Net's private www to a WWW on its file URI. It
	/// then polls up to 500 × 10 ms = 5 s for completion.
	/// </summary>
	class Probe : Net
	{
		public void Load(string text)
		{
			string file = Path.Combine(Path.GetTempPath(), "net-" + Guid.NewGuid() + ".txt");
			File.WriteAllText(file, text);
			var www = new WWW(new Uri(file).AbsoluteUri);
			typeof(Net).GetField("www", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, www);
			for (int i = 0; i < 500 && !www.isDone; i++) System.Threading.Thread.Sleep(10);
		}
	}

	static Probe Answer(string text)
	{
		var net = new GameObject().AddComponent<Probe>();
		net.Load(text);
		return net;
	}

	[Fact]
	public void QuotedEncryptedAnswerIsDecryptedAndRead()
	{
		// An answer wrapped in single quotes is still decrypted.
		var res = Answer("'" + Server.Encrypt("{\"res\":5,\"name\":\"x\"}") + "'").JsonToObject<ResBase>();
		Assert.Equal(5, res.res);
	}

	[Fact]
	public void LongEncryptedAnswerIsReadWhole()
	{
		// 3000 quoted names make an answer many cipher blocks long.
		string names = string.Join(",", Enumerable.Range(0, 3000).Select(i => "\"n" + i + "\""));
		var res = Answer(Server.Encrypt("{\"res\":3,\"list\":[" + names + "]}")).JsonToObject<ResBase>();
		Assert.NotNull(res);
		Assert.Equal(3, res.res);
	}

	[Fact]
	public void UndecryptableAnswerGivesNullNotAnException()
	{
		Assert.Null(Answer("not base64 !").JsonToObject<ResBase>());
		// Unreadable input gives null, while JsonToObject(false) parses plain JSON without
		// decrypting.
		Assert.Equal(4, Answer("{\"res\":4}").JsonToObject<ResBase>(false).res);
	}

	[Fact]
	public void PlaceholderKeyIsRefused()
	{
		// This key and IV pair makes EncryptRJ128 throw ArgumentException instead of encrypting.
		Assert.ThrowsAny<ArgumentException>(() => GameStateXML.EncryptRJ128("x", "YOUR_CRYPT_KEY", "YOUR_CRYPT_IV"));
	}
}
