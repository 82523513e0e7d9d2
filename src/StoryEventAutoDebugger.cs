/*
 * Runs in the editor only, looping over a serialized list of commands. For each command it waits
 * some frames, waits on a pre-condition, sends a message to a GameObject found by name, then waits
 * on a post-condition. TryWaitCommand is polled once per frame and returns true while the
 * coroutine should keep yielding. The index wraps, so the list repeats. SetIndex and
 * UnloadUnusedAssets can be invoked by message when a command targets this object;
 * UnloadUnusedAssets stores the operation that InternalAsyncOperation waits on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoryEventAutoDebugger : MonoBehaviour
{
	/// <summary>
	/// Conditions polled each frame by TryWaitCommand; Skip never waits, it only advances the
	/// index.
	/// </summary>
	public enum WaitCommand
	{
		None,
		InstanceFound,
		Skip,
		SceneBoot,
		SceneHome,
		SceneMain,
		AppNetIsIdleOneSec,
		WaitForever,
		RunStoryEventQuickRead,
		RunStoryEventSlowRead,
		RunStoryEventSkip,
		InternalAsyncOperation,
	}

	public enum ParamType
	{
		Void,
		String,
		Int,
		Float,
	}

	[System.Serializable]
	public class Command
	{
		public string targetFindName = string.Empty;
		public int delay = 0;
		public WaitCommand preWait = WaitCommand.None;

		public string sendMessageMethod = string.Empty;
		public ParamType sendMessageParamType = ParamType.Void;
		public string sendMessageParam = string.Empty;

		public WaitCommand postWait = WaitCommand.None;

		/// <summary>
		/// Filled by the first successful name lookup and reused after that; while nothing is found
		/// it stays null, so later passes search again.
		/// </summary>
		public GameObject cachedTarget;
	}

	public List<Command> commands = new List<Command>();
	public int index = 0;

	public int delay = 0;
	public AsyncOperation asyncOperation;

	/// <summary>
	/// Real time at which the network was last seen busy.
	/// </summary>
	public float lastAppNetTime = 0f;
	
	IEnumerator Start()
	{
		DontDestroyOnLoad(this.gameObject);

		int lastStepFrame = 0;
		int safetySteps = 0;

		// Only run in the editor.
		if (!Application.isEditor)
		{
			Destroy(this.gameObject);
			yield break;
		}

		while (true)
		{
			while (!this.enabled)
			{
				yield return null;
			}

			Command com = null;

			// An empty list blocks here until commands are added; otherwise the index wraps, e.g.
			// index 5 with 3 commands becomes 2.
			while (!commands.IsValidIndex(index))
			{
				while (commands.Count <= 0)
				{
					yield return null;
				}

				// Wrap the index around the command list.
				index = index % commands.Count;
			}

			com = commands[index];

			// Steps taken within the same frame only count up; otherwise one frame is yielded
			// first.
			if (lastStepFrame == Time.frameCount)
			{
				safetySteps++;
			}
			else
			{
				lastStepFrame = Time.frameCount;
				safetySteps = 0;

				// Safety.  Make sure we only run one step per frame.
				// Doing seeking from command to command, requires a frame at least between them.
				yield return null;
			}

			// Delay is counted in frames, not seconds: a delay of 3 means three yields.
			delay = com.delay;
			while (delay > 0)
			{
				delay--;

				// Wait a frame for delay
				yield return null;
			}

			while (TryWaitCommand(com, com.preWait))
			{
				yield return null;
			}

			if (com.cachedTarget == null)
			{
				com.cachedTarget = GameObject.Find(com.targetFindName);
			}

			// The message is only sent when a name is given and found; otherwise the command moves
			// on silently. Int and Float parse the string parameter, e.g. "2" becomes 2.
			if (!string.IsNullOrEmpty(com.targetFindName) && com.cachedTarget != null)
			{
				switch(com.sendMessageParamType)
				{
				case ParamType.Void:
					com.cachedTarget.SendMessage(com.sendMessageMethod);
					break;
				case ParamType.String:
					com.cachedTarget.SendMessage(com.sendMessageMethod, com.sendMessageParam);
					break;
				case ParamType.Int:
					com.cachedTarget.SendMessage(com.sendMessageMethod, int.Parse(com.sendMessageParam));
					break;
				case ParamType.Float:
					com.cachedTarget.SendMessage(com.sendMessageMethod, float.Parse(com.sendMessageParam));
					break;
				}
			}

			// We do in fact need at SOME point to wait, so....
			while (TryWaitCommand(com, com.postWait))
			{
				yield return null;
			}

			index++;
		}
	}

	bool TryWaitCommand(Command com, WaitCommand waitCommand)
	{
		bool wait = false;

		switch(waitCommand)
		{
		case WaitCommand.None:
			wait = false;
			break;
		case WaitCommand.InstanceFound:
			if (com.cachedTarget == null)
			{
				com.cachedTarget = GameObject.Find(com.targetFindName);
			}

			wait = (com.cachedTarget == null);
			break;

		case WaitCommand.Skip:
			// Together with the increment after the command, this advances the index by two, so
			// the next command is skipped.
			index++;
			break;

		case WaitCommand.SceneBoot:
			wait = (Application.loadedLevelName != "Boot");
			break;
		case WaitCommand.SceneHome:
			wait = (Application.loadedLevelName != "Home");
			break;
		case WaitCommand.SceneMain:
			wait = (Application.loadedLevelName != "Main");
			break;

		case WaitCommand.AppNetIsIdleOneSec:
			if (!GlobalObject.instance.net.isDone)
			{
				lastAppNetTime = Time.realtimeSinceStartup;
			}
			// Waits until the network has been done for over one real second, e.g. last busy at
			// 10.0 means continuing after 11.0.
			wait = (Time.realtimeSinceStartup - lastAppNetTime <= 1f);
			break;
		case WaitCommand.WaitForever:
			wait = true;
			break;
		case WaitCommand.RunStoryEventQuickRead:
			wait = !GlobalObject.instance.storyEventControler.isReadyToStart;
			if (Time.frameCount % 5 == 0)
			{
				// Read text every 5 frames
				StoryEventInput.DebugSetPass(true);
			}
			break;
		case WaitCommand.RunStoryEventSlowRead:
			wait = !GlobalObject.instance.storyEventControler.isReadyToStart;
			if (Time.frameCount % 120 == 0)
			{
				// Read text every 2 seconds
				StoryEventInput.DebugSetPass(true);
			}
			break;
		case WaitCommand.RunStoryEventSkip:
			wait = !GlobalObject.instance.storyEventControler.isReadyToStart;
			// Presses skip on the player every frame until the controller is ready.
			if (wait && GlobalObject.instance.storyEventControler.player != null)
			{
				GlobalObject.instance.storyEventControler.player.gameObject.SendMessage("OnButtonSkip");
			}
			break;

		case WaitCommand.InternalAsyncOperation:
			if (asyncOperation != null)
			{
				wait = !asyncOperation.isDone;
				if (!wait)
				{
					// Cleared once done, so a later wait does not reuse a finished operation.
					asyncOperation = null;
				}
			}
			else
			{
				// Operation was null for some reason, don't halt execution.
				wait = false;
			}
			break;
		}
		return wait;
	}

	void SetIndex(int index)
	{
		// The loop increments the index after each command, so SetIndex(4) stores 3 and the next
		// command run is 4.
		this.index = index - 1;
	}

	void UnloadUnusedAssets()
	{
		asyncOperation = Resources.UnloadUnusedAssets();
	}
}
