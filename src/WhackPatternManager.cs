/*
 * Runs a pattern-matching whack minigame as a singleton: one zombie slot per station, a target
 * sequence of zombie sprite keys, and spawning that favours keys in that sequence. The expected
 * call order is GetInstance, LoadZombies, LoadZombiePatterns, GeneratePattern, Start, then Update
 * every frame, with MouseDown feeding clicks. GeneratePattern must run before any spawn, since it
 * sets the weights that RandomizeZombie reads. Clicks advance patternProgress only when the hit
 * zombie matches the next entry of the current pattern, and SetPause freezes both spawning and
 * input.
 */
using System.Collections.Generic;
using UnityEngine;

public class WhackPatternManager {
    public WhackPatternHud patternHud;

    private StationManager _stationManager;
    public WhackPatternZombie[] _zombieList;
    private LevelManager _levelMan;

    private List<int> _zombiePatterns;
    private List<string> _zombieSpriters;
    private int[] _zombieScores;

    private int patternScoring;
    private string[] pattern;
    private int patternProgress;

    private bool _pause;

    private GameObject _gameObject;
    private GameObject _temporaryParent;

    private bool _started;
    private float _timer;
    private float SPAWN_TIME = 0.1f;
    private int spawnChance = 7;
    private int score;

    public int zombieCount;
    public string[] whackZombiePattern;

    // singletons
    private WhackPatternManager() {
        Debug.Log("constructor");
        Initialize();
    }
    private static WhackPatternManager SINGLE_INSTANCE = null;
    /// <summary>
    /// Initialize runs again when the shared GameObject is missing, including when it was
    /// destroyed, because Unity's == treats a destroyed object as null.
    /// </summary>
    public static WhackPatternManager GetInstance() {
        if(SINGLE_INSTANCE == null) {
            SINGLE_INSTANCE = new WhackPatternManager();
        } else if(SINGLE_INSTANCE._gameObject == null) {
            SINGLE_INSTANCE.Initialize();
        }
        
        return SINGLE_INSTANCE;
    }

    public void Initialize() {
        Debug.Log("initialization");
        // get station manager
        _stationManager = StationManager.GetInstance();
        
        // create game objects
        if(_gameObject == null) {
            _gameObject = new GameObject();
            _gameObject.name = "Zombie Manager 2";
        }

        // One slot per station, indexed by grave, so a grave index is also a station index.
        // Re-running Initialize replaces the array and drops any earlier zombies.
        _zombieList = new WhackPatternZombie[_stationManager._stationList.Count];

        _started = false;
        _timer = 0;

        score = GMDataManager.GetInstance().GetGraveyardConstant("whack2_whackscore");
        
        _levelMan = LevelManager.GetInstance();
        zombieCount = _levelMan._levelData._whack2ZombieCount;
        
        _pause = false;

        
        // create particles
        foreach(Station s in _stationManager._stationList) {
            s.CreateGraveyardParticles();
        }
        
    }

    public void LoadZombies() {
        _zombieSpriters = new List<string>();

        _temporaryParent = new GameObject();
        _temporaryParent.name = "temporary";
        _temporaryParent.transform.parent = _gameObject.transform;
        // create zombie objects
        for(int i=0; i<LevelManager.GetInstance()._selectedQueueData._zombieQueue.Count; i++) {
            ZombieQueue q = LevelManager.GetInstance()._selectedQueueData._zombieQueue[i];
            // types
            int sheetID = q._zombieID;
            // zombie 1 has 3 color variants
            int variations = 0;
            // ID 1 gives "1", "1b" and "1c", because variation 1 is skipped. Every other ID gives
            // only its own number.
            if(q._zombieID == 1) {
                variations = 3;
            }
            // populate
            for(int variation=0; variation<=variations; variation++) { 
                string zombieSpriter;
                switch(variation) {
                    case 0:
                        zombieSpriter = sheetID.ToString();
                        break;
                    case 1:
                        // Inside the for loop, continue moves to the next variation, so nothing is
                        // added for this case.
                        continue;
                    case 2:
                        zombieSpriter = sheetID.ToString() + "b";
                        break;
                    case 3:
                        zombieSpriter = sheetID.ToString() + "c";
                        break;
                    default:
                        zombieSpriter = sheetID.ToString();
                        break;
                }

                _zombieSpriters.Add(zombieSpriter);
                // create zombie
                WhackPatternZombie zombie = new WhackPatternZombie(zombieSpriter, -1);
                zombie._gameObject.name = "TempZombie" + zombieSpriter;
                zombie._gameObject.transform.parent = _temporaryParent.transform;
            }
        }

        _zombieScores = new int[_zombieSpriters.Count];
        Debug.Log("zombie spriters loaded");
    }

    public void LoadZombiePatterns() {
        if(_zombieSpriters.Count > 0) {
            _zombiePatterns = new List<int>();

            // PullZombieFromPattern takes zombieCount entries from the front per pattern, so this
            // list holds about 30 patterns. Random.Range's int upper bound is exclusive, so every
            // index is a valid _zombieSpriters position.
            for(int i=0; i<30*zombieCount; i++) {
                _zombiePatterns.Add(Random.Range(0, _zombieSpriters.Count));
            }
        }
    }

    public WhackPatternZombie SpawnZombie(string zombieType, int graveIdx) {
        // An empty slot gets a new zombie. An occupied slot keeps its object and only swaps its
        // spriter.
        if(_zombieList[graveIdx] == null) {
            WhackPatternZombie tempZombie = new WhackPatternZombie(zombieType, graveIdx);
            tempZombie._gameObject.name = "Zombie" + zombieType;
            tempZombie._gameObject.transform.parent = _gameObject.transform;
            _zombieList[graveIdx] = tempZombie;
            return tempZombie;
        }

        _zombieList[graveIdx].SetSpriter(zombieType);
        
        return _zombieList[graveIdx];
    }

