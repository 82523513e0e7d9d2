using System.Collections.Generic;
using UnityEngine;

public partial class DebugTimeUtil
{
	public partial class DebuggerAggregate
	{
		/// <summary>
		/// 名前ごとに回数と合計時間を出す
		/// </summary>
		void LogByName()
		{
			this.LogGrouped (holder => holder.debugger.GetName ());
		}

		/// <summary>
		/// 書式ごとに回数と合計時間を出す
		/// </summary>
		void LogByFormat()
		{
			this.LogGrouped (holder => holder.debugger.GetFormat ());
		}

		/// <summary>
		/// Groups the holders by key in first-seen order and writes "key xN total sec" per group.
		/// </summary>
		void LogGrouped(System.Func<DebuggerHolder, string> keyOf)
		{
			List<string> keys = new List<string> ();
			Dictionary<string, int> counts = new Dictionary<string, int> ();
			Dictionary<string, float> times = new Dictionary<string, float> ();

			foreach (DebuggerHolder holder in this.holders) {
				string key = keyOf (holder);
				if (!counts.ContainsKey (key)) {
					keys.Add (key);
					counts.Add (key, 0);
					times.Add (key, 0f);
				}
				counts[key] ++;
				times[key] += holder.debugger.GetTime ();
			}

			foreach (string key in keys) {
				this.LogInternal (string.Format ("{0} x{1} {2}sec", key, counts[key], times[key]));
			}
		}
	}
}
