/*
 * Sends a debug boost reset for one unit, then clears that member's boost data locally.
 */
namespace Connect.Sessions.Debug.ResetBoost {
	public class Result : ResultBase {

	}

	public class Session : SessionBase<Result> {

		public int unitNo = 0;

		public override void OnStart(){
			var net = GlobalObject.instance.net;
			net.ReadyDebugJSON("resetboost").Use(requireAuthKey: false, requireDefaults: true, requirePlayerData: false).AddParam("no",unitNo).RunBy<ResBase>((_) => {});
		}

		public override void OnComplete(){
			var member = GlobalObject.instance.playerInfo.GetMember(unitNo);
			if( member == null ){
				OnError();
				return;
			}

			// A fresh default ParameterBoostData replaces the member's current boost values.
			member.boost = new ParameterBoostData();
			result.isDone = true;
			result.error = string.Empty;
		}

		public override void OnError(){
			result.isDone = true;
			result.error = "error";
		}

	}

}
