/// <summary>
/// Six cutscene animation styles, numbered 0 to 5 in declaration order.
/// </summary>
public enum CutSceneAnimationStyle
{
	QUEUE,
	QUEUE_START,
	QUEUE_END,
	STOP_OTHERS,
	WAIT,
	QUEUE_START_INSTANT
}
