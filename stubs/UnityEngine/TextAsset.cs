// Stand-in for UnityEngine's TextAsset: the bytes of a text or binary file, with text decoded as UTF-8.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] bytes) { data = bytes; name = ""; }

		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public override string ToString() { return text; }
	}
}
