using UnityEngine;

/// <summary>
/// This class is the launcher object on top of a casket.
/// I created this so I can do casket animations as well.
/// </summary>
public class Launcher {

    public SpriterAnimatedSprite _spriterAnimation;

    public int _stationNumber;

    private bool _allowZombies = true;
    private string _launchAnimation = "launch";

    /// <summary>
    /// Constructor. Creates the launcher on top of the casket
    /// </summary>
    /// <param name="casket">Casket.</param>
    public Launcher(Station casket)
    {
        // Add the game launcher on top of the casket
        _spriterAnimation = new SpriterAnimatedSprite("launcher");
        _spriterAnimation.SetParent(casket._gameObject);

        // Play the closing animation
        CloseCasket();

        // Set the position of the launcher
        Vector3 launcherPos = casket._sprites["sprite1"].gameObject.transform.localPosition;
        // Places the launcher 0.143 units below the casket sprite it replaces.
        launcherPos.y -= 0.143f;
        _spriterAnimation._gameObject.transform.localPosition = launcherPos;

        casket._sprites["sprite1"].SetVisible(false);
        // sprite1 is required here, while sprite2 is optional; ShowCasket and HideZombie also
        // check for sprite2 before using it.
        if(casket._sprites.ContainsKey("sprite2"))
        {
            casket._sprites["sprite2"].SetVisible(false);            
        }

        _launchAnimation = "launch";

        // Flipped towns use a mirrored launch animation, chosen once at construction.
        if (LevelManager.GetInstance()._flippedTown)
        {
            _launchAnimation = "launch_flip";
        }

        _stationNumber = casket._stationNumber;
    }

    /// <summary>
    /// This function is called only when the launcher is called
    /// to score a point.
    /// </summary>
    public void Launch()
    {
        _spriterAnimation.Play(_launchAnimation, true);
        // Launch leads to load and then ShowCasket, each step starting from the previous one's
        // completion callback.
        _spriterAnimation.animationCompleteDelegate = Load;
    }

    public void Load()
    {
        _spriterAnimation.Play("load", true);
        _spriterAnimation.animationCompleteDelegate = ShowCasket;

        AppManager.GetInstance().PlaySFX("casketentrance", false);
    }

    /// <summary>
    /// This function is called when the reload animation is complete.
    /// It opens the casket and shows the casket's sprite again.
    /// </summary>
    public void ShowCasket()
    {
        _spriterAnimation.Play("open", false);
        _spriterAnimation.animationCompleteDelegate = null;
        // Stations are looked up again by number rather than kept, and a missing station is
        // skipped.
        Station casket = StationManager.GetInstance().GetStation(2, _stationNumber);

        if(casket != null && casket._sprites.ContainsKey("sprite2"))
        {
            casket._sprites["sprite2"].SetVisible(true);
        }

        // Occupants are accepted again only once the open animation has started, after the full
        // launch and load sequence.
        _allowZombies = true;
    }

    public void CloseCasket()
    {
        _spriterAnimation.Play("closing", false);
        _spriterAnimation.animationCompleteDelegate = HideZombie;
        // Blocks occupants from the moment closing starts, before HideZombie runs.
        _allowZombies = false;
    }

    public void HideZombie()
    {
        Station casket = StationManager.GetInstance().GetStation(2, _stationNumber);

        if(casket != null)
        {
            if (casket._zombie != null)
            {
                casket._zombie.SetVisible(false);
            }
            if (casket._sprites.ContainsKey("sprite2"))
            {
                casket._sprites["sprite2"].SetVisible(false);
            }
        }
        else
        {
            Debug.Log("HideZombie() - NULL CASKET");
        }
        _spriterAnimation.Play("shaking", true);
        // Clearing the callback keeps the looping shake from calling HideZombie again.
        _spriterAnimation.animationCompleteDelegate = null;
    }

    public void ShowEmptyLauncher()
    {
        _spriterAnimation.Play("empty", false);
    }

    public void Update()
    {
        _spriterAnimation.Update();

    }

    public void Flip()
    {
        Vector3 flip = _spriterAnimation._gameObject.transform.localScale;
        // Multiplying by -1 toggles, so calling Flip twice restores the original facing.
        flip.x *= -1f;


        _spriterAnimation._gameObject.transform.localScale = flip;
    }

    public bool AllowZombies()
    {
        return _allowZombies;
    }
}
