/*
 * Compresses bytes with a small LZ-style scheme and reverses it. Encode counts byte frequencies to
 * pick an escape value, writes it as the first output byte, then emits literals, the escape plus 0
 * for a literal escape byte, or the escape plus distance and length for repeats of 4 to 255 bytes
 * found up to 255 bytes back. Decode reads the escape from byte 0 and rebuilds the data from these
 * three forms.
 */
using System.Collections.Generic;

/// <summary>
/// 簡易deflate圧縮
/// </summary>
public static class Deflate
{
    /// <summary>
    /// 解凍
    /// </summary>
    /// <param name="src"></param>
    /// <returns></returns>
    static public byte[] Decode(byte[] src)
    {
        var buf = new List<byte>(src.Length * 4);
        byte marker = src[0];
        for (int i = 1; i < src.Length; i++)
        {
            byte b0 = src[i];
            if (b0 == marker)
            {
                // Input must be well formed, since an escape byte needs one or two bytes after it;
                // an empty array already fails at src[0].
                byte b1 = src[i + 1];
                // Encode never emits distance 0 as a back-reference, so 0 here marks a literal
                // escape byte.
                if (b1 == 0)
                {
                    buf.Add(marker);
                    i += 1;
                }
                else
                {
                    byte b2 = src[i + 2];
                    int s = buf.Count - b1;
                    for (int j = 0; j < b2; j++)
                    {
                        // Copies one byte at a time from the growing buffer, so a length larger
                        // than the distance repeats a run: after "ab", distance 2 and length 6
                        // append "ababab".
                        buf.Add(buf[s++]);
                    }
                    i += 2;
                }
            }
            else
            {
                buf.Add(b0);
            }
        }
        return buf.ToArray();
    }

    /// <summary>
    /// 圧縮
    /// </summary>
    /// <param name="src"></param>
    /// <returns></returns>
    static public byte[] Encode(byte[] src)
    {
        var buf = new List<byte>(src.Length);
        var count = new int[256];
        for (int i = 0; i < src.Length; i++)
        {
            count[src[i]]++;
        }
        // Stays 0 if byte 0 never occurs; otherwise takes the least frequent value, keeping the
        // lowest on ties and stopping at the first unused value.
        int marker = 0;
        if (count[marker] > 0)
        {
            for (int i = 1; i < 256; i++)
            {
                if (count[i] < count[marker])
                {
                    marker = i;
                    if (count[marker] == 0)
                        break;
                }
            }
        }
        buf.Add((byte)marker);
        for (int i = 0; i < src.Length; i++)
        {
            int len = 0;
            int srcOffset = 0;
            // A strictly longer match replaces the best, so ties keep the shortest distance; a
            // match may run into the bytes being encoded, which the overlapping copy in Decode
            // reproduces.
            for (int j = 1; j < 256; j++)
            {
                int index = i - j;
                if (index < 0)
                {
                    continue;
                }
                int matchCount = 0;
                for (int k = 0; k < 255; k++)
                {
                    if (i + k >= src.Length)
                    {
                        break;
                    }
                    if (src[index + k] == src[i + k])
                    {
                        matchCount++;
                    }
                    else
                    {
                        break;
                    }
                }
                if (matchCount > len)
                {
                    len = matchCount;
                    srcOffset = j;
                }
            }
            // Shorter matches would cost as much as the three-byte reference, so they stay
            // literal; i moves len-1 here plus one in the loop.
            if (len > 3)
            {
                buf.Add((byte)marker);
                buf.Add((byte)srcOffset);
                buf.Add((byte)len);
                i += len - 1;
            }
            else if (src[i] == marker)
            {
                buf.Add((byte)marker);
                buf.Add(0);
            }
            else
            {
                buf.Add(src[i]);
            }
        }
        return buf.ToArray();
    }
}
