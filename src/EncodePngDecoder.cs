/*
 * Loads an image stored behind a custom header. The first big-endian int gives the header length,
 * the header holds a texture format at offset 12, and the rest is an ordinary PNG or JPEG stream
 * handed to Texture2D.LoadImage. DecodeHeader and Union describe that header as eight 4-byte
 * entries written big-endian, and the helpers read big-endian ints and PNG header fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

/// <summary>
/// PNGデコーダー -> EncoderPNGでエンコードした拡張PNG(ついでにJpegもデコード出来るように汎用性を上げておく)
/// </summary>
public static class EncodePngDecoder
{
    /// <summary>
    /// Byte counts of the PNG signature and IHDR fields, used to step from the end of the custom
    /// header to the width field.
    /// </summary>
    private const int SIZE_SIGNATURE = 8;
    private const int SIZE_IHDR = 25;
    private const int SIZE_IHDR_CHUNK = 4;
    private const int SIZE_IHDR_CODE = 4;
    private const int SIZE_IHDR_WIDTH = 4;
    private const int SIZE_IHDR_HEIGHT = 4;
    private const int SIZE_IHDR_DEPTH = 1;
    private const int SIZE_IHDR_COLOR = 1;
    private const int SIZE_BUFFER = 8;
    private const int VERSION = 1;

    /// <summary>
    /// Index of each 4-byte entry in the header buffer; eight entries make a 32-byte header.
    /// </summary>
    public enum Header
    {
        Size = 0,   // ヘッダを含めた総量
        Code,       // 文字コード（4文字）IHDR -> HHDH:（PNG拡張ヘッダ）に変更している
        Version,    // バージョン情報
        Format,     // フォーマットを12bytesにわけて格納してしまいそうな勢い
        Padding_1,
        Padding_2,
        Padding_3,
        Padding_4
    }

    /// <summary>
    /// All fields overlay the same four bytes, so writing bytes, chars or shorts changes int0, and
    /// the other way round.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct Union
    {
        [FieldOffset(0)]
        public int int0;  

        [FieldOffset(0)]
        public byte byte0;

        [FieldOffset(1)]
        public byte byte1;

        [FieldOffset(2)]
        public byte byte2;

        [FieldOffset(3)]
        public byte byte3;

        [FieldOffset(0)]
        public char char0;

        [FieldOffset(2)]
        public char char1;

        [FieldOffset(0)]
        public short short0;

        [FieldOffset(2)]
        public short short1;

        public byte[] WriteData
        {
            get
            {
                // BitConverter emits machine byte order, so on little-endian machines the reversal
                // yields big-endian bytes, which ReadInt reverses back when decoding.
                var swap = BitConverter.GetBytes(int0);
                Array.Reverse(swap);
                return swap;
            }
        }
    }

    public struct DecodeHeader
    {
        public Union[] m_Buffer;

        public DecodeHeader(TextureFormat textureFormat)
        {
            m_Buffer = new Union[SIZE_BUFFER];

            // m_Buffer is assigned first, so GetSize sees eight entries and stores 32; the padding
            // entries keep their default zero.
            m_Buffer[(int)Header.Size].int0 = GetSize();
            
            var ascii = Encoding.ASCII.GetBytes("HHDH");
            m_Buffer[(int)Header.Code].byte0 = ascii[0];
            m_Buffer[(int)Header.Code].byte1 = ascii[1];
            m_Buffer[(int)Header.Code].byte2 = ascii[2];
            m_Buffer[(int)Header.Code].byte3 = ascii[3];

            m_Buffer[(int)Header.Version].short0 = VERSION;

            m_Buffer[(int)Header.Format].int0 = (int)textureFormat;
        }

        public int GetSize()
        {
            const int SIZE_UNION = 4;
            return SIZE_UNION * m_Buffer.Length;
        }

        public Union this[Header indexer]
        {
            get { return m_Buffer[(int)indexer]; }
        }
    }

    public static Texture2D Decode(TextAsset textAsset)
    {
        if (textAsset == null) return null;

        var bytes = textAsset.bytes;

        // The stored header size is also the offset where the image data begins.
        var size = ReadInt(bytes, 0);

        var index = 0;
        const int SIZE_INT = 4;

        // 拡張ヘッダからフォーマットを取得する
        index += SIZE_INT;
        index += SIZE_INT;
        index += SIZE_INT;
        TextureFormat textureFormat = (TextureFormat)ReadInt(bytes, index);

        // IHDRの格納場所を割り出して、サイズをパースする
        index = size + SIZE_SIGNATURE;
        // After the 8-byte signature and the IHDR length and type fields, width starts at size +
        // 16, followed by height, bit depth and color type.
        index += SIZE_IHDR_CHUNK;
        index += SIZE_IHDR_CODE;

        int width = ReadInt(bytes, index);
        index += SIZE_INT;

        int height = ReadInt(bytes, index);
        index += SIZE_INT;

        var depth = bytes[index];
        index += SIZE_IHDR_DEPTH;

        var color = bytes[index];

        // LoadImage replaces the size and format given here with those of the image data.
        var newTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);

        var length = textAsset.bytes.Length - size;
        var newBytes = new byte[length];
        // Only the bytes from the end of the header onward are passed on, so LoadImage sees an
        // ordinary image file.
        Buffer.BlockCopy(bytes, size, newBytes, 0, length);
        newTexture.LoadImage(newBytes);
        newTexture.filterMode = FilterMode.Bilinear;
        newTexture.wrapMode = TextureWrapMode.Clamp;

        newTexture.Apply();
        newTexture.name = textAsset.name;
        return newTexture;
    }

    private static bool IsIHDR(byte[] buffer, int index)
    {
        if (buffer[index] != 'I') return false;
        if (buffer[index + 1] != 'H') return false;
        if (buffer[index + 2] != 'D') return false;
        if (buffer[index + 3] != 'R') return false;
        return true;
    }

    private static int ReadInt(byte[] buffer, int index)
    {
        // Values are stored big-endian: on big-endian machines the bytes are used as they are,
        // otherwise they are reversed first. Bytes 00 00 00 20 read as 32.
        if (BitConverter.IsLittleEndian == false)
        {
            return BitConverter.ToInt32(buffer, index);
        }

        var copy = new byte[4];
        for (var i = 0; i < 4; i++)
        {
            copy[i] = buffer[index + 3 - i];
        }

        return BitConverter.ToInt32(copy, 0);
    }

    private static string ReadString(byte[] buffer, int index, int length)
    {
        if (BitConverter.IsLittleEndian == false)
        {
            // Returns hyphen-separated hex pairs from BitConverter.ToString, not decoded
            // characters, in reversed order on little-endian machines.
            return BitConverter.ToString(buffer, index, length);
        }

        var copy = new byte[length];
        for (var i = 0; i < length; i++)
        {
            copy[i] = buffer[index + (length - 1) - i];
        }

        return BitConverter.ToString(copy, 0, length);
    }

    private static TextureFormat GetPngTextureFormat(byte depth, byte color)
    {
        // Only 8-bit truecolor gets its own format, RGB24 without alpha and RGBA32 with it; every
        // other color type or depth falls back to RGBA32.
        switch (color)
        {
                case 0: // 8-bit grayscale
                break;

                case 2: // 24-bit (8-bit x 3) truecolor
                    if (depth == 8)
                    {
                        return TextureFormat.RGB24;
                    }
                break;

                case 3: // 1, 2, 4 or 8-bit indexed color
                break;

                case 4: // 16-bit grayscale with alpha
                break;

                case 6: // 32-bit (8-bit x 4) truecolor with alpha
                    if (depth == 8)
                    {
                        return TextureFormat.RGBA32;
                    }
                break;
        }

        return TextureFormat.RGBA32;
    }

} // class EncodePngDecoder
