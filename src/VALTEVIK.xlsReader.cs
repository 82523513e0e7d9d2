/*
 * Reads little-endian integers and zero-terminated UTF-8 strings from a byte array, moving the
 * cursor p past each value. Reading beyond the array throws IndexOutOfRangeException.
 */
using UnityEngine;
using System.Text;

public class BinDataImport
{
	public byte[] b = null;
	public int p = 0;
	
	
	public BinDataImport(byte[] b)
	{
		this.b = b;
	}

	public bool isEnd()
	{
		return p >= b.Length;
	}

	public int GetInt()
	{
		int ret = b[p] | (b[p+1] << 8) | (b[p+2] << 16) | (b[p+3] << 24);
		p += 4;
		return ret;
	}
	
	public int GetShort()
	{
		// The short cast sign-extends, so bytes FF FF give -1 here and 65535 from GetUShort.
		int ret = (short)(b[p] | (b[p+1] << 8));
		p += 2;
		return ret;
	}
	public int GetUShort()
	{
		int ret = (ushort)(b[p] | (b[p+1] << 8));
		p += 2;
		return ret;
	}
	public int GetByte()
	{
		int ret = (byte)b[p];
		p ++;
		return ret;
	}
	public int GetSByte()
	{
		int ret = (sbyte)b[p];
		p ++;
		return ret;
	}

	/// <summary>
	/// Reads a fixed-width field: the text stops at the first zero byte within n, but p always
	/// moves by n.
	/// </summary>
	public string GetLenString(int n = 40)
	{
		int i;
		for(i = 0; i < n && b[p+i] != 0; ++i);
		string ret = Encoding.UTF8.GetString(b, p, i);
		p += n;
		return ret;
	}
	
	public string GetString()
	{
		int i;
		for(i = 0; b[p+i] != 0; ++i);
		string ret = Encoding.UTF8.GetString(b, p, i);
		p += i+1;
		return ret;
	}
}
