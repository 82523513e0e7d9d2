/*
 * Wave state for the simulation; Reset needs waveInfo set and reloads restCount from it.
 */
using UnityEngine;

// シムで使用するウェーブ情報
public class Wave
{
	public int		wIndex = 0;
	public WaveInfo	waveInfo = null;
	public int		restCount = 0;
	public int		frame = 0;

	// waveInfoを参照して初期化
	public void  Reset()
	{
		frame     = 0;
		restCount = waveInfo.GetCount();
	}
}
