/*
 * Per-zombie states, each driving one Zombie through the same lifecycle of Start, a per-frame
 * Update, Pause, Resume and IsFinished. Most states call _zombie.Update first and then add their
 * own work. That work covers chasing and attacking a target, claiming the anvil, ticking patience,
 * wandering until an escape delay runs out, and sinking in water towns. The _zombie field must be
 * set before Update, and before Start where Start reads zombie data. Only WaitTimeState can report
 * finished, and every other state returns false.
 */
using UnityEngine;

public class ChaseTargetState : ZombieState
{
	public Zombie _zombie;
	
	private float _refreshTimer;
	/// <summary>
	/// Set from StartAttack's result. While it is true, Update does nothing beyond ticking the
	/// zombie.
	/// </summary>
	private bool _attacking;
	private bool _needsRefresh;

	public ChaseTargetState()
	{
	}
	
	public ZombieStateType GetStateType()
	{
		return ZombieStateType.CHASING;
	}

	public void Start()
	{
		_refreshTimer = GlobalVariables.ZOMBIE_CHASE_REFRESH;
		_attacking = false;

		// Only these two awake types re-plan their chase on a timer and check the real distance
		// when they stop.
		_needsRefresh = _zombie._data._awakeType == AwakeType.ATTACK_BONNIE || _zombie._data._awakeType == AwakeType.WAKEUP_ZOMBIES;
	}

	public void Stop()
	{
	}
	
	public void SetAttacking(bool attack)
	{
		_attacking = attack;
	}

	public void Update(float delta)
	{
		_zombie.Update();
		
		// No chasing or re-planning happens while an attack is under way or the move entity is
		// paused.
		if(_attacking)
			return;
				
		if(_zombie._moveEntity._paused)
			return;
		
		if(_needsRefresh)
		{
			_refreshTimer -= delta;

			if(_refreshTimer <= 0f)
			{
				_refreshTimer = GlobalVariables.ZOMBIE_CHASE_REFRESH;
				// Example: with a refresh of 2 seconds and 0.5-second frames, the fourth frame
				// reaches 0, so the timer is refilled and the chase is reset.
				_zombie.ResetChase();
			}
		}

		//The zombie stopped moving - because of a path blockage or this is due to a wake up call, when the zombie selects a bad location
		if(!_zombie._moveEntity.IsMoving())
		{
			ZombieStoppedMoving();
		}
		else if(CheckDistanceFromTarget())
		{
			//Don't perform bat wing defense
			if(_zombie._data._awakeType == AwakeType.DESTROY_STATION)
				return;
            
            // Destroy-station zombies return above and keep moving. Other zombies stop here before
            // StartAttack. If StartAttack returns false, the next frame finds the zombie stopped
            // and ZombieStoppedMoving decides what happens.
            _zombie._moveEntity.Stop();
			
			_attacking = _zombie.StartAttack();
		}
	}
	
	public void ZombieStoppedMoving()
	{
		// Zombies without timed re-planning are assumed close and attack at once. The others
		// attack only within BONNIE_WHACK_RANGE screen units and otherwise reset the chase.
		bool closeToTarget = true;
		
		if(_needsRefresh)
		{
			float distance = _zombie.DistanceFromTarget();
			closeToTarget = ScreenUtils.WorldDistanceToScreen(distance) <= GlobalVariables.BONNIE_WHACK_RANGE;
		}
		
		if(closeToTarget)
		{
			//We might still be close enough - try to attack
			_attacking = _zombie.StartAttack();
		}
		else
		{
			//Try again
			//set the chase
			float distance = _zombie.DistanceFromTarget();
			distance = ScreenUtils.WorldDistanceToScreen(distance);
			_zombie.ResetChase();
		}
	}
	
	public bool CheckDistanceFromTarget()
	{
		float distance = _zombie.DistanceFromTarget();
		
		// Zombie targets use the bite range and all other targets use the whack range. Both ranges
		// are compared in screen units after converting the world distance.
		if(_zombie.HasTargetZombie())
		{
			return ScreenUtils.WorldDistanceToScreen(distance) <= GlobalVariables.ZOMBIE_BITE_ZOMBIE_RANGE;
		}

		return ScreenUtils.WorldDistanceToScreen(distance) <= GlobalVariables.BONNIE_WHACK_RANGE;
	}

	public void Pause()
    {
    }

	public void Resume()
    {
    }

	public bool IsFinished()
    {
        return false;
    }
}

public class EnteringState : ZombieState
{
    public Zombie _zombie;
	
	public EnteringState()
	{
		
	}
	
	public ZombieStateType GetStateType()
	{
		return ZombieStateType.ENTERING;
	}
	
