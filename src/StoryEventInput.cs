/*
 * Latches story input once per frame so every caller in that frame reads the same values.
 * PrepareUpdate must run before Pass or Skip are read. The first call in a new Time.frameCount
 * caches a click, a touch-begin or a debug override, and copies willBeSkip; a repeat call in the
 * same frame clears both values. PostUpdate resets willBeSkip afterwards.
 */
using UnityEngine;

public static class StoryEventInput
{
	public static bool debugStop = false;
	public static bool willBeSkip = false;
	
	private static int lastRealFrame = 0;
	private static bool cachePass = false;
	private static bool cacheSkip = false;

	// DebugSetPass() で設定する
	private static bool? debugSetPass = false;

	// 次の Pass を強制的に操作する
	public static void DebugSetPass( bool flag )
	{
		debugSetPass = flag;
	}

	public static void PrepareUpdate( StoryEventPlayer currentPlayer )
	{
		// 実効フレームの場合のみ入力状態をキャッシュする
		if ( lastRealFrame != Time.frameCount )
		{
			if ( debugSetPass != null )
			{
				cachePass = debugSetPass.Value;
				debugSetPass = null;
			}
			else if ( debugStop )
			{
				cachePass = false;
			}
			else if ( Skip )
			{
				cachePass = false;
			}
			else
			{
				bool mouseClick	= Input.GetMouseButtonDown( 0 );
				bool touchStart	= Input.touches.FindAll( t => t.phase == TouchPhase.Began ).Length > 0;
	
				cachePass = mouseClick || touchStart;
			}

			if ( debugStop )
			{
				cacheSkip = false;
			}

			// このフレームの終わりに再設定するため、ここはこのタイミングじゃないとダメ
			cacheSkip = willBeSkip;

			// 今回のフレームのキャッシュがおわったので最終フレームを更新する
			lastRealFrame = Time.frameCount;
		}
		else
		{
			cachePass = false;
			cacheSkip = false;
		}
	}

	public static void PostUpdate()
	{
		willBeSkip = false;
	}

	// 入力検知の結果です
	public static bool Pass
	{
		get { return cachePass; }
	}

	// 入力検知に関係なく Skip フレームか調べる場合
	public static bool Skip
	{
		get { return cacheSkip; }
	}
}
