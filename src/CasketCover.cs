/*
 * Shows a casket lid over a grave station and mirrors the station's grave state on each Update: it
 * is hidden while OPEN or WITHSOIL and shown closed when CLOSED. While closed, the zombie's
 * patience dropping to 2 or 1 plays the move1 or move2 loop. OpenCasket plays the open clip with a
 * shifted z, and EndOpenAnimation hides the lid, restores z and starts the zombie's rise
 * animation.
 */
using UnityEngine;

public class CasketCover
{
  private const int _PATIENCE_LIMIT1 = 2;
  private const int _PATIENCE_LIMIT2 = 1;
  private const int _PATIENCE_DEFAULT = 3;
  private const float _OFFSET_Z = -1.0f;
  public SpriterAnimatedSprite _spriterAnimation = null;
  public Station _station = null;
  private GraveState _prevState;
  private float _startZ = -1.0f;
  private int _prevPatience = _PATIENCE_DEFAULT;

  public CasketCover(Station grave)
  {
    _station = grave;
    _spriterAnimation = new SpriterAnimatedSprite("casket_move");
    _spriterAnimation._gameObject.transform.parent = _station._gameObject.transform;
    // The lid is offset from the grave's sprite1, with a slightly smaller z.
    Vector3 pos = _station._sprites["sprite1"].GetGameObject().transform.position;
    pos.x += 0.005f;
    pos.y -= 0.125f;
    pos.z -= 0.001f;
    _startZ = pos.z;
    _spriterAnimation._gameObject.transform.position = pos;
    _spriterAnimation.Play("closed", true);
    SetVisible(false);
    // Starts as OPEN to match the hidden lid, so the first CLOSED grave state shows it.
    _prevState = GraveState.OPEN;
  }

  public void SetVisible(bool visible)
  {
    _spriterAnimation.Stop();
    _spriterAnimation.SetVisible(visible);
    if (!visible)
    {
      // Resetting to 3 lets the move clips play again the next time the lid is shown.
      _prevPatience = _PATIENCE_DEFAULT;
    }
  }

  public void Update()
  {
    CheckGraveStates();
    CheckZombieState();
    _spriterAnimation.Update();
  }

  public void CheckGraveStates()
  {
    if(_prevState != _station._graveState)
    {
      if (_station._graveState == GraveState.OPEN ||
        _station._graveState == GraveState.WITHSOIL)
      {
        SetVisible(false);
      }
      else if (_station._graveState == GraveState.CLOSED)
      {
        SetVisible(true);
        _spriterAnimation.ForcePlay("closed");
      }
      _prevState = _station._graveState;
    }
  }

  public void CheckZombieState()
  {
    if (_prevState != GraveState.CLOSED)
      return;
    if(_station._zombie != null)
    {
      int curPatience = _station._zombie._patienceHalo._patience;
      if(_prevPatience != curPatience)
      {
        if (curPatience == _PATIENCE_LIMIT1)
          _spriterAnimation.ForcePlay("move1", true);
        else if (curPatience == _PATIENCE_LIMIT2)
          _spriterAnimation.ForcePlay("move2", true);
        _prevPatience = curPatience;
      }
    }
  }

  public void OpenCasket()
  {
    if (_prevState != GraveState.CLOSED)
      return;
    // Opening only happens while the lid is visible.
    if (!_spriterAnimation._gameObject.active)
      return;
    _spriterAnimation.ForcePlay("open");
    _spriterAnimation.animationCompleteDelegate = EndOpenAnimation;
    Vector3 pos = _spriterAnimation._gameObject.transform.position;
    // The lid z is moved by _OFFSET_Z while it opens and restored in EndOpenAnimation.
    pos.z = _startZ + _OFFSET_Z;
    _spriterAnimation._gameObject.transform.position = pos;
  }

  public void EndOpenAnimation()
  {
    SetVisible(false);
    _spriterAnimation.animationCompleteDelegate = null;
    Vector3 pos = _spriterAnimation._gameObject.transform.position;
    pos.z = _startZ;
    _spriterAnimation._gameObject.transform.position = pos;
    if(_station._zombie != null)
      _station._zombie.StartRiseWhackAnimation();
  }

  public void Destroy()
  {
    _station = null;
    GameObject.Destroy(_spriterAnimation._gameObject);
    _spriterAnimation = null;
  }
}
