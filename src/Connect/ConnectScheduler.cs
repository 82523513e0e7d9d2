/*
 * Runs one network session at a time against the shared net object on GlobalObject. A factory
 * method builds a session, sets its fields and an optional callback, and registers it; the
 * scheduler calls OnStart at once, and the caller gets the result object back right away to poll.
 * Update must be called repeatedly. When the net object reports done, Update drops the session,
 * calls OnError or OnComplete, then onExit.
 */
using UnityEngine;
using System;

namespace Connect{
	public abstract class SessionBase {

		public System.Action onExit = null;

		public abstract void OnStart();
		public abstract void OnComplete();
		public abstract void OnError();

		public GlobalObject go{
			get{ return GlobalObject.instance; }
		}
		
	}

	/// <summary>
	/// The result is created with the session, so the factory can return it before the request
	/// ends; OnComplete or OnError later fills in that same object.
	/// </summary>
	public abstract class SessionBase<T> : SessionBase where T : ResultBase, new() {

		public T result = new T();

	}

	public class ResultBase {

		public bool isDone = false;

		public string error = string.Empty;

		public bool IsError(){
			return !string.IsNullOrEmpty(error);
		}

	}

	public class ConnectScheduler {

		private SessionBase session = null;

		public ConnectScheduler(){
		}

		/// <summary>
		/// While a session is pending, a new one is ignored: its OnStart never runs and its result
		/// keeps isDone false.
		/// </summary>
		public void Register(SessionBase session){
			if( this.session != null )
				return;

			this.session = session;
			this.session.OnStart();
		}

		public void Update(){

			if( session != null ){
				var net = GlobalObject.instance.net;

				if( net.isDone ){
					// The slot is cleared before the callbacks, so an onExit handler can Register
					// the next session and chain requests.
					var session = this.session;
					this.session = null;

					// Either the net error flag or the Error phase counts as failure.
					if( net.isError || net.phase == AppNet.Phase.Error )
						session.OnError();
					else
						session.OnComplete();

					if( session.onExit != null )
						session.onExit();
				}
			}
		}

	}

	public class ConnenctFactory {

		private ConnectScheduler scheduler = null;

		public ConnenctFactory(ConnectScheduler scheduler){
			this.scheduler = scheduler;
		}

		public Sessions.GetPlayerData.Result GetPlayerData(System.Action<Sessions.GetPlayerData.Result> onExit = null){
			var session = new Sessions.GetPlayerData.Session();
			if( onExit != null ){
				// The lambda captures session, so the callback receives the same result object
				// this method returns.
				System.Action callback = ()=>{ onExit(session.result); };
				session.onExit = callback;
			}
			scheduler.Register(session);

			return session.result;
		}

		public Sessions.SellUnit.Result SellUnit(int[] sellUnitNoList, System.Action<Sessions.SellUnit.Result> onExit = null){
			var session = new Sessions.SellUnit.Session();
			session.unitNoList = sellUnitNoList;
			if( onExit != null ){
				System.Action callback = ()=>{ onExit(session.result); };
				session.onExit = callback;
			}
			scheduler.Register(session);
			
			return session.result;
		}

		public Sessions.Debug.ModUnitLevel.Result DebugModUnitLevel(int unitNo, int unitLevel, System.Action<Sessions.Debug.ModUnitLevel.Result> onExit = null){
			var session = new Sessions.Debug.ModUnitLevel.Session();
			session.unitNo = unitNo;
			session.unitLevel = unitLevel;
			if( onExit != null ){
				System.Action callback = ()=>{ onExit(session.result); };
				session.onExit = callback;
			}
			scheduler.Register(session);
			
			return session.result;
		}

		public Sessions.Debug.ModUnitSkillLevel.Result DebugModUnitSkillLevel(int unitNo, int unitSkillLevel, System.Action<Sessions.Debug.ModUnitSkillLevel.Result> onExit = null){
			var session = new Sessions.Debug.ModUnitSkillLevel.Session();
			session.unitNo = unitNo;
			session.unitSkillLevel = unitSkillLevel;
			if( onExit != null ){
				System.Action callback = ()=>{ onExit(session.result); };
				session.onExit = callback;
			}
			scheduler.Register(session);
			
			return session.result;
		}

		public Sessions.Debug.ModUnitAbilityLevel.Result DebugModUnitAbilityLevel(int unitNo, int unitAbilityLevel, System.Action<Sessions.Debug.ModUnitAbilityLevel.Result> onExit = null){
			var session = new Sessions.Debug.ModUnitAbilityLevel.Session();
			session.unitNo = unitNo;
			session.unitAbikityLevel = unitAbilityLevel;
			if( onExit != null ){
				System.Action callback = ()=>{ onExit(session.result); };
				session.onExit = callback;
			}
			scheduler.Register(session);
			
			return session.result;
		}

		public Sessions.Debug.ResetBoost.Result DebugResetBoost(int unitNo, System.Action<Sessions.Debug.ResetBoost.Result> onExit = null){
			var session = new Sessions.Debug.ResetBoost.Session();
			session.unitNo = unitNo;
			if( onExit != null ){
				System.Action callback = ()=>{ onExit(session.result); };
				session.onExit = callback;
			}
			scheduler.Register(session);
			
			return session.result;
		}

	}

}
