/*
 * Tracks a staged update run with two flag sets: Content holds the steps still pending and Stat
 * holds result flags. A caller calls SetStart, then repeatedly takes GetNext, does that step and
 * clears it with ResetContent, until CheckContinue turns false. After SetStart the steps come out
 * as Info, then End, because enum values are walked in ascending order. SetNewsInfo stores the
 * news address and raises or clears NewInfo to match it.
 */
using UnityEngine;
using System;

namespace CYSAREX
{
	public class Updater
	{
		[Flags]
		public enum Content
		{
			None = 0,
			AssetInfo = 1,
			Info = 1 << 1,
			End = 1 << 30,
			/// <summary>
			/// All covers Info and End only, so IsContent(All) stays true while either of them is
			/// still set.
			/// </summary>
			All = Updater.Content.End | Updater.Content.Info,
		}

		[Flags]
		public enum Stat
		{
			None = 0,
			Reboot = 1,
			NewInfo = 1 << 1,
		}

		Updater.Content m_Content;
		Updater.Stat m_Stat;
		string m_NewsSite; //< 소식 사이트

		public void SetStart()
		{
			this.SetContent(Updater.Content.All);
		}

		public bool CheckContinue()
		{
			return this.IsContent(Updater.Content.All);
		}

		public Updater.Content GetNext()
		{
			if (!this.IsContent(Updater.Content.All)) {
				return Updater.Content.None;
			}

			// None is passed over because masking with zero is never above zero, and All is passed
			// over explicitly, so only a single step flag is returned.
			foreach (Updater.Content iter in Enum.GetValues(typeof(Updater.Content))) {
				if (this.IsContent(iter)) {
					if (iter != Updater.Content.All) {
						return iter;
					}
				}
			}

			return Updater.Content.None;
		}

		public void ResetContent(Updater.Content content = Updater.Content.All)
		{
			// Clears only the given bits; the default clears both Info and End, which makes
			// CheckContinue false.
			this.m_Content &= ~content;
		}

		void SetContent(Updater.Content content)
		{
			this.m_Content = content;
		}

		bool IsContent(Updater.Content content)
		{
			return (this.m_Content & content) > 0;
		}

		public void ResetStat()
		{
			this.m_Stat = Updater.Stat.None;
		}

		public void ResetStat(Updater.Stat stat)
		{
			this.m_Stat &= ~stat;
		}

		public void AddStat(Updater.Stat stat)
		{
			this.m_Stat |= stat;
		}

		public bool IsStat(Updater.Stat stat)
		{
			return (this.m_Stat & stat) > 0;
		}

		public void SetNewsInfo(string url)
		{
			this.m_NewsSite = url;
			if (string.IsNullOrEmpty (url)) {
				this.ResetStat (Updater.Stat.NewInfo);
			} else {
				this.AddStat (Updater.Stat.NewInfo);
			}
		}

		public string NewsSite
		{
			get{ return this.m_NewsSite; }
		}
	}
}
