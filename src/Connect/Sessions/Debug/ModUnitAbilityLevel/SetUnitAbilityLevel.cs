/*
 * Sends a debug request that sets a unit's ability level. On completion it writes the sent level
 * into the local member with that number.
 */
namespace Connect.Sessions.Debug.ModUnitAbilityLevel {
	public class Result : ResultBase {

	}

	public class Session : SessionBase<Result> {
		
		public int unitNo = 0;
		public int unitAbikityLevel = 0;
		
		public override void OnStart(){
			var net = GlobalObject.instance.net;
			net.ReadyDebugJSON("modunit/abilitylevel").Use(requireAuthKey: false, requireDefaults: true, requirePlayerData: false).AddParam("no", unitNo).AddParam("alevel", unitAbikityLevel).RunBy<ResBase>((_) => {});
		}
		
		public override void OnComplete(){
			// A missing member turns the session into an error, even though the request itself
			// finished.
			var member = GlobalObject.instance.playerInfo.GetMember(unitNo);
			if( member == null ){
				OnError();
				return;
			}
			member.abilityLevel = unitAbikityLevel;
			
			result.isDone = true;
			result.error = string.Empty;
		}
		
		public override void OnError(){
			result.isDone = true;
			result.error = "error";
		}
		
		
	}
}