	public void Start()
	{
	}
	
	public void Stop()
	{
	}
	
	public void Update(float delta)
	{
        _zombie.Update();
		
		// Each frame the zombie offers itself to the anvil until SetTargetZombie returns true,
		// which clears the waiting flag.
		if(_zombie._awaitingAnvil)
		{
			bool alreadyTaken = ZombieManager.GetInstance()._anvil.SetTargetZombie(_zombie);
			
			if(alreadyTaken)
			{
				_zombie._awaitingAnvil = false;
			}
		}
	}
	
	public void Pause()
    {
    }
	
	public void Resume()
    {
    }
	
	public bool IsFinished()
    {
        return false;
    }
}

/// <summary>
/// A terminal state with no per-frame work, in which even the zombie's own Update is not called.
/// </summary>
public class EscapedState : ZombieState
{
	public EscapedState()
	{
		
	}
	
	public ZombieStateType GetStateType()
	{
		return ZombieStateType.ESCAPED;
	}
	
	public void Start()
	{
	}
	
	public void Stop()
	{
	}
	
	public void Update(float delta)
    {
    }

	public void Pause()
    {
    }

	public void Resume()
    {
    }

	public bool IsFinished()
    {
        return false;
    }
}

/// <summary>
/// Like EscapedState, it has no per-frame work and never reports finished.
/// </summary>
public class FinishedState : ZombieState
{
	public FinishedState()
	{
		
	}
	
	public ZombieStateType GetStateType()
	{
		return ZombieStateType.FINISHED;
	}
	
	public void Start()
	{
	}
	
	public void Stop()
	{
	}
	
	public void Update(float delta)
    {
    }

	public void Pause()
    {
    }

	public void Resume()
    {
    }

	public bool IsFinished()
    {
        return false;
    }
}

public class HeldState : ZombieState
{
	public Zombie _zombie;
	
	public HeldState()
	{
		
	}
	
	public ZombieStateType GetStateType()
	{
		return ZombieStateType.HELD;
	}
	
	public void Start()
	{
	}
	
	public void Stop()
	{
	}
	
	/// <summary>
	/// Calls UpdatePatienceAnimation rather than UpdatePatience, unlike the idle state.
	/// </summary>
	public void Update(float delta)
	{
		_zombie.Update();
		_zombie.UpdatePatienceAnimation(delta);
	}
	
	public void Pause()
    {
    }

	public void Resume()
    {
    }

	public bool IsFinished()
    {
        return false;
    }
}

public class IngameIdleState : ZombieState
{
	public Zombie _zombie;
	
	public IngameIdleState()
	{
		
	}
	
	public ZombieStateType GetStateType()
	{
		return ZombieStateType.INGAME_IDLE;
	}
	
	public void Start()
	{
	}
	
	public void Stop()
	{
	}
	
	public void Update(float delta)
    {
		_zombie.Update();
        _zombie.UpdatePatience(delta);
    }
	
	public void Pause()
    {
    }

	public void Resume()
    {
    }

	public bool IsFinished()
    {
        return false;
    }
}

public class IngameProcessState : ZombieState
{
	public Zombie _zombie;
    
    /// <summary>
    /// Interior zombies only animate patience. Graveyard zombies tick patience and react to the
    /// level dropping.
    /// </summary>
    public bool _interior = true;
	
	public IngameProcessState()
	{
		
	}
	
	public ZombieStateType GetStateType()
	{
		return ZombieStateType.INGAME_PROCESSING;
	}
	
	public void Start()
	{
	}
	
	public void Stop()
	{
	}
	
	public void Update(float delta)
	{
		_zombie.Update();
        
        if(_interior)
        {
            _zombie.UpdatePatienceAnimation(delta);
        }
        else
        {
            // Patience is read before the tick so that drops can be detected. A fall from 3 to 2
            // shows the arm stage, and a fall from 2 to 1 shows the half stage. Any change,
            // including other drops, refreshes the text.
            int oldPatience = _zombie._patienceHalo._patience;
			
            _zombie.UpdatePatience(delta);
            
            //Graveyard only
            if(_zombie._patienceHalo._patience == 1 && oldPatience == 2)
            {
                _zombie.UpdateBurriedAnimation(ZombieWhackEscapeState.ESCAPING_HALF);
            }
			else if(_zombie._patienceHalo._patience == 2 && oldPatience == 3)
			{
				_zombie.UpdateBurriedAnimation(ZombieWhackEscapeState.ESCAPING_ARM);
			}
			if(oldPatience != _zombie._patienceHalo._patience)
			{
				_zombie.SetTextPatience();
			}
        }
	}
	
	public void Pause()
    {
    }
	
