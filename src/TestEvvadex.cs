using UnityEngine;

public class TestEvvadex : MonoBehaviour {
	
	public enum GraveyardGameType
	{
		MATCH3,
		WHACK_ZOMBIE,
		STONE_DEFENSE,
		
		WHACK_ZOMBIE_PATTERN,
	}
	public GraveyardGameType gameType = GraveyardGameType.MATCH3;
	
	// Use this for initialization
	void Start () 
	{
		LevelManager lm = LevelManager.GetInstance ();
		// Only the pattern type overrides the level's graveyard type; the other choices keep
		// whatever the level data already holds.
		if (gameType == GraveyardGameType.WHACK_ZOMBIE_PATTERN)
			lm._levelData._graveyardType = 4;

		lm.PlayLevel (false);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