    private string RandomizeZombie() {
        // This is a weighted pick over _zombieScores. With scores [3,3,1] and a total of 7, rand
        // 0–2 gives the first key, 3–5 the second and 6 the third.
        int rand = Random.Range(0, patternScoring);
        int cumulativeScore = 0;
        for(int i=0; i < _zombieSpriters.Count; i++) {
            cumulativeScore += _zombieScores[i];
            if(rand < cumulativeScore) {
                return _zombieSpriters[i];
            }
        }
        return string.Empty;
    }

    public void SpawnRandomZombie(int graveIdx) {
        string zombieType = RandomizeZombie();
        if(zombieType != string.Empty) {
            WhackPatternZombie zombie = SpawnZombie(zombieType, graveIdx);
            Station s = _stationManager._stationList[graveIdx];
            Vector3 zombiePos = s.GetZombiePos();
            
            zombie.SetPosition(zombiePos);
            zombie.PlayAnimationEscaping();
            
            // smoke
            s.PlayGraveyardParticles("bodyrise");
        
            // The integer range excludes 5, so the sound name ends in 1 to 4.
            AppManager.GetInstance().PlaySFX("undead" + Random.Range(1, 5), false);
        }
    }

    public void GeneratePattern() {
        patternScoring = 0;
        // Every key starts at weight 1, so keys outside the pattern can still appear.
        for(int i=0; i<_zombieScores.Length; i++) {
            _zombieScores[i] = 1;
            patternScoring++;
        }
        whackZombiePattern = PullZombieFromPattern(zombieCount);
        foreach(string s in whackZombiePattern) {
            for(int i=0; i<_zombieSpriters.Count; i++) {
                if(_zombieSpriters[i] == s) {
                    // Each appearance of a key in the pattern adds 2 to its weight. For keys
                    // "1","1b","1c" and pattern ["1","1b"], the weights become [3,3,1] and the
                    // total is 7.
                    _zombieScores[i] += 2;
                    patternScoring += 2;
                    break;
                }
            }
        }
        patternProgress = 0;
    }

    private string[] PullZombieFromPattern(int count) {
        pattern = new string[count];
        for(int i=0; i<count; i++) {
            // Entries are taken from the front and removed, so each call uses fresh ones and the
            // list shrinks by count each time.
            int idx = _zombiePatterns[0];
            _zombiePatterns.RemoveAt(0);
            pattern[i] = _zombieSpriters[idx];
        }
        return pattern;
    }

    public void Update() {
        if(!_started)
            return;

        if(_pause)  // stop if mini game is over
            return;

        // update
        int graveyardZombieCount = 0;
        // Only slots whose zombie has a live spriter animation are updated and counted as active.
        for(int i=0; i<_zombieList.Length; i++) {
            if(_zombieList[i] != null && _zombieList[i]._spriterAnimation != null) {
                _zombieList[i].Update();

                graveyardZombieCount++;
            }
        }
        // More active zombies mean fewer spawns. With 2 active, spawnChance is 5 and rand 0–5
        // spawns, a chance of 6/7. With 8 or more active, nothing spawns.
        spawnChance = 7 - graveyardZombieCount;

        // spawn new zombies
        _timer -= Time.deltaTime;
        if(_timer <= 0) {
            int rand = Random.Range(0, 7);
            if(rand <= spawnChance) {
                int graveIdx = GetARandomGrave();
                if(graveIdx >= 0)
                    SpawnRandomZombie(graveIdx);
            }

            float randShake = Random.Range(0, 10) / 50.0f;
            // The next check comes 0.1 to 0.28 seconds later, since Random.Range(0,10) gives 0–9
            // and that is divided by 50.
            _timer = SPAWN_TIME + randShake;
        }
    }

    public void Start() {
        _started = true;
        _timer = SPAWN_TIME;
    }

    private int GetARandomGrave() {
        // The search starts at a random slot and walks forward with wrap-around. It returns the
        // first empty or unspawned slot, or -1 after a full lap with every slot spawned.
        int rand = UnityEngine.Random.Range(0, _zombieList.Length);
        int graveIdx = rand;

        while(_zombieList[graveIdx] != null && _zombieList[graveIdx].HasSpawned()) {
            graveIdx = ((graveIdx+1) % _zombieList.Length);
            if(graveIdx == rand)
                return -1;
        }

        return graveIdx;
    }

    public void KillAllZombies() {
        for(int i=0; i<_zombieList.Length; i++) {
            if(_zombieList[i] != null)
                _zombieList[i].BurnZombie();
        }
    }

    public bool MouseDown(float x, float y) {
        if(_pause)   // stop if mini game is over
            return false;
  
        // Only the first zombie that is clickable and whose station passes the hit test takes the
        // click.
        for(int i=0; i<_zombieList.Length; i++) {
            if(_zombieList[i] != null && 
                _stationManager._stationList[_zombieList[i].graveIndex].HitTest(x, y) && _zombieList[i].IsClickable()) {
                // hit correct zombie
                if(pattern[patternProgress] == _zombieList[i]._spriter) {
                    patternProgress++;
                    _zombieList[i].HitRight(true);
                    patternHud.ShowCorrectIcon(patternProgress-1);
                    _levelMan.AddScore(score, true);
                    
                    AppManager.GetInstance().PlaySFX("whack_b_hit_correct", false);
                } else {
                    _zombieList[i].HitRight(false);
                    AppManager.GetInstance().PlaySFX("hit", false);
                }
                // Any hit returns true, right or wrong, which tells the caller the click was used.
                return true;
            }
        }
        return false;
    }

    public void SetPause(bool pause) {
        _pause = pause;
    }
}
