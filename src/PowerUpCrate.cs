/*
 * Spawns a mystery crate near a defeated zombie or another source, picks a reward for the current
 * scene and applies it once the player opens the crate. PowerUpCrate owns the crate child, which
 * opens on a press. It also owns a PowerUpItem child that flies out along a short arc, idles, then
 * fades. When the item finishes showing it fires the shown callback chosen in Awake by scene:
 * bullet type for the defense scenes, whack bonus for the whack scene, otherwise the general
 * bonus. When the item ends, the crate returns to HIDDEN and deactivates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PowerUpCrate : MonoBehaviour {
	/// <summary>
	/// Only HIDDEN lets ShowPowerUp spawn a new crate, and setting HIDDEN also deactivates the
	/// object.
	/// </summary>
	public PowerUpState _state;
	public PowerUpLocation _location;
	
	private Crate _crate;
	/// <summary>
	/// Resting local position of the crate child, read once in Awake and passed to StartCrate on
	/// every show.
	/// </summary>
	private Vector3 _origCratePos;
	private PowerUpItem _item;
	
	private PowerTypes _powerType;
	private PowerBulletType _bulletType;
	private FunerariaPowerUpType _funerariaPowerUp = FunerariaPowerUpType.WEIGHT;
    private PowerWhackTypes _whackPowerType = PowerWhackTypes.ATTACK_UP;
	
	private SceneType _currentScene = SceneType.FUNERARIA;
	
	private void Awake() {
		// The scene is captured once here, so the shown callback and the randomizing branch both
		// depend on this value.
		_currentScene = LevelManager.GetInstance()._currentScene;
		
		Transform t = gameObject.transform.FindChild("crate");
		if(t == null)
			Debug.LogError("Crate is null in "+gameObject.name);
		_crate = t.gameObject.AddComponent<Crate>();
		Transform s = gameObject.transform.FindChild("shadow");
		GMSprite shadow = s.gameObject.GetComponent<GMSprite>();
		_crate._shadow = shadow;
		
		_origCratePos = t.localPosition;
		
		Transform i = gameObject.transform.FindChild("item");
		_item = i.gameObject.AddComponent<PowerUpItem>();
		
		_item._itemEndEvent = new PowerUpItem.ItemEndEvent(EndPowerUpAnimation);
		_item._itemForBonnie = false;
		// The shown callback is fixed here per scene and never changed, so the randomize method
		// ShowPowerUp picks for the same scene must match it.
		if(_currentScene == SceneType.STONE_DEFENSE || _currentScene == SceneType.RAIL_DEFENSE) {
			_item._itemShownEvent = new PowerUpItem.ItemShownEvent(ApplyBulletPowerUp);
        } else if (_currentScene == SceneType.WHACK_ZOMBIE) {
            _item._itemShownEvent = new PowerUpItem.ItemShownEvent(ApplyWhackPowerUp);
        } else {
			_item._itemShownEvent = new PowerUpItem.ItemShownEvent(TriggerPowerUp);
		}
		
		// Deactivating the whole object also hides the item child until ShowPowerUp.
		SetVisible(false);
	}
	
	private void Start() {
		
	}

	private void Update() {

	}
	
	public void SetVisible(bool val) {
		gameObject.SetActive(val);
	}
	
	public bool IsVisible() {
		return gameObject.activeSelf;
	}
	
	public void ShowZombieMysteryCrate(Zombie z) {
		if(z == null)
			return;
		
		// Town 1's first two levels, index 0 and 1, never drop crates, even during the tutorial.
		if(LevelManager.GetInstance()._townID == 1 && LevelManager.GetInstance()._levelIndex < 2)
			return;
		
		float chance = UnityEngine.Random.value;
		bool crateTutorial = ZombieManager.GetInstance().GetCrateTutorials();
		// Random.value lies in [0, 1], so a _mysteryCrate of 0.25 gives about a 25% drop and 1
		// always drops. The crate tutorial forces a drop.
		bool show = crateTutorial || chance <= z._data._mysteryCrate;
			
		if(show) {
			ShowPowerUp(z._moveEntity.gameObject);
		}
		
		if(crateTutorial){
			Debug.Log("ShowZombieMysteryCrate - show tutorial");
			TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.MYSTERY_CRATE,-1);
			//reset tutorial position
			if(TutorialManager.GetInstance().GetCurrentTutorialID() == 22){
				TutorialManager.GetInstance().SetTargetWithOffset(this._crate.gameObject,new Vector2(-0.15f,0.2f),new Vector2(-0.05f, 0.1f));
				Vector3 positionWindow = new Vector3(-0.6f, 0.0f, -50);
				if(this._crate.gameObject.transform.position.x < 0){
					positionWindow.x = 0.6f;
				}
				TutorialManager.GetInstance().SetTutorialWindowPosition(positionWindow);
			}
		}
	}
	
	public void ShowPowerUp(GameObject sourceObj) {
		// A crate already on screen is neither moved nor re-rolled.
		if(_state != PowerUpState.HIDDEN)
			return;
		
		// In the whack scene no crate appears once both bonuses are active, which leaves
		// RandomizeWhackPowerup at least one bonus to give.
		if(_currentScene == SceneType.WHACK_ZOMBIE && Singleton.GetInstance()._mainCharacter.AttackUp && Singleton.GetInstance()._mainCharacter.SpeedUp) {
			return;
		}
		
		Vector3 pos = sourceObj.transform.position;
		
		Vector3 newPos = pos;
		Vector3 targetPos = _origCratePos;
		// Pushes the crate toward the centre. For a source at x = 0.8, |x| > 0.7 gives 0.35 and x
		// > 0.5 flips it to -0.35, so the crate sits at x = 0.45 and the child target at orig +
		// 0.35. For x = -0.8 the offset stays +0.35.
		float offset = 0.2f;
		if(Mathf.Abs(pos.x) > 0.7f) {
			offset = 0.35f;
		}
		if(pos.x > 0.5f)
			offset *= -1.0f;
		
		newPos.x += offset;
		targetPos.x -= offset;
			
		SetVisible(true);
			if(_currentScene == SceneType.STONE_DEFENSE) {
			Vector3 charPos = Singleton.GetInstance()._mainCharacter._gameObject.transform.position;
			
			if(AppManager.GetInstance().IsPhone()) {
				newPos.y = charPos.y - 0.1f;
			} else {
				newPos.y = charPos.y - 0.2f;
			}
			newPos.z = -GlobalVariables.BUBBLE_LAYER;
			
			// The child's local target is offset by the gap between the source height and the
			// spawn height below the character.
			targetPos.y = pos.y - newPos.y;
			
			RamdomizeBulletPowerUp();
        } else if(_currentScene == SceneType.RAIL_DEFENSE) {
            RamdomizeBulletPowerUp();
        }else if(_currentScene == SceneType.WHACK_ZOMBIE) {
            RandomizeWhackPowerup();
        } else {
			RandomizePowerUp();
		}
		
		gameObject.transform.position = newPos;
		
		// Stone defense sets its own depth from the bubble layer above, so automatic layering is
		// skipped there.
		if(_currentScene != SceneType.STONE_DEFENSE) {
			ScreenUtils.AdjustLayering(gameObject);
		}
		
		_crate.StartCrate(targetPos, _origCratePos);
		// NORMAL blocks further ShowPowerUp calls until the item ends and the state returns to
		// HIDDEN.
		SetState (PowerUpState.NORMAL);
		
		AppManager.GetInstance().PlaySFX("crate", false);
	}
	
	public void RandomizePowerUp() {
		// During the crate tutorial the crate is always money, and the flag is cleared so later
		// crates roll normally.
		if(ZombieManager.GetInstance().GetCrateTutorials()) {
			ZombieManager.GetInstance().SetCreateTutorials(false);
			_powerType = PowerTypes.BONUS_MONEY;
			Debug.Log("has tutorial, set powertype to money");
		}else {
			float value = UnityEngine.Random.value;
			float maxValue = 0.2f;
			// Splits [0, 1] into five bands of 0.2 and takes the enum value with that index. For
			// example, 0.45 fails 0.2 and 0.4 and passes 0.6, giving index 2.
			for(int i = 0 ; i < 5 ; i++) {
				if(value <= (i+1) * maxValue) {
					_powerType = (PowerTypes)i;
					break;
				}
			}
			
			// A time bonus rolled while a HUD window exists but is closed becomes money; with no
			// HUD window it stays a time bonus.
			if(_powerType == PowerTypes.BONUS_TIME) {
				Window window = UIManager.GetInstance().GetWindow(UI_Type.HUD);
				if(window != null && !((MainHud)window).IsOpen()) {
					_powerType = PowerTypes.BONUS_MONEY;
				}
			}
		}
		
		string spriteName = "coin_1";
		// time only reaches the item for the speed and damage bonuses, and both overwrite this
		// default of 10 with the game constant.
		float time = 10;
		switch(_powerType) {
		case PowerTypes.BONUS_SPEED:
			spriteName = "drop_speed";
			time = GMDataManager.GetInstance().GetGameConstant ("bonuscrate_time");
			break;
		case PowerTypes.BONUS_TIME:
			spriteName = "drop_time";
			break;
		case PowerTypes.BONUS_DAMAGE:
			spriteName = "drop_attack";
			time = GMDataManager.GetInstance().GetGameConstant ("bonuscrate_time");
			break;
		case PowerTypes.RANDOM_POWERUP:
			// The random power-up falls back to money when the manager has none, so
			// RandomFunarariaPowerUp is called here only with a non-empty list.
			if(PowerUpManager.GetInstance().HasPowerUps()) {
				spriteName = RandomFunarariaPowerUp();
			} else {
				_powerType = PowerTypes.BONUS_MONEY;
				spriteName = "coin_1";
			}
			break;
		default:
			spriteName = "coin_1";
			break;
		}
		
		int id = _item._sprite.GetSpriteIdByName (spriteName);
		_item._sprite.SwitchCollectionAndSprite (_item._sprite.Collection, id);
		
		// Speed and damage bonuses go to the character: the item skips its fade and shows an icon
		// with this sprite and duration instead.
		_item._itemForBonnie = (_powerType == PowerTypes.BONUS_DAMAGE || _powerType == PowerTypes.BONUS_SPEED);
		if(_item._itemForBonnie) {
			_item._itemTexture = spriteName;
			_item._itemTime = time;
		}
	}
	
	public void RamdomizeBulletPowerUp() {
		// Cumulative bands: 0.35 or less gives dual, 0.70 or less gives triple and the remaining
		// 30% gives scatter. For example, 0.5 gives triple.
		float chanceDual = 0.35f;
		float chanceTriple = 0.35f;
		
		float value = UnityEngine.Random.value;
		string spriteName = "dual";
		if(value <= chanceDual) {
			_bulletType = PowerBulletType.DUAL;
			spriteName = "dual";
		} else if(value <= (chanceDual + chanceTriple)) {
			_bulletType = PowerBulletType.TRIPLE;
			spriteName = "triple";
		} else {
			_bulletType = PowerBulletType.SCATTER;
			spriteName = "scatter";
		}
		
		int id = _item._sprite.GetSpriteIdByName (spriteName);
		_item._sprite.SwitchCollectionAndSprite (_item._sprite.Collection, id);
	}
    
    public void RandomizeWhackPowerup() {
        // Attack and speed are split evenly, but a bonus already active is swapped for the other,
        // so while attack up is active every crate gives speed.
        float chanceSpeed = 0.5f;

        float value = UnityEngine.Random.value;
        string spriteName = "whack_attackup";
        if (value <= chanceSpeed) {
           if (Singleton.GetInstance()._mainCharacter.AttackUp) {
               _whackPowerType = PowerWhackTypes.SPEED_UP;
               spriteName = "whack_speedup";
           } else {
               _whackPowerType = PowerWhackTypes.ATTACK_UP;
               spriteName = "whack_attackup";
           }
        } else {
            if (Singleton.GetInstance()._mainCharacter.SpeedUp) {
               _whackPowerType = PowerWhackTypes.ATTACK_UP;
               spriteName = "whack_attackup";
            } else {
                _whackPowerType = PowerWhackTypes.SPEED_UP;
                spriteName = "whack_speedup";
            }
        }
        
        int id = _item._sprite.GetSpriteIdByName (spriteName);
		_item._sprite.SwitchCollectionAndSprite (_item._sprite.Collection, id);
    }
    
	public string RandomFunarariaPowerUp() {
		List<int> powerups = PowerUpManager.GetInstance().GetAvailablePowerups();
		// Scales the roll to 0..100 and wraps it by the list size, so 0.57 with three entries
		// gives 57 % 3 = 0. An empty list throws DivideByZeroException here.
		int index = (int)(UnityEngine.Random.value * 100.0f) % powerups.Count;
		_funerariaPowerUp = (FunerariaPowerUpType)powerups[index];
		
		string spriteName = "drop_weight";
		switch(_funerariaPowerUp) {
		case FunerariaPowerUpType.CHAMOMILE:
			spriteName = "drop_chamomile";
			break;
		case FunerariaPowerUpType.PILL:
			spriteName = "drop_pill";
			break;
		// Any entry other than chamomile or pill is treated as weight, both for the sprite and
		// later in ApplyPowerUp.
		default:
			_funerariaPowerUp = FunerariaPowerUpType.WEIGHT;
			spriteName = "drop_weight";
			break;
		}
		
		return spriteName;
	}
	
	public void SetState(PowerUpState newState) {
		_state = newState;
		if(newState == PowerUpState.HIDDEN) {
			SetVisible(false);
		}
	}
	
	public bool MouseDown(float x, float y) {
		// Opening depends on the crate's own hit test, and the item starts from the crate's
		// current local position.
		if(_crate.MouseDown(x,y)) {
			_crate.OpenCover();
			_item.StartItem(_crate.gameObject.transform.localPosition);
			
			// Opening the crate during tutorial 22 advances that tutorial, clears its pointer and
			// turns off the crate tutorial flag.
			if(TutorialManager.GetInstance()._currentTutorial != null 
				&& TutorialManager.GetInstance()._currentTutorial._ID == 22){
				TutorialManager.GetInstance().IncrementNode();
				TutorialManager.GetInstance().SetTarget(null);
				ZombieManager.GetInstance().SetCreateTutorials(false);
			}
			return true;
		}
		return false;
	}
	
	public void EndPowerUpAnimation() {
		SetState(PowerUpState.HIDDEN);
	}
	
	/// <summary>
	/// Reached through the item's shown callback outside the defense and whack scenes, and reads
	/// the type chosen by RandomizePowerUp.
	/// </summary>
	public void TriggerPowerUp() {
		switch(_powerType) {
		case PowerTypes.BONUS_SPEED:
			ApplyBonusSpeed();
		break;
		case PowerTypes.BONUS_TIME:
			ApplyBonusTime();
		break;
		case PowerTypes.BONUS_DAMAGE:
			ApplyBonusDamage();
		break;
		case PowerTypes.RANDOM_POWERUP:
			ApplyPowerUp();
		break;
		default:
			ApplyBonusMoney();
		break;
		}
	}
	
	private void ApplyBulletPowerUp() {
		// Any scene other than rail defense goes to the stone defense manager; Awake registers
		// this callback for the two defense scenes only.
		if(_currentScene == SceneType.RAIL_DEFENSE) {
			RailDefenseManager.GetInstance().SetBulletType(_bulletType);
		}else {
			StoneDefenseManager.GetInstance().SetBulletType(_bulletType);
		}
	}
    
    private void ApplyWhackPowerUp() {
        switch(_whackPowerType) {
            case PowerWhackTypes.SPEED_UP:
                ApplyBonusWhackSpeed();
                break;
            case PowerWhackTypes.ATTACK_UP:
                ApplyBonusWhackDamage();
                break;
        }
    }
    
    private void ApplyBonusWhackSpeed() {
        float percent = GMDataManager.GetInstance().GetGameConstant ("bonuscrate_speedpercent");
        // The constant is a percentage, so 25 becomes 0.25. Unlike ApplyBonusSpeed, no duration is
        // passed.
        Singleton.GetInstance()._mainCharacter.SetSpeedIncrease(percent / 100f);
    }
    
    private void ApplyBonusWhackDamage() {
        int inc = GMDataManager.GetInstance().GetGameConstant ("bonuscrate_damage");
        Singleton.GetInstance()._mainCharacter.SetAttackIncrease(inc);
    }
	
	private void ApplyBonusMoney() {
		int money = GMDataManager.GetInstance().GetGameConstant ("bonuscrate_money");
		LevelManager.GetInstance().AddScore(money, true);
	}

	private void ApplyBonusSpeed() {
		float percent = GMDataManager.GetInstance().GetGameConstant ("bonuscrate_speedpercent");
		float time = GMDataManager.GetInstance().GetGameConstant ("bonuscrate_time");
		
		// Same percentage scaling as the whack bonus, so 30 gives 0.3, but limited to the
		// bonuscrate_time duration.
		Singleton.GetInstance()._mainCharacter.SetSpeedIncrease(percent/100.0f, time);
	}
	
	private void ApplyBonusTime() {
		float time = GMDataManager.GetInstance().GetGameConstant ("bonuscrate_time");
		MainHud hud = (MainHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
		hud.AddTime(time);
	}

	private void ApplyBonusDamage() {
		int damageInc = GMDataManager.GetInstance().GetGameConstant ("bonuscrate_damage");
		float time = GMDataManager.GetInstance().GetGameConstant ("bonuscrate_time");
		
		Singleton.GetInstance()._mainCharacter.SetAttackIncrease(damageInc, time);
	}
	
	private void ApplyPowerUp() {
		switch(_funerariaPowerUp) {
		case FunerariaPowerUpType.CHAMOMILE:
			PowerUpManager.GetInstance().ApplyChamomileEffect();
			break;
		case FunerariaPowerUpType.PILL:
			PowerUpManager.GetInstance().ApplyPillEffect();
			break;
		default:
			PowerUpManager.GetInstance().ApplyWeightEffect();
			break;
		}
	}
	
	
}
/// <summary>
/// Animates the reward sprite. StartItem flies it along a five-point arc to its resting position,
/// and it idles for 0.5 s. StartFadeout then fires _itemShownEvent and either hands off to the
/// character icon or floats up and fades, and the end fires _itemEndEvent.
/// </summary>
public class PowerUpItem : MonoBehaviour {
	public GMSprite _sprite;
	public string _itemTexture = String.Empty;
	public ItemShownEvent _itemShownEvent;
	public ItemEndEvent _itemEndEvent;
	public bool _itemForBonnie;
	public float _itemTime;
	
	/// <summary>
	/// Travel speed in local units per second; each path segment lasts its length divided by this.
	/// </summary>
	private float _speed = 2;
	private float _timer = 0.0f;
	private float _duration = 1;
	private int _pathPoint = 0;
	private float _ratio = 0.0f;
	private List<Vector3> _path = new List<Vector3>();
	private Vector3 _start;
	private Vector3 _end;
	private Vector3 _origPos;
	private PowerItemState _state;
	private GMParticles _particles;
	
	private void Awake() {
		_state = PowerItemState.HIDDEN;
		// Resting local position, used as the last path point and as the z for every point.
		_origPos = gameObject.transform.localPosition;
		_sprite = gameObject.GetComponent<GMSprite>();
		_sprite.SetHitBox();
		_sprite.SetVisible(false);
		_particles = new GMParticles("star_blast");
		_particles._gameObject.transform.parent = gameObject.transform;
		_particles._gameObject.transform.localPosition = Vector3.zero;
	}
	
	private void Start() {
	
	}

	private void Update () {
		if(_state == PowerItemState.ENTERING) {
			UpdateMovement();
		}else if(_state == PowerItemState.IDLE) {
			UpdateIdle();
		}else if(_state == PowerItemState.LEAVING) {
			UpdateFading();
		}
	}
	
	public void SetState(PowerItemState newState) {
		_state = newState;
		_timer = 0;
		_ratio = 0;
		if(newState == PowerItemState.HIDDEN)
			SetVisible(false);
		else if(newState == PowerItemState.IDLE) {
			_duration = 0.5f;
		}
	}
	
	public bool MouseDown(float x, float y) {
		if(_state == PowerItemState.IDLE && _sprite.HitTest(x,y)) {
			return true;
		}
		return false;
	}
	
	private void UpdateMovement() {
		_timer += Time.deltaTime;
		// The first segment has zero length, since it starts at the current position. With a
		// positive frame time its ratio is infinite, clamps to 1 and ends on the first update.
		_ratio = _timer/_duration;
		if(_ratio > 1.0f) {
			_ratio = 1.0f;
		}
		Vector3 pos = Vector3.Lerp(_start, _end, _ratio);
		gameObject.transform.localPosition = pos;
		
		if(_ratio >= 1.0f) {
			// After the last point, SetState(IDLE) sets a 0.5 s pause before the fade.
			if(!GoToPathPoint(_pathPoint+1)) {
				SetState(PowerItemState.IDLE);
			}
		}
	}
	
	private void UpdateIdle() {
		_timer += Time.deltaTime;
		if(_timer > _duration) {
			StartFadeout();
		}
	}
	
	private void UpdateFading() {
		_timer += Time.deltaTime;
		
		// Once the ratio reaches 1 the sprite stops moving and fading. The state still lasts until
		// 1.2 s, about 0.5 s past the 0.7 s motion.
		float oldRatio = _ratio;
		_ratio = _timer/_duration;
		if(_ratio >= 1.0f) {
			_ratio = 1.0f;
		}
		
		if(oldRatio < 1) {
			_sprite.SetAlpha(1.0f-_ratio);
			Vector3 pos = Vector3.Lerp(_start, _end, _ratio);
			gameObject.transform.localPosition = pos;	
		}
		
		if(_timer > 1.2f) {
			EndFading();
		}
	}
	
	private void EndFading() {
		SetState(PowerItemState.HIDDEN);
		// The crate uses this callback to return to HIDDEN, which deactivates the crate and this
		// child with it.
		if(_itemEndEvent != null)
			_itemEndEvent();
	}
	
	public void StartItem(Vector3 startPos) {
		startPos.z = _origPos.z;
		gameObject.transform.localPosition = startPos;
		
		// Arc peak is the midpoint of start and rest raised by 0.15. The path runs start, quarter,
		// peak, three-quarter, rest as four straight segments.
		Vector3 p = (startPos + _origPos) / 2.0f;
		p.y += 0.15f;
		
		_path.Clear();
		
		_path.Add(startPos);
		_path.Add((startPos + p)/2.0f);
		_path.Add(p);
		_path.Add((p + _origPos)/2.0f);
		_path.Add(_origPos);
		
		_pathPoint = 0;
		_ratio = 0;
		GoToPathPoint(_pathPoint);
		
		// SetState resets timer and ratio but keeps the duration GoToPathPoint just set.
		SetState(PowerItemState.ENTERING);
		_sprite.SetAlpha(1);
		
		_sprite.SetVisible(true);
	}
	
	public void StartFadeout() {
		// The reward is applied here, when the item starts leaving, not when the crate is opened.
		if(_itemShownEvent != null)
			_itemShownEvent();
		
		// Character-bound items skip LEAVING entirely and end at once after showing the icon.
		if(_itemForBonnie) {
			Vector3 pos = this._sprite.transform.position;
			Singleton.GetInstance()._mainCharacter.ShowPowerIcon(_itemTexture, _itemTime, pos);
			EndFading();
		}
		else {
			// SetState comes first because it zeroes the timer and ratio; the motion fields are
			// set after it.
			SetState(PowerItemState.LEAVING);
		
			_start = gameObject.transform.localPosition;
			_end = _start;
			_end.y += 0.2f;
			_duration = 0.7f;
			_ratio = 0;
		
			_particles.Play();
		}
	}
	
	private bool GoToPathPoint(int p) {
		if(p >= _path.Count)
			return false;
		
		_timer = 0;
		_pathPoint = p;
		_start = gameObject.transform.localPosition;
		_end = _path[_pathPoint];
		
		_start.z = _origPos.z;
		_end.z = _origPos.z;
		
		// A segment of 0.1 units at speed 2 takes 0.05 s.
		_duration = Vector3.Distance(_start, _end) / _speed;
		
		return true;
	}
	
	public void SetVisible(bool val) {
		gameObject.SetActive(val);
	}
	
	
	public delegate void ItemShownEvent ();
	public delegate void ItemEndEvent ();
}
