using UnityEngine;

/// <summary>
/// Drops on a zombie whose stretcher has just arrived and knocks it into the game (Zombie.AnvilHit).
/// It handles one zombie at a time: falling, hit, leaving, then hidden and free again.
/// </summary>
public class Anvil
{
	public AnvilState _state;

	private Zombie _targetZombie;
	private SpriterAnimatedSprite _spriterAnimation;
	private float _timer;

	// The fall matches the 0.33 s the weight power-up waits before its whack.
	private const float _FALL_TIME = 0.33f;
	private const float _HIT_TIME = 0.3f;
	private const float _LEAVE_TIME = 0.4f;

	public Anvil(GameObject parent)
	{
		// Same drop animation as the weight power-up.
		_spriterAnimation = new SpriterAnimatedSprite("powerups");
		_spriterAnimation._gameObject.name = "anvil";
		_spriterAnimation._gameObject.transform.parent = parent.transform;
		SetState(AnvilState.HIDDEN);
	}

	/// <summary>
	/// Returns false while the anvil is busy with another zombie; the caller asks again later.
	/// </summary>
	public bool SetTargetZombie(Zombie zombie)
	{
		if (_state != AnvilState.HIDDEN)
		{
			return false;
		}

		_targetZombie = zombie;

		Vector3 pos = zombie._gameObject.transform.position;
		pos.z = -GlobalVariables.BUBBLE_LAYER;
		_spriterAnimation._gameObject.transform.position = pos;

		SetState(AnvilState.ENTERING);
		return true;
	}

	public void Update(float delta)
	{
		if (_state == AnvilState.HIDDEN)
		{
			return;
		}

		_spriterAnimation.Update();

		_timer -= delta;
		if (_timer > 0f)
		{
			return;
		}

		if (_state == AnvilState.ENTERING)
		{
			SetState(AnvilState.HIT);
		}
		else if (_state == AnvilState.HIT)
		{
			SetState(AnvilState.LEAVING);
		}
		else
		{
			SetState(AnvilState.HIDDEN);
		}
	}

	private void SetState(AnvilState newState)
	{
		_state = newState;

		if (_state == AnvilState.HIDDEN)
		{
			_targetZombie = null;
			_spriterAnimation.SetVisible(false);
		}
		else if (_state == AnvilState.ENTERING)
		{
			_spriterAnimation.SetVisible(true);
			_spriterAnimation.ForcePlay("weight", false);
			_timer = _FALL_TIME;
		}
		else if (_state == AnvilState.HIT)
		{
			HitZombie();
			_timer = _HIT_TIME;
		}
		else
		{
			_timer = _LEAVE_TIME;
		}
	}

	private void HitZombie()
	{
		AppManager.GetInstance().PlaySFX("anvil_drop");

		// A zombie finished or removed while the anvil fell is left alone.
		if (_targetZombie._state != ZombieStateType.ENTERING)
		{
			return;
		}

		_targetZombie.AnvilHit();

		if (TutorialManager.GetInstance()._hasTutorial)
		{
			TutorialManager.GetInstance().TriggerTutorial(TutorialTriggerDisplay.ZOMBIE_ENTRY, _targetZombie._queueData._index);
		}
	}
}
