/*
 * Sends a debug request that sets a unit's skill level, then mirrors the sent value into the local
 * member.
 */
namespace Connect.Sessions.Debug.ModUnitSkillLevel {
	public class Result : ResultBase {

	}

	public class Session : SessionBase<Result> {
		
		public int unitNo = 0;
		public int unitSkillLevel = 0;
		
		public override void OnStart(){
			var net = GlobalObject.instance.net;
			// The response handler is empty; the scheduler judges success from the net object's
			// state.
			net.ReadyDebugJSON("modunit/skilllevel").Use(requireAuthKey: false, requireDefaults: true, requirePlayerData: false).AddParam("no", unitNo).AddParam("slevel", unitSkillLevel).RunBy<ResBase>((_) => {});
		}
		
		public override void OnComplete(){
			var member = GlobalObject.instance.playerInfo.GetMember(unitNo);
			if( member == null ){
				OnError();
				return;
			}
			member.skillLevel = unitSkillLevel;
			
			result.isDone = true;
			result.error = string.Empty;
		}
		
		public override void OnError(){
			result.isDone = true;
			result.error = "error";
		}
		
		
	}
}
