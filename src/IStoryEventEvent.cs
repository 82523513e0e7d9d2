/*
 * Story event holding a settable keyframe list whose element type must derive from
 * StoryEventKeyframeBase.
 */
using System.Collections.Generic;

public interface IStoryEventEvent<T> where T : StoryEventKeyframeBase
{
	List<T> keyframes { get; set; }
}
