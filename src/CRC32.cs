/*
 * Computes a CRC-32 through the HashAlgorithm pipeline: a shared 256-entry table drives a
 * byte-at-a-time update, and the final value is inverted before output.
 */
using System.Security.Cryptography;

/// <summary>
/// CRC-32（多項式 0xEDB88320）. 結果は上位バイトから順の4バイト.
/// </summary>
public class CRC32 : HashAlgorithm
{
	const uint POLYNOMIAL = 0xEDB88320;

	/// <summary>
	/// Built once when the type loads and shared by every instance.
	/// </summary>
	static readonly uint[] table = CreateTable();

	uint crc;

	public CRC32()
	{
		HashSizeValue = 32;
		// Sets the running value, so a hash can start without a separate Initialize call.
		Initialize();
	}

	public override void Initialize()
	{
		crc = 0xFFFFFFFF;
	}

	protected override void HashCore(byte[] array, int ibStart, int cbSize)
	{
		for (int i = ibStart; i < ibStart + cbSize; i++)
		{
			// The running value's low byte XOR the input byte picks the table entry.
			crc = (crc >> 8) ^ table[(crc ^ array[i]) & 0xFF];
		}
	}

	protected override byte[] HashFinal()
	{
		uint value = ~crc;
		return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
	}

	static uint[] CreateTable()
	{
		uint[] result = new uint[256];
		for (uint i = 0; i < 256; i++)
		{
			uint value = i;
			for (int bit = 0; bit < 8; bit++)
			{
				// Eight reflected shift steps per entry, applying the polynomial when the low bit
				// is set.
				value = (value & 1) != 0 ? (value >> 1) ^ POLYNOMIAL : value >> 1;
			}
			result[i] = value;
		}
		return result;
	}
}
