/*
 * Turns text or bytes into a reversible masked form. Data is compressed with Deflate, then each
 * byte is XORed with the low byte of successive RandomMT outputs from a 32-bit seed; the seed is
 * stored little-endian in the first four bytes so decoding can replay the same sequence. Seeds
 * come from Rnd by default, so repeated encodes of the same input differ. The string forms write
 * each byte as two letters from A to P.
 */
using System.Collections.Generic;
using System.Text;
using Utility;

public static class ObfuscatedText
{
    static public byte[] Encode(string srcText)
    {
        // Two values are joined as the low and high 16 bits of the seed.
        uint seed = (uint)(Rnd.Range(0, 65536) | (Rnd.Range(0, 65536) << 16));
        return Encode(srcText, seed);
    }

    static public byte[] EncodeFromBin(byte[] srcBytes)
    {
        uint seed = (uint)(Rnd.Range(0, 65536) | (Rnd.Range(0, 65536) << 16));
        return EncodeFromBin(srcBytes, seed);
    }

    static public byte[] Encode(string srcText, uint seed)
    {
        var srcBytes = Encoding.UTF8.GetBytes(srcText);
        return EncodeFromBin(srcBytes, seed);
    }

    static public byte[] EncodeFromBin(byte[] srcBytes, uint seed)
    {
        srcBytes = Deflate.Encode(srcBytes);

        List<byte> buf = new List<byte>(srcBytes.Length + 4);
        var rnd = new RandomMT(seed);

        // The seed is stored low byte first; DecodeToBin reads it back in the same order.
        buf.Add((byte)(seed >> 0));
        buf.Add((byte)(seed >> 8));
        buf.Add((byte)(seed >> 16));
        buf.Add((byte)(seed >> 24));

        for (int i = 0; i < srcBytes.Length; i++)
        {
            // Encoder and decoder must draw exactly one value per byte in the same order; the byte
            // cast keeps only the low eight bits of the XOR.
            var rand = rnd.Next();
            buf.Add((byte)(srcBytes[i] ^ rand));
        }

        return buf.ToArray();
    }

    static public string Decode(byte[] srcBytes)
    {
        return Encoding.UTF8.GetString(DecodeToBin(srcBytes));
    }

    static public byte[] DecodeToBin(byte[] srcBytes)
    {
        // Needs at least the four seed bytes; a shorter array throws.
        List<byte> buf = new List<byte>(srcBytes.Length - 4);

        uint seed = (uint)srcBytes[0] | (uint)(srcBytes[1] << 8) | (uint)(srcBytes[2] << 16) | (uint)(srcBytes[3] << 24);
        var rnd = new RandomMT(seed);

        int i;
        for (i = 4; i < srcBytes.Length; i++)
        {
            var rand = rnd.Next();
            buf.Add((byte)(srcBytes[i] ^ rand));
        }

        var dec = buf.ToArray();
        // Decompression comes after unmasking, the reverse of the encode order.
        dec = Deflate.Decode(dec);
        return dec;
    }

    /// <summary>
    /// Each nibble indexes this table: byte 0x3C becomes 'D' (3) then 'M' (12).
    /// </summary>
    private const string hex = "ABCDEFGHIJKLMNOP";
    static public string EncodeToString(string srcText)
    {
        var bin = Encode(srcText);

        var sb = new StringBuilder(bin.Length * 2);
        foreach (var b in bin)
        {
            sb.Append(hex[(b >> 4) & 15]);
            sb.Append(hex[(b >> 0) & 15]);
        }

        return sb.ToString();
    }

    static public string DecodeToString(string srcText)
    {
        // An odd trailing character is ignored, since the length is halved with integer division.
        var src = new byte[srcText.Length / 2];
        for (int i = 0; i < src.Length; i++)
        {
            src[i] = (byte)(hex.IndexOf(srcText[i * 2 + 0]) * 16 + hex.IndexOf(srcText[i * 2 + 1]));
        }
        return Decode(src);
    }
}
