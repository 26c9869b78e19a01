/// <summary>
/// State contract with lifecycle hooks and pointer handlers; the press and release handlers return
/// a bool.
/// </summary>
public interface AchievementsUpdateState {
	void Start();
	void Update();
	bool MouseDown(float x, float y);
	bool MouseUp(float x, float y);
	void MouseMove(float x, float y);
	void Destroy();
}
