/// <summary>
/// Story event player contract: progress, wait and skip callbacks that receive the
/// StoryEventPlayer, plus isDone and ForceSkip.
/// </summary>
public interface IStoryEventPlayer
{
	bool isDone { get; }

	void OnProgress(StoryEventPlayer player);

	void OnWait(StoryEventPlayer player);

	void OnSkip(StoryEventPlayer player);

	void ForceSkip();
}
