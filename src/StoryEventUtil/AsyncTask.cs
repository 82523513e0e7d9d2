/*
 * Runs named per-frame tasks as enumerators, one step per Update. Tasks live in Handler entries
 * sorted by descending priority. Each Update steps every handler once in that order and removes
 * those whose enumerator ended or whose frame budget ran out. Plain actions are wrapped as
 * enumerators that run once or every frame.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace StoryEventUtil
{
	[System.Serializable]
	public class AsyncTask
	{
		[System.Serializable]
		public class Handler
		{
			public string		name		= string.Empty;
			public int			priority;
			public IEnumerator	task;
			public int			lifeTime	= c_LTLoopForever;

			public bool Step()
			{
				if ( task != null )
				{
					if ( !task.MoveNext() )
					{
						task = null;
						return false;
					}
					// The budget is spent after each step that ran. For example, lifeTime 2 lets a
					// looping action run three times, and the third step returns false so Update
					// removes the handler.
					if ( HasLifetime() )
					{
						lifeTime--;
						if ( lifeTime < 0 )
						{
							task = null;
							return false;
						}
					}
					return true;
				}
				return false;
			}

			#region Lifetime 時間制限の設定と取得
			const int c_LTLoopForever = -1;

			public void SetLoopForever()
			{
				this.lifeTime = -1;
			}

			public void SetLifetime( int time )
			{
				// Negative values clamp to 0, so this can never select the unlimited mode.
				this.lifeTime = Mathf.Max( 0, time );
			}

			public bool HasLifetime()
			{
				return lifeTime >= 0;
			}
			public bool IsLoopForever()
			{
				return lifeTime == -1;
			}
			#endregion
		}

		[SerializeField]
		List<Handler>	handlers	= new List<Handler>();

		public AsyncTask()
		{
		}

		#region Waitなしで一度だけ Invoke する処理
		/// <summary>
		/// Waitなしで、1度の実行だけで完了するアクションを登録します。
		/// </summary>
		public Handler AddTaskOnceAction( string name, Action action, int priority )
		{
			return this.AddTask( name, this.ActionWrapper(action), priority );
		}
		#endregion
		#region Waitなしで Invoke する処理を指定フレームの間実行する
		/// <summary>
		/// Waitなしで、指定フレームの間実行されるアクションを登録します。
		/// </summary>
		public Handler AddTaskLifetimeAction( string name, Action action, int priority, int lifetime )
		{
			Handler handler = this.AddTask( name, this.ActionWrapperLoopForver(action), priority );
			// The value is assigned without clamping, so any negative value here runs without
			// limit.
			handler.lifeTime = lifetime;
			return handler;
		}
		#endregion
		#region ループさせる処理の登録
		/// <summary>
		/// 毎フレーム繰り返し実行される処理（yield の ない匿名デリゲート）を登録します
		/// </summary>
		public Handler AddTask( string name, Action action, int priority )
		{
			Handler handler = this.AddTask( name, this.ActionWrapperLoopForver(action), priority );
			handler.SetLoopForever();
			return handler;
		}
		IEnumerator ActionWrapper( Action action )
		{
			action();
			// The action runs on the first MoveNext, which then reports the end, so the handler is
			// removed in that same Update.
			yield break;
		}
		IEnumerator ActionWrapperLoopForver( Action action )
		{
			while( true )
			{
				action();
				yield return null;
			}
		}

		/// <summary>
		/// タスクを登録します
		/// </summary>
		/// <param name="task">If you want work forever, write a while loop.</param>
		public Handler AddTask( string name, IEnumerator task, int priority )
		{
			// A task with an existing name replaces that handler's enumerator and priority but
			// keeps its lifeTime.
			Handler handler = handlers.Find( h => h.name == name );
			if ( handler == null )
			{
				handler = new Handler();
			}

			handler.task		= task;
			handler.name		= name;
			handler.priority	= priority;
			if ( !this.handlers.Contains( handler ) ) this.handlers.Add( handler );

			// Higher priority runs first; List.Sort is not stable, so handlers with equal priority
			// may change order.
			this.handlers.Sort( (x,y) => y.priority - x.priority );

			return handler;
		}

		/// <summary>
		/// タスクを削除します
		/// </summary>
		public void RemoveTask( Handler handler )
		{
			this.handlers.Remove(handler);
		}

		/// <summary>
		/// タスクを削除します
		/// </summary>
		public void RemoveTask( string name )
		{
			Handler handler = handlers.Find( h => h.name == name );
			// An unknown name finds null, and removing null leaves the list unchanged.
			this.RemoveTask(handler);
		}
		#endregion

		public void Update()
		{
			// Finished handlers are collected first and removed after the loop. The loop walks a
			// copy so that tasks may add or remove tasks while it runs.
			List<Handler> removeList = new List<Handler>();
			foreach( Handler handler in this.handlers.ToArray() )
			{
				// Skips handlers that an earlier task removed during this same pass.
				if ( !this.handlers.Contains( handler ) ) continue;
				if ( !handler.Step() )
				{
					removeList.Add(handler);
				}
			}
			foreach( Handler handler in removeList )
			{
				this.RemoveTask( handler );
			}
		}
	}
}
