/*
 * Holds the home screen on a transition page for 30 frames and then leaves. ToTitle loads the
 * NetSwitcher scene. ToGame enters either the main scene or a story event, chosen by nextScene,
 * which the caller sets together with storyEventId.
 */
using UnityEngine;

namespace Home
{
	internal class PageSceneJump : PageBase
	{
		public enum NextScene {
			Game,
			StoryEvent,
		}

		private const int JUMP_CONDITION_FRAME = 30;

		public PageSceneJump.NextScene nextScene;

		public int storyEventId = -1;

		public PageSceneJump (HomeManager hm, Transform root) : base (hm, root)
		{
		}

		public override bool isOnTransitMode (TransitMode transitMode)
		{
			return transitMode == TransitMode.ToTitle || transitMode == TransitMode.ToGame;
		}
		
		public override string GetMessage ()
		{
			if (go.transitMode != TransitMode.ToTitle) {
				return string.Empty;
			}
			
			return go.homeStringList.GetString (HomeGenericDialogEnum.Mes_TitleTransition);
		}

		public override void Update ()
		{
			base.Update ();

			if (!isOn) {
				return;
			}

			// 演出待機
			if (hm.modeFrame < JUMP_CONDITION_FRAME) {
				return;
			}

			switch (go.transitMode) {
			case TransitMode.ToTitle:
				Application.LoadLevel("NetSwitcher");
				break;
			case TransitMode.ToGame:
				// Resetting the mode to Home means later Update calls match neither case, so the
				// jump starts only once.
				go.transitMode = TransitMode.Home;
				switch( nextScene ) {
				case PageSceneJump.NextScene.Game:
					SaveMileStone();
					go.RunSceneConnector ("Main");
					break;
				case PageSceneJump.NextScene.StoryEvent:
					// During a tutorial the milestone save is skipped, but the story event still
					// starts.
					if( TutorialController.instance && TutorialController.instance.isTutorial ) {
					} else {
						SaveMileStone(storyEventId);
					}
					go.storyEventControler.StartEvent(storyEventId, StoryEvent.ResourceType.Mission, 
						"Main", StoryEventController.Scene.HomeMissionPrologue, true);
					break;
				}
				break;
			}
		}

		private void SaveMileStone(int story = -1) {
			// Saves a home milestone only when go.CheckSaveBattleMilestone allows it.
			if (!go.CheckSaveBattleMilestone ()) {
				return;
			}
			BattleMilestone.SaveHomeMilestone (-1);
		}
	}
}
