/*
 * Starts the player-data request on the shared net object and marks the result done, setting an
 * error text on failure.
 */
namespace Connect.Sessions.GetPlayerData {
	public class Result : ResultBase {

	}

	public class Session : SessionBase<Result> {

		public override void OnStart(){
			go.net.StartGetPlayerData();
		}

		public override void OnComplete(){
			result.isDone = true;
		}
		
		public override void OnError(){
			result.isDone = true;
			result.error = "error";
		}
	}

}
