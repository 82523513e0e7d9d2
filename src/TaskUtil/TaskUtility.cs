/*
 * Combines coroutines written as IEnumerators. Each helper drives the inner enumerators by calling
 * MoveNext itself and yields null between steps, so values the inner tasks yield are dropped. The
 * helpers chain as extension methods to add timeouts, retries, sequencing, round-robin parallel
 * runs and throttled yielding.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace TaskUtil {

	public class TimeOut {

		private float start;
		private float length;

		//０以下にすると即時タイムアウトする
		public TimeOut(float time){
			start = Time.realtimeSinceStartup;
			length = time;
		}

		public bool isTimeOut{
			get{
				// The comparison is strict and uses real time, which Time.timeScale does not
				// affect.
				return start + length < Time.realtimeSinceStartup;
			}
		}

	}
					                   
	
	public static class TaskUtility {
		
		
		public static IEnumerator Empty (){
			yield break;
		}
		
		public static IEnumerator Timeout(this IEnumerator task, IEnumerator taskOnTimeout, float time){
			var timeOut = new TimeOut(time);
			bool isTimeOut = false;
			// MoveNext runs before the time check, so the task has already advanced on the step
			// that detects the timeout. If the task ends first, the short-circuit leaves isTimeOut
			// false and the fallback is skipped.
			while( task.MoveNext() && !(isTimeOut=timeOut.isTimeOut) ){
				yield return null;
			}
			
			if( isTimeOut && taskOnTimeout != null ){
				while( taskOnTimeout.MoveNext() ){
					yield return null;
				}
			}
			
			yield break;
		}
		
		
		public static IEnumerator RetryWhile(this Func<IEnumerator> taskCreator, Func<bool> condition){
			
			while( condition() ){
				var task = taskCreator();
				while(task.MoveNext()){
					yield return null;
				}
			}
			
		}
		
		public static IEnumerator RetryDoWhile(this Func<IEnumerator> taskCreator, Func<bool> condition){
			
			// Unlike RetryWhile, the task runs once before the condition is first checked.
			do {
				var task = taskCreator();
				while( task.MoveNext() ){
					yield return null;
				}
			} while( condition() );
			
		}
		
		public static IEnumerator Parallel(this IEnumerator task, params IEnumerator[] taskParralels){
			var tasks = new List<IEnumerator>();
			tasks.Add(task);
			tasks.AddRange(taskParralels);
			
			return ToParralel(tasks);
		}
		
		public static IEnumerator ToParralel(this List<IEnumerator> tasks){
			
			// Each pass steps every remaining task once and removes finished ones from the list
			// passed in; --i keeps the index on the element that shifted down. An empty list ends
			// without yielding.
			while( tasks.Count > 0 ){
				for( int i = 0; i < tasks.Count; ++i ){
					if( !tasks[i].MoveNext() ){
						tasks.RemoveAt(i);
						--i;
					}
				}
				yield return null;
			}
			
		}
		
		public static IEnumerator Continues(this IEnumerator task, params IEnumerator[] taskContinues){
			
			while( task.MoveNext() ){
				yield return null;
			}
			
			for( int i = 0 ; i < taskContinues.Length ; ++i ){
				while( taskContinues[i].MoveNext() ){
					yield return null;
				}
			}
			
		}
		
		public static IEnumerator Continues(this IEnumerator task, params Action[] actionContinues){
			
			while( task.MoveNext() ){
				yield return null;
			}
			
			for( int i = 0 ; i < actionContinues.Length ; ++i ){
				actionContinues[i]();
			}
		}
		
		public static IEnumerator YieldIf(this IEnumerator task, Func<bool> condition){
			
			// Steps run back to back in the same frame until condition returns true, so one yield
			// can cover many task steps.
			while( task.MoveNext() ){
				if( condition() ){
					yield return null;
				}
			}
			
		}
		
		public static IEnumerator YieldIfTimeout(this IEnumerator task, float seconds){
			
			bool reset = true;
			float lastTime = Time.realtimeSinceStartup;
			
			Func<bool> c = ()=>{
				var now = Time.realtimeSinceStartup;
				if(reset){
					reset = false;
					lastTime = now;
				}
				// A window starts at the first check after a reset. For example, with seconds
				// 0.05, steps continue until more than 50 ms have passed, then one yield happens
				// and a new window begins.
				var result = lastTime + seconds < now;
				if( result ) reset = true;
				return result;
			};
			
			return task.YieldIf(c);
			
		}
		
		public static IEnumerator YieldIfRepeatMinimumAndTimeout(this IEnumerator task, int repeatCountMinimum, float seconds){
			
			bool reset = true;
			float lastTime = Time.realtimeSinceStartup;
			int count = 0;
			
			Func<bool> c = ()=>{
				var now = Time.realtimeSinceStartup;
				if(reset){
					reset = false;
					lastTime = now;
					count = 0;
				}
				++count;
				
				var isTimeout = lastTime + seconds < now ;
				// Both limits must be met. With repeatCountMinimum 3, the first two checks in a
				// window return false even when the time is up.
				var isMinimum = count >= repeatCountMinimum;
				var result = isTimeout && isMinimum;
				if( result ) reset = true;
				return result;
			};
			
			return task.YieldIf(c);
			
		}
		
		public static IEnumerator OnYield( this IEnumerator task, Action onYield ){
			while( task.MoveNext() ){
				onYield();
				yield return null;
			}
		}
		
	}


}
