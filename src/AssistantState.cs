/// <summary>
/// Assistant state contract: reports its type, has start/stop and pause/resume hooks, and takes a
/// per-frame delta.
/// </summary>
public interface AssistantState
{
	AssistantStateType GetStateType();
	void Start();
	void Stop();
	void Update(float delta);
	void Pause();
	void Resume();
}