	public void Resume()
    {
    }
	
	public bool IsFinished()
    {
        return false;
    }
}

public class IngameWalkState : ZombieState
{
	public Zombie _zombie;
	public float _escapeDelay;
    private bool walkingToExit;

	private bool _tutorial;

	public IngameWalkState()
	{
		
	}
	
	public ZombieStateType GetStateType()
	{
		return ZombieStateType.INGAME_WALKING;
	}
	
	public void Start()
	{
        if(_zombie._interior)
        {
            // Interior zombies escape after the time in their own data, while graveyard zombies
            // share the whack_escapedelay constant.
            _escapeDelay = _zombie._data._escapeTime;
        }
        else
        {
            _escapeDelay = GMDataManager.GetInstance().GetGraveyardConstant("whack_escapedelay");
        }

		_tutorial = _zombie._tutorial;

		// Zombies in stone defense are not sent wandering here.
		if(!_zombie._inStoneDef)
			_zombie.GoToRandomWalkable();
		
        walkingToExit = false;
	}
	
	public void Stop()
	{
	}
	
	public void Update(float delta)
	{
		_zombie.Update();
		
		float oldDelay = _escapeDelay;
		
		if(_escapeDelay >= 0f)
		{
			_escapeDelay -= delta;
		}
		
		// Fires only on the frame the delay crosses zero. A delay that starts at zero or below
		// never triggers the exit.
		if(_escapeDelay <= 0f && oldDelay > 0f)
		{
			if(_tutorial)
			{
				// Tutorial zombies re-arm the delay to 1000 seconds instead of heading for the
				// exit.
				_escapeDelay = 1000;
			}
			else
			{
				_zombie.GoToExit();
				walkingToExit = true;	
			}
		}
		
		// Once movement stops, a zombie headed for the exit escapes and plays its sound. Any other
		// zombie picks a new random spot.
		if(!_zombie._moveEntity.IsMoving())
		{
			if(walkingToExit)
			{
				_zombie.SetEscaped();
				AppManager.GetInstance().PlaySFX(_zombie._data._sfxEscape, false);
			}
			else
			{
				_zombie.GoToRandomWalkable();
			}
		}
	}
	
	/// <summary>
	/// On stone-defense arrival, the parachute state decides whether the zombie escaped, was
	/// destroyed, or has just landed and must walk to the nearer of the entrance and exit.
	/// </summary>
	public void UpdateStoneDefense()
	{
		if(!_zombie._moveEntity.IsMoving())
		{
			//We made it to the center
			if(_zombie._parachute._state == ParachuteState.NONE)
			{	
				_zombie.SetVisible(false);
				_zombie.SetState(ZombieStateType.ESCAPED);
				
				// Zombies hit by a bullet still vanish but are not counted as escapes.
				if(!_zombie._hitByBullet)
				{
					ZombieManager.GetInstance().ZombieEscapedStoneDef();
					AppManager.GetInstance().PlaySFX(_zombie._data._sfxEscape, false);
				}
			}
			else if(_zombie._parachute._state == ParachuteState.DESTROYED)
			{
				_zombie._moveEntity.Stop();
				_zombie.SetVisible(false);
				_zombie.SetState(ZombieStateType.FINISHED);
			}
			//This needs to be here
			else if(_zombie._parachute._state == ParachuteState.OPEN)
			{
				//start walking in a specific direction
				_zombie._parachute.SetState(ParachuteState.LANDED);
				
				Vector2 exitPos = LevelWaypointData.GetInstance().GetExitPos();
				Vector2 entrancePos = LevelWaypointData.GetInstance().GetEntrancePos();
				
				float entranceDistance = Vector2.Distance(_zombie._moveEntity._position, entrancePos);
				float exitDistance = Vector2.Distance(_zombie._moveEntity._position, exitPos);
				
				// Example: a zombie 3 units from the entrance and 5 from the exit takes the
				// entrance path, and a tie picks the exit.
				if(entranceDistance < exitDistance)
				{
					_zombie._moveEntity.SetPath(LevelWaypointData.GetInstance()._entranceID);
				}
				else
				{
					_zombie._moveEntity.SetPath(LevelWaypointData.GetInstance()._exitID);
				}
				
                // Re-hooks the direction callback so walking animations follow the new path.
                _zombie._moveEntity._entityDirectionUpdated = _zombie.UpdateAnimation;
                _zombie.UpdateAnimation();
			}
		}
	}
	
	public void UpdateRailDefense()
	{
		if(!_zombie._moveEntity.IsMoving())
		{
			// Only zombies not hit by a bullet count as rail-defense escapes and are reset.
			if(!_zombie._hitByBullet)
			{
				ZombieManager.GetInstance().ZombieEscapedRailDef();
				
				_zombie.ResetZombieRailDef();
				
				AppManager.GetInstance().PlaySFX(_zombie._data._sfxEscape, false);
			}
		}
	}
	
