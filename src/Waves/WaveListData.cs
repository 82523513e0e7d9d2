/*
 * Holds the runtime state of one list of spawn waves built from WaveInfo entries. The constructor
 * makes one Wave per enabled entry and counts attackers, bosses and wave segments, where segments
 * are separated by WaitDestroyAll commands. A Normal list is enabled at once and never loops. An
 * Infinity_Count list repeats through Next while loopParam counts down. An Infinity_Frame list is
 * finished by Update after loopParam frames, and a negative value means it runs without end. Next
 * rebuilds waveList from sourceWaveList and resets the per-loop counters.
 */
using System.Collections.Generic;

namespace Waves
{
	public class WaveListData
	{
		public List<Wave> sourceWaveList;
		public List<Wave> waveList;
		public int[] waveCreateCount;
		public int waveIndex;
		public int[] attackerCreateCounts;
		public bool isAfterWaitDestroyAll;
		public int totalAttackerCount;
		public int waveCount;
		public int bossCount;
		public int[] waveAttackerCount;
		public int attackerCreateCount;
		public int attackerDeadCount;
		public WaveType waveType;
		public bool isEnabled;
		public bool isStarted;
		public bool isFinished;
		/// <summary>
		/// Holds the remaining loops or frames, depending on waveType; GetLoopCount and
		/// GetLoopFrame both return it.
		/// </summary>
		public int loopParam;

		public WaveListData( List<WaveInfo> waveInfoList, WaveType waveType, int loopParam )
		{
			sourceWaveList = new List<Wave>();
			waveList = new List<Wave>();
			waveCreateCount = new int[waveInfoList.Count];
			attackerCreateCounts = new int[Map.EnterMax];
			// Indexed by the WaveInfo's position, not by the Wave's position, so disabled or
			// command entries leave 0.
			waveAttackerCount = new int[waveInfoList.Count];
			waveIndex = 0;

			for( int i = 0; i < attackerCreateCounts.Length; i++ )
			{
				attackerCreateCounts[i] = 0;
			}

			isAfterWaitDestroyAll = true;
			totalAttackerCount = 0;
			// Segments start at 1, and each WaitDestroyAll adds one; two such commands give 3.
			waveCount = 1;
			bossCount = 0;
			attackerCreateCount = 0;
			attackerDeadCount = 0;

			for( int i = 0; i < waveInfoList.Count; i++ )
			{
				WaveInfo info = waveInfoList[i];
				if( !info.enabled )
				{
					continue;
				}

				Wave wave = new Wave();
				wave.wIndex = i;
				wave.waveInfo = info;

				if( info.isCommand() && info.GetCommand() == WaveInfo.Command.WaitDestroyAll )
				{
					// 全滅待ちごとにウェーブが区切られる
					waveCount++;
				}
				else if( !info.isCommand() )
				{
					int count = info.GetCount();
					wave.restCount = count;
					totalAttackerCount += count;
					// totalAttackerCount is summed only here; Next does not recompute it.
					waveAttackerCount[i] = count;
				}

				sourceWaveList.Add( wave );

				if( info.isBoss() )
				{
					bossCount++;
				}
			}

			this.waveType = waveType;

			// ループしない場合は最初から有効
			isEnabled = ( waveType == WaveType.Normal );

			// An Infinity_ list waits for Start before Update or HasNext will act.
			isStarted = false;
			isFinished = false;
			this.loopParam = loopParam;

			waveList.AddRange( sourceWaveList );
		}

		public void Start()
		{
			isEnabled = true;
			isStarted = true;
			isFinished = false;

			if( waveType == WaveType.Infinity_Count )
			{
				// An Infinity_Count list with loopParam 0 or below finishes as soon as it starts.
				if( loopParam <= 0 )
				{
					// ループ回数がない場合は即終了
					isEnabled = false;
					isFinished = true;
				}
			}
		}

		public void Finish()
		{
			isEnabled = false;
			isFinished = true;
		}

		public void Update()
		{
			if( !isEnabled || isFinished )
			{
				return;
			}

			if( waveType == WaveType.Infinity_Frame )
			{
				// 残りフレームを減らす（負の値は無限）
				if( loopParam > 0 )
				{
					// With loopParam 3, the third Update call finishes the list. Negative values
					// are never decremented.
					loopParam--;
					if( loopParam == 0 )
					{
						Finish();
					}
				}
			}
			else if( waveType == WaveType.Infinity_Count && waveList.Count == 0 && loopParam == 0 )
			{
				// A count list with no loops left finishes once its waveList has been emptied.
				Finish();
			}
		}

		public void Next()
		{
			waveIndex = 0;

			for( int i = 0; i < attackerCreateCounts.Length; i++ )
			{
				attackerCreateCounts[i] = 0;
			}

			isAfterWaitDestroyAll = true;
			waveCount = 1;
			attackerCreateCount = 0;
			attackerDeadCount = 0;

			int count = sourceWaveList.Count;
			for( int i = 0; i < count; i++ )
			{
				sourceWaveList[i].Reset();
				Wave wave = sourceWaveList[i];
				WaveInfo info = sourceWaveList[i].waveInfo;
				if( info.isCommand() )
				{
					if( info.GetCommand() == WaveInfo.Command.WaitDestroyAll )
					{
						waveCount++;
					}
					// Command entries are forced to restCount 0 and to an attacker count of 0
					// after the reset.
					wave.restCount = 0;
					waveAttackerCount[wave.wIndex] = 0;
				}
				else
				{
					waveAttackerCount[wave.wIndex] = info.GetCount();
				}
			}

			waveList.Clear();
			waveList.AddRange( sourceWaveList );
			isFinished = false;

			// Each Next uses one loop. With loopParam 2, the first Next leaves 1 and the second
			// reaches 0 and finishes the list, so HasNext then returns false.
			if( waveType == WaveType.Infinity_Count && loopParam > 0 )
			{
				loopParam--;
				if( loopParam == 0 )
				{
					Finish();
				}
			}
		}

		public int GetLoopCount()
		{
			return loopParam;
		}

		public int GetLoopFrame()
		{
			return loopParam;
		}

		public bool IsLoop
		{
			get
			{
				return waveType != WaveType.Normal;
			}
		}

		public bool IsInfinity
		{
			get
			{
				// Only frame lists with a negative loopParam count as endless.
				return waveType == WaveType.Infinity_Frame && loopParam < 0;
			}
		}

		public bool HasNext()
		{
			if( !IsLoop )
			{
				return false;
			}
			if( !isEnabled )
			{
				return false;
			}
			if( isFinished )
			{
				return false;
			}

			if( waveType == WaveType.Infinity_Count )
			{
				return GetLoopCount() > 0;
			}

			if( waveType == WaveType.Infinity_Frame )
			{
				if( GetLoopFrame() < 0 )
				{
					return true;
				}
				return GetLoopFrame() > 0;
			}

			// A list that is neither a count nor a frame type has no next loop.
			return false;
		}

		public enum WaveType : int
		{
			Normal = 0,
			Infinity_Count = -4,
			Infinity_Frame = -5,
		}
	}
}
