/*
 * Sends a debug request that sets a unit's level. On completion it copies the sent level, not
 * anything from the response, into the local member.
 */
namespace Connect.Sessions.Debug.ModUnitLevel {
	public class Result : ResultBase {

	}

	public class Session : SessionBase<Result> {

		public int unitNo = 0;
		public int unitLevel = 0;

		public override void OnStart(){
			var net = GlobalObject.instance.net;
			net.ReadyDebugJSON("modunit/level").Use(requireAuthKey: false, requireDefaults: true, requirePlayerData: false).AddParam("no", unitNo).AddParam("level", unitLevel).RunBy<ResBase>((_) => {});
		}

		public override void OnComplete(){
			// An unknown unit number is reported as an error.
			var member = GlobalObject.instance.playerInfo.GetMember(unitNo);
			if( member == null ){
				OnError();
				return;
			}
			member.level = unitLevel;

			result.isDone = true;
			result.error = string.Empty;
		}

		public override void OnError(){
			result.isDone = true;
			result.error = "error";
		}
		

	}
}