	public void Pause()
    {
    }
	
	public void Resume()
    {
    }
	
	public bool IsFinished()
    {
        return false;
    }
}

public class WaitTimeState : ZombieState
{
	public Zombie _zombie;
	
	public float _timer;
	
	public WaitTimeState()
	{
		
	}
	
	public ZombieStateType GetStateType()
	{
		return ZombieStateType.WAIT_TIME;
	}
	
	public void Start()
	{
	}
	
	public void Stop()
	{
	}
	
	public void Update(float delta)
	{
		_zombie.Update();
		
		// _timer is set from outside. At 0 the state is finished at once, and after crossing zero
		// the timer stops counting.
		if(_timer > 0f)
		{
			_timer -= delta;
		}
	}
	
	public void Pause()
    {
    }
	
	public void Resume()
    {
    }

	public bool IsFinished()
    {
        return _timer <= 0f;
    }
}

public class WhackWalkState : ZombieState
{
	public Zombie _zombie;
	public float _escapeDelay;
    private bool walkingToExit;
	
	private bool _allowSinking;
	private int _doorOutID = 1;
	private bool _onGround = true;
	
	public WhackWalkState()
	{
		
	}
	
	public ZombieStateType GetStateType()
	{
		// Reports the same type as IngameWalkState.
		return ZombieStateType.INGAME_WALKING;
	}
	
	public void Start()
	{
		_escapeDelay = GMDataManager.GetInstance().GetGraveyardConstant("whack_escapedelay");
		
		_zombie.GoToRandomWalkable();
		walkingToExit = false;

		// Reset in Start so that a reused state can sink again.
		_onGround = true;
		
		// Sinking is possible only in town 1, once the zombie reaches the door-out waypoint.
		_doorOutID = LevelWaypointData.GetInstance()._doorOutID;
		_allowSinking = LevelManager.GetInstance()._townID == 1;
	}
	
	public void Stop()
	{
	}
	
	public void Update(float delta)
	{
		_zombie.Update();
		UpdateSpriter();
		
		float oldDelay = _escapeDelay;
		
		if(_escapeDelay >= 0f)
		{
			_escapeDelay -= delta;
		}
		
		if(_escapeDelay <= 0f && oldDelay > 0f)
		{
			_zombie.GoToExit();
			walkingToExit = true;	
		}
		
		if(!_zombie._moveEntity.IsMoving())
		{
			if(walkingToExit)
			{
                // The spriter is optional, and when present it is stopped and hidden before the
                // escape.
                if(_zombie._graveyardSpriter != null)
                {
                    _zombie._graveyardSpriter.Stop();
                    _zombie._graveyardSpriter.SetVisible(false);
                }
				
				_zombie.SetEscaped();
				AppManager.GetInstance().PlaySFX(_zombie._data._sfxEscape, false);
			}
			else
			{
				_zombie.GoToRandomWalkable();
			}
		}
		
		// Runs once, when an exiting zombie in town 1 has the door-out ID as the second entry of
		// _lastWaypointID. It then switches the zombie to the sinking animation, the splash and
		// the drown sound.
		if(walkingToExit && _onGround && _allowSinking && _zombie._moveEntity._lastWaypointID[1] == _doorOutID)
		{
			_onGround = false;
			_zombie._moveEntity._withLayerAdjust = false;
			// Clearing the direction callback keeps direction changes from replacing the state4
			// animation.
			_zombie._moveEntity._entityDirectionUpdated = null;
			
			_zombie.PlayAnimation("state4", null, true);
            if(_zombie._graveyardSpriter != null)
            {
				_zombie._graveyardSpriter.SetVisible(true);
				_zombie._graveyardSpriter.PlayThenLoop("splash", "ripples_side");
            }
			
			AppManager.GetInstance().PlaySFX("zombie_drown", false);
		}
		// After sinking, z is forced to 1.5 every frame while the zombie keeps walking.
		if(!_onGround)
		{
			Vector3 zombiePos = _zombie._moveEntity.transform.position;
			zombiePos.z = 1.5f;
			_zombie._moveEntity.transform.position = zombiePos;
		}
		
		_zombie.UpdateTextPosition();
	}

    private void UpdateSpriter()
    {
        if(_zombie._graveyardSpriter != null)
		{
			_zombie._graveyardSpriter.Update();
		}
    }

	public void Pause()
    {
    }

	public void Resume()
    {

    }

	public bool IsFinished()
    {
        return false;
    }
}
