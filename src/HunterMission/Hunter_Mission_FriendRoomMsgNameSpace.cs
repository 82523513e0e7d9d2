/*
 * Builds event messages about characters for the hunter mission code. DataChara snapshots a Chara
 * as a side, an event id and a type. DataEvent pairs such a snapshot with a damage amount or a bad
 * status, and SendEvent holds one sender snapshot and a receiver event list. Subclasses for
 * attacks, skills and deck checks build these through the generic Create methods, and SkillEvent
 * also records a condition type.
 */
using System.Collections.Generic;

namespace HunterMission {

	public class DataChara {
		public DataChara (Chara chara) {
			Apply(chara);
		}
		public DataChara (Manager.SkillTarget skillTarget) {
			Apply(skillTarget.chara);
		}

		void Apply (Chara chara) {
			GetApplyData(chara, ref this.target, ref this.id, ref this.type);
		}

		public HxMType.TargetType target;
		public int id;
		public int type;
		/// <summary>
		/// Null gives None; an attacker is Enemy even when it is also a defender; only a defender
		/// that is not an attacker is Player, and a character with neither flag falls back to
		/// Enemy.
		/// </summary>
		public static HxMType.TargetType GetTarget (Chara chara) {
			if( chara == null ) return HxMType.TargetType.None;

			if( chara.isAttacker ) return HxMType.TargetType.Enemy;
			if( chara.isDefender) return HxMType.TargetType.Player;

			return HxMType.TargetType.Enemy;
		}

		public static int GetEventId (Chara chara) {
			if( chara == null ) return -1;

			return chara.eventId;
		}

		public static int GetType (Chara chara) {
			if( chara == null ) return -1;

			return chara.type;
		}

		/// <summary>
		/// A null chara yields None, -1 and -1.
		/// </summary>
		private static void GetApplyData (Chara chara, ref HxMType.TargetType target, ref int id, ref int type) {
			target = GetTarget(chara);
			id = GetEventId(chara);
			type = GetType(chara);
		}
	}

	public class DataEvent {
		public DataEvent (DataChara chara) {
			this.chara = chara;
		}
		/// <summary>
		/// Damage stays 0 here, and a damage event leaves state at its enum default.
		/// </summary>
		public DataEvent (DataChara chara, SkillDisease.Type badStatus) {
			this.chara = chara;
			state = badStatus;
		}
		public static DataEvent CreateBadStatus (DataChara chara, SkillDisease.Type disease) {
			return new DataEvent(chara, disease);
		}
		public static DataEvent CreateDamage (DataChara chara, int damage) {
			var data = new DataEvent(chara);
			data.damage = damage;
			return data;
		}
		public DataChara chara;
		public int damage = 0;

		public SkillDisease.Type state;
	}

	public class SendEvent {
		public SendEvent () {}
		public SendEvent (DataChara sender, List<DataEvent> receiver) {
			this.sender = sender;
			this.receiver = receiver;
		}
		/// <summary>
		/// Stores the caller's receiver list itself, not a copy, so later changes to that list show
		/// in the event.
		/// </summary>
		public static T Create<T> (DataChara sender, List<DataEvent> receiver) where T : SendEvent, new() {
			var send = new T();
			send.sender = sender;
			send.receiver = receiver;
			return send;
		}

		/// <summary>
		/// Snapshots the sender, then calls func once per receiver in enumeration order and keeps
		/// each result.
		/// </summary>
		public static T Create<T> (Chara _sender, IEnumerable<Chara> _receiver, System.Func<Chara, DataEvent> func) where T : SendEvent, new() {
			var sender = new DataChara(_sender);
			var receiver = new List<DataEvent>();

			foreach( var x in _receiver ) {
				var result = func(x);
				receiver.Add(result);
			}
			var send = new T();
			send.sender = sender;
			send.receiver = receiver;
			return send;
		}

		public DataChara sender;
		public List<DataEvent> receiver;
	}

	public class AttackEvent : SendEvent {
		public AttackEvent () {}
		public static AttackEvent Create (Chara attackChara, List<DataEvent> damageChara) {
			return Create<AttackEvent>(new DataChara(attackChara), damageChara);
		}
	}

	public class SkillEvent : SendEvent {
		public SkillEvent () {}

		/// <summary>
		/// Targets are taken from every SkillTarget entry, and each becomes a bad status event
		/// carrying the disease type.
		/// </summary>
		public static SkillEvent CreateCondition (Chara skillChara, List<Manager.SkillTarget> skillTarget, SkillDisease skillDisease) {
			return CreateInternal( HxMType.UnitConditionType.BadState, skillChara, skillTarget.ConvertAll( _t=>_t.chara ),
				chara => DataEvent.CreateBadStatus(new DataChara(chara), skillDisease.type)
			);
		}
		public static SkillEvent CreateDamage (Chara skillChara, List<DataEvent> skillTarget) {
			var result = Create<SkillEvent>(new DataChara(skillChara), skillTarget);
			result.type = HxMType.UnitConditionType.Damage;
			return result;
		}
		/// <summary>
		/// Only entries with isChara set become receivers, each as a plain event with no damage.
		/// </summary>
		public static SkillEvent Create (HxMType.UnitConditionType type, Chara skillChara, List<Manager.SkillTarget> skillTarget) {
			return CreateInternal( type, skillChara,
				skillTarget.FindAll( _t=>_t.isChara ).ConvertAll( _t2=>_t2.chara ),
				chara=>new DataEvent(new DataChara(chara))
			);
		}
		private static SkillEvent CreateInternal (HxMType.UnitConditionType type, Chara skillChara, IEnumerable<Chara> skillTarget,
			System.Func<Chara, DataEvent> func)
		{
			var result = Create<SkillEvent>(skillChara, skillTarget, func);
			result.type = type;
			return result;
		}

		public HxMType.UnitConditionType type;
	}

	// 配置された
	public class DeckCheckEvent : SendEvent {
		public DeckCheckEvent () {}

		/// <summary>
		/// Has no sender; every deck character becomes a plain receiver event.
		/// </summary>
		public static DeckCheckEvent Create (List<Chara> deck) {
			var receiver = new List<DataEvent>();
			foreach( var chara in deck ) {
				receiver.Add( new DataEvent(new DataChara(chara)) );
			}
			return Create<DeckCheckEvent>(null, receiver );
		}
	}
}
