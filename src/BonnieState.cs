/// <summary>
/// Main character state contract: reports its MainCharState, starts, and advances by a delta in
/// Udpate.
/// </summary>
public interface BonnieState {
	MainCharState GetState();
	void StartState();
	void Udpate(float delta);
}
