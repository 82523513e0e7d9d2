/*
 * Sends the listed unit numbers for sale. On success it applies the net object's sell response to
 * the game state and then marks the result done.
 */
namespace Connect.Sessions.SellUnit {
	public class Result : ResultBase {

	}

	public class Session : SessionBase<Result> {

		public int[] unitNoList;

		public override void OnStart(){
			go.net.StartSellUnit(unitNoList);
		}
		
		public override void OnComplete(){
			go.ApplySellUnit(go.net.resSell);
			result.isDone = true;
			result.error = string.Empty;

		}

		public override void OnError(){
			result.isDone = true;
			result.error = "error";
		}

	}

}
