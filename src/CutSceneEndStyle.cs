/// <summary>
/// Three cutscene end styles: STOP, FINISH and HIDE, numbered 0 to 2.
/// </summary>
public enum CutSceneEndStyle
{
	STOP,
	FINISH,
	HIDE
}
