using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The story player: a story the server serves in the story bundle is played in the StoryEvent scene, then the next scene.
// A mission's stories: the stage the hunter mission sorties names the served mission story as its prologue and epilogue;
// the sortie's PlayMissionPrologue -> PageSceneJump plays it before Main, the win's fade-out after, then Home
// (HunterMissionJobTests).
public class StoryJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	// The story player once it shows its first line and waits for the user, then its skip button.
	internal static void Skip(string name)
	{
		StoryEventPlayer player = null;
		Assert.True(Client.RunUntil(() =>
		{
			player = Object.FindObjectOfType(typeof(StoryEventPlayer)) as StoryEventPlayer;
			return player != null && player.phase == StoryEventPlayer.Phase.Playing && player.state == StoryEventPlayer.State.Wait;
		}, 3000), "no story shown in " + Application.loadedLevelName + " at " + Go.transitMode);
		Assert.Equal("StoryEvent", Application.loadedLevelName);
		Assert.Equal(name, player.subPlayers.text.uiLabelName.text);
		Client.Tap(player.gameObject, "OnButtonSkip");
	}

	[Fact]
	public void StoryPlaysFromTheServedBundleThenTheNextSceneComes()
	{
		Client.Boot();
		StoryEventPlayer player = null;
		Client.Go.storyEventControler.StartEvent(100, StoryEvent.ResourceType.Tutorial, "Home", StoryEventController.Scene.Debug, false);
		// the first line is shown and the player waits for the user
		Assert.True(Client.RunUntil(() =>
		{
			player = Object.FindObjectOfType(typeof(StoryEventPlayer)) as StoryEventPlayer;
			return player != null && player.phase == StoryEventPlayer.Phase.Playing && player.state == StoryEventPlayer.State.Wait;
		}, 1500));
		Assert.True(Client.Logged("GET assets/android/storydatabin.unity3d"));
		Assert.Equal("StoryEvent", Application.loadedLevelName);
		Assert.Equal("story_t100_name_1", player.subPlayers.text.uiLabelName.text);
		// the skip button, then the story ends and the next scene is loaded
		var button = player.gameObject.AddComponent<UIButtonMessage>();
		button.target = player.gameObject;
		button.functionName = "OnButtonSkip";
		button.SendMessage("OnClick");
		Assert.True(Client.RunUntil(() => player.isDone && Object.FindObjectOfType(typeof(HomeManager)) != null && Client.Go.net.isDone, 1500));
		Assert.Equal("Home", Application.loadedLevelName);
	}
}
