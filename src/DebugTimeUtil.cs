/*
 * Collects timing probes for texture loads and function calls in one static aggregate. Each probe
 * records a start time and registers itself when it is constructed, then records an end time on
 * each Log call. Its elapsed time is the last stamp minus the start. The aggregate tags each
 * registration with the current group name, with a group counter that Finish advances, and with a
 * position counter that Start resets. On request it writes every probe's log line into a text
 * buffer. Texture sizes are estimated as width times height times four, plus mipmaps.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class DebugTimeUtil
{
	public partial class DebuggerAggregate
	{
		/// <summary>
		/// Snapshot of the aggregate's name and counters at the moment one probe registered.
		/// </summary>
		public class DebuggerHolder
		{
			public IDebugger debugger;
			public string name = string.Empty;
			public int groupIndex = -1;
			public int timeIndex = -1;
		}

		private List<DebuggerHolder> holders = new List<DebuggerHolder> ();

		private string name = string.Empty;

		private int groupIndex = 0;
		/// <summary>
		/// Starts at -1, so probes registered before any Start get -1, 0, 1 and so on; Start resets
		/// it to 0.
		/// </summary>
		private int timeIndex = -1;

		private string log = string.Empty;

		public void Register(IDebugger debugger)
		{
			DebuggerHolder holder = new DebuggerHolder ();

			holder.name = this.name;
			// Post-increment: the holder takes the current index and the next registration gets
			// one more.
			holder.timeIndex = this.timeIndex ++;
			holder.groupIndex = this.groupIndex;
			holder.debugger = debugger;

			this.holders.Add (holder);
		}

		public void Clear()
		{
			this.holders.Clear ();
		}

		public void Start(string name)
		{
			this.name = name;
			this.timeIndex = 0;
		}

		public void Finish()
		{
			// Only advances the group; the name and time index stay as they are until the next
			// Start.
			this.groupIndex ++;
		}

		public void LogAll()
		{
			foreach (DebuggerHolder holder in this.holders) {
				this.LogInternal (holder.debugger.GetLog ());
			}
		}

		public void LogAggregate()
		{
			this.LogAggregate (true, true, true);
		}

		public void LogAggregate(bool showSimple, bool showByName, bool showByFormat)
		{
			// The buffer is emptied first, so a report holds only the sections written in this
			// call.
			this.log = string.Empty;

			this.LogInternal ("== AGGREGATE START ==");

			this.LogInternal ("== SIMPLE ==");
			this.LogAll ();

			this.LogInternal ("== BY NAME ==");
			this.LogByName ();

			this.LogInternal ("== BY FORMAT ==");
			this.LogByFormat ();

			this.LogInternal ("== AGGREGATE END ==");
			this.PushLog ();
		}

		void LogInternal(string newLog)
		{
			// Appends one line; the buffer grows only through here, and PushLog empties it.
			this.log += newLog + "\n";
		}

		public void PushLog()
		{
			this.log = string.Empty;
		}
	}

	public interface IDebugger
	{
		float GetTime ();

		string GetFormat ();

		string GetName ();

		string GetLog();
	}

	public class LoadTextureDebugger : IDebugger
	{
		private float startTime;
		private float lastTime;
		private long textureSize;

		public string format = string.Empty;
		public string name = string.Empty;
		public string textureDescription = string.Empty;

		public LoadTextureDebugger(string format, params object[] args)
		{
			this.startTime = Time.realtimeSinceStartup;
			this.format = format;
			this.name = string.Format (format, args);

			// Registers through the static aggregate, so every constructed probe appears in later
			// reports.
			debuggerAggregate.Register (this);
		}

		public void Log(Texture2D texture)
		{
			this.lastTime = Time.realtimeSinceStartup;

			// A null texture keeps the previous size and changes only the description.
			if (texture != null) {
				this.textureSize = DebugTimeUtil.GetTextureSize (texture);
				this.textureDescription = DebugTimeUtil.GetTextureSizeDescription (texture);
			} else {
				this.textureDescription = "(null texture)";
			}
		}

		public void Log()
		{
			this.lastTime = Time.realtimeSinceStartup;
		}

		public float GetTime()
		{
			// Elapsed seconds from construction to the latest Log call, measured on the real-time
			// clock, which ignores time scale.
			return this.lastTime - this.startTime;
		}

		public string GetLog()
		{
			return GetName () + " " + GetDescription() + " " + GetTime() + "sec";
		}

		public string GetName()
		{
			return this.name;
		}

		public string GetFormat()
		{
			return this.format;
		}

		public string GetDescription()
		{
			return this.textureDescription;
		}

		public long GetSize()
		{
			return this.textureSize;
		}

		public long GetSizeKB()
		{
			// Integer division, so 1500 bytes gives 1.
			return GetSize () / 1024;
		}
	}

	public class FunctionDebugger : IDebugger
	{
		private float startTime;
		private float lastTime;

		public string format = string.Empty;
		public string name = string.Empty;

		public FunctionDebugger(string format, params object[] args)
		{
			this.startTime = Time.realtimeSinceStartup;
			this.format = format;
			this.name = string.Format (format, args);

			debuggerAggregate.Register (this);
		}

		public void Log()
		{
			this.lastTime = Time.realtimeSinceStartup;
		}

		public float GetTime()
		{
			return this.lastTime - this.startTime;
		}

		public string GetLog()
		{
			return GetName () + " " + GetTime () + "sec";
		}

		public string GetName()
		{
			return this.name;
		}

		public string GetFormat()
		{
			return this.format;
		}
	}

	public static DebuggerAggregate debuggerAggregate = new DebuggerAggregate();

	public static long GetTextureSize(Texture2D texture)
	{
		int width = texture.width;
		int height = texture.height;
		int bitsPerPixel = 4; // 안드로이드 DXT

		int size = width * height * bitsPerPixel;

		// Example: a 256x256 texture with 2 mip levels gives 262144 plus 65536 plus 16384, or
		// 344064.
		return size + GetMipMapSize (size, texture.mipmapCount);
	}

	public static long GetMipMapSize(long size, int mipmapCount)
	{
		if (mipmapCount <= 0) {
			return 0;
		}

		// Each mip level counts a quarter of the level above it, and the recursion stops after
		// mipmapCount levels.
		size /= 4;

		return size + GetMipMapSize (size, mipmapCount - 1);
	}

	public static string GetTextureSizeDescription(Texture2D texture)
	{
		int width = texture.width;
		int height = texture.height;
		long size = GetTextureSize (texture);

		// Example: 344064 bytes becomes 336.0 and is shown as 256x256(336.0KB).
		float sizeKb = size / 1024.0f;

		return string.Format ("{0}x{1}({2}KB)", width, height, sizeKb.ToString("F1"));
	}
}
