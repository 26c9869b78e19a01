/*
 * Runs the slingshot mini-game, in which pooled bullets are fired at zombies that drift down on
 * parachutes. PrepareLevelStart collects start and end waypoints, parks every zombie as hidden and
 * FINISHED, creates six pooled bullets and resets the bullet type. Each frame, Update counts down
 * to the next spawn and has ActivateZombie route a random finished zombie from a start waypoint to
 * a nearby end waypoint. Update then moves the bullets and tests thrown ones against zombies.
 * FireBullet and MouseMove aim from the stored character position, and the type chosen in
 * SetBulletType sets each shot's bullet count, angle offsets, delays and remaining shots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoneDefenseManager
{
    #region Constructor
    /// <summary>
    /// Running Initialize here means the first GetInstance call already fetches the zombie manager
    /// and slingshot window and applies the NORMAL bullet type.
    /// </summary>
    public StoneDefenseManager()
    {
        this.Initialize();
    }

    #endregion
    /// <summary>
    /// PrepareLevelStart replaces this default with the "stonedef_hitscore" graveyard constant; it
    /// is granted when a hit zombie's health reaches zero.
    /// </summary>
    public int _hitscore = 10;

    #region (Singleton)
    private static StoneDefenseManager SINGLE_INSTANCE = null;
    
    /// <summary>
    /// The instance is created on the first call and shared afterwards, so bullets, waypoints and
    /// timers persist between levels until PrepareLevelStart or Destroy resets them.
    /// </summary>
    public static StoneDefenseManager GetInstance()
    {
        if (SINGLE_INSTANCE == null)
        {
            SINGLE_INSTANCE = new StoneDefenseManager();
        }

        return SINGLE_INSTANCE;
    }

    #endregion
    public ZombieManager _zombieManager;
    /// <summary>
    /// Seconds left before the next ActivateZombie attempt; Update counts it down only while _end
    /// is false.
    /// </summary>
    public float _delayToNextZombie;
    /// <summary>
    /// Both point lists hold waypoint IDs sorted by ascending x, and ActivateZombie indexes them in
    /// parallel so a zombie lands near the column it started in.
    /// </summary>
    public List<int> _startPoints;
    public List<int> _endPoints;
    public List<Bullet> _bullets;
    public GameObject _bulletParent;
    /// <summary>
    /// Launch and aiming origin, set 20 units above the main character waypoint; pointer input
    /// below it is ignored.
    /// </summary>
    public Vector2 _evvadexPosition;
    public bool _end;
    public SeaSky _sky;

    private PowerBulletType _type;
    /// <summary>
    /// _delays and _angles hold one entry per bullet of a volley: the launch delay in seconds and
    /// the offset added to the aim angle.
    /// </summary>
    private List<float> _delays;
    private List<float> _angles;
    /// <summary>
    /// FireBullet leaves this pool index out of the next volley's available bullets.
    /// </summary>
    private int _numLastBulletFired;
    private bool _paused;
    /// <summary>
    /// Remaining power shots; NORMAL sets 0, and FireBullet only counts down positive values, so
    /// normal shots never run out.
    /// </summary>
    private int _bulletCount;
    /// <summary>
    /// While positive, MouseMove does not replace the fire animation with the aim pose.
    /// </summary>
    private float _delayEvvadexAnimation;
    private SlingShotUI _slingshotUI;

    /// <summary>
    /// _delays and _angles must exist before SetBulletType runs at the end, because it clears them
    /// and passes the shot count to the slingshot window fetched just before.
    /// </summary>
    public void Initialize()
    {
        this._zombieManager = ZombieManager.GetInstance();
        if (this._startPoints == null)
        {
            this._startPoints = new List<int>();
        }

        this._startPoints.Clear();
        if (this._endPoints == null)
        {
            this._endPoints = new List<int>();
        }

        this._endPoints.Clear();
        this._numLastBulletFired = 0;
        this._paused = false;
        this._delays = new List<float>();
        this._angles = new List<float>();
        this._slingshotUI = (SlingShotUI)UIManager.GetInstance().GetWindow(UI_Type.SLINGSHOT);
        this.SetBulletType(PowerBulletType.NORMAL);
    }

    /// <summary>
    /// Order matters: Initialize resets state, PreparePoints fills the lists ActivateZombie
    /// indexes, PrepareZombies fills the FINISHED pool, and PrepareBullets refills the bullet pool.
    /// The first spawn follows after 0.5 s.
    /// </summary>
    public void PrepareLevelStart()
    {
        this.Initialize();
        this.PreparePoints();
        this.PrepareZombies();
        this.PrepareBullets();
        InteriorBackground.GetInstance().PrepareSky();
        this._sky = InteriorBackground.GetInstance()._skySprite.gameObject.AddComponent<SeaSky>();
        this._sky.StartMovement();
        this._delayToNextZombie = 0.5f;
        this._hitscore = GMDataManager.GetInstance().GetGraveyardConstant("stonedef_hitscore");
        this._end = false;
    }

    public void PreparePoints()
    {
        // Start points lie in a band from x -50 to width+50 and y height-20 to height+20,
        // straddling the top screen edge.
        float edgeLeft = 50f;
        float edgeHeight = 20f;
        this._startPoints = LevelWaypointData.GetInstance().GetWaypointsInBox(new Vector2(-edgeLeft, GlobalVariables.SCREENHEIGHT + edgeHeight), new Vector2(GlobalVariables.SCREENWIDTH + edgeLeft, GlobalVariables.SCREENHEIGHT - edgeHeight));
        float doorInY = LevelWaypointData.GetInstance().GetDoorInY();
        float doorOutY = LevelWaypointData.GetInstance().GetDoorOutY();
        float endYOffset = 60f;
        if (LevelManager.GetInstance()._townID == 2)
        {
            endYOffset = 100f;
        }

        // endY is the lower door y, and the end box spans the full width from endY up to endY plus
        // the offset. For example, doorIn 300 and doorOut 280 give a box from 280 to 340, or 380
        // in town 2.
        float endY;
        if (doorInY > doorOutY)
        {
            endY = doorOutY;
        }
        else
        {
            endY = doorInY;
        }

        float topY = endY + endYOffset;
        Vector2 topLeft = new Vector2(0f, topY);
        Vector2 bottomLeft = new Vector2(GlobalVariables.SCREENWIDTH, endY);
        this._endPoints = LevelWaypointData.GetInstance().GetWaypointsInBox(topLeft, bottomLeft);
        // An exchange sort by waypoint x; each comparison fetches both waypoints again, and
        // afterwards index 0 is the leftmost point.
        for (int j = 0; j < this._startPoints.Count; j++)
        {
            for (int i = j + 1; i < this._startPoints.Count; i++)
            {
                Waypoint waypointA = LevelWaypointData.GetInstance().GetWaypoint(this._startPoints[j]);
                Waypoint waypointB = LevelWaypointData.GetInstance().GetWaypoint(this._startPoints[i]);
                if (waypointA._position.x > waypointB._position.x)
                {
                    int temp = this._startPoints[j];
                    this._startPoints[j] = this._startPoints[i];
                    this._startPoints[i] = temp;
                }
            }
        }

        // The end points get the same left-to-right ordering, so equal indices in the two lists
        // refer to roughly matching columns.
        for (int j = 0; j < this._endPoints.Count; j++)
        {
            for (int i = j + 1; i < this._endPoints.Count; i++)
            {
                Waypoint waypointA = LevelWaypointData.GetInstance().GetWaypoint(this._endPoints[j]);
                Waypoint waypointB = LevelWaypointData.GetInstance().GetWaypoint(this._endPoints[i]);
                if (waypointA._position.x > waypointB._position.x)
                {
                    int temp = this._endPoints[j];
                    this._endPoints[j] = this._endPoints[i];
                    this._endPoints[i] = temp;
                }
            }
        }

        Waypoint waypoint = LevelWaypointData.GetInstance().GetWaypoint(LevelWaypointData.GetInstance()._mainCharID);
        this._evvadexPosition = waypoint._position;
        this._evvadexPosition.y += 20f;
    }

    /// <summary>
    /// ActivateZombie draws only from FINISHED zombies, so parking every zombie hidden in that
    /// state makes the whole list the spawn pool. Health bar and parachute start at full health
    /// points, and door checks are turned off.
    /// </summary>
    public void PrepareZombies()
    {
        for (int i = 0; i < this._zombieManager._zombieList.Count; i++)
        {
            Zombie zombie = this._zombieManager._zombieList[i];
            zombie.SetVisible(false);
            zombie.SetState(ZombieStateType.FINISHED);
            if (zombie._patienceHalo != null)
            {
                zombie._patienceHalo.Hide();
            }

            if (zombie._queueIcon != null)
            {
                zombie._queueIcon.SetVisible(false);
            }

            zombie.SetupHealthBar(zombie._data._numHealthPoints);
            zombie.SetupParachute();
            zombie._parachute.SetHealthLife(zombie._data._numHealthPoints);
            zombie._gameObject.transform.localScale = GlobalVariables.PLACEHOLDER_SCALE;
            zombie._moveEntity._checkDoor = false;
        }
    }

    public void PrepareBullets()
    {
        // A new list is built on each call, while an existing "Bullets" parent object is reused as
        // the parent of the new bullets.
        this._bullets = new List<Bullet>();
        if (this._bulletParent == null)
        {
            this._bulletParent = new GameObject();
        }

        this._bulletParent.name = "Bullets";

        int i;
        for (i = 0; i < 6; i++)
        {
            GameObject theBullet = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/Bullet"));
            theBullet.name = "bullet_" + i;
            theBullet.transform.parent = this._bulletParent.transform;
            Bullet bullet = theBullet.GetComponent<Bullet>();
            this._bullets.Add(bullet);
            bullet.SetHidden();
        }
    }

    /// <summary>
    /// Every type starts with one straight bullet and no delay. DUAL adds a second straight bullet
    /// after 0.2 s, TRIPLE adds two more after 0.2 and 0.4 s, and SCATTER adds two simultaneous
    /// bullets at offsets -0.2 and +0.2. Power types get 5 shots; NORMAL or any other value gets 0.
    /// </summary>
    public void SetBulletType(PowerBulletType type)
    {
        this._type = type;
        this._delays.Clear();
        this._angles.Clear();
        this._delays.Add(0f);
        this._angles.Add(0f);
        this._bulletCount = 5;
        switch (this._type)
        {
            case PowerBulletType.DUAL:
                this._angles.Add(0f);
                this._delays.Add(0.2f);
                break;
            case PowerBulletType.TRIPLE:
                this._angles.Add(0f);
                this._delays.Add(0.2f);
                this._angles.Add(0f);
                this._delays.Add(0.4f);
                break;
            case PowerBulletType.SCATTER:
                this._angles.Add(-0.2f);
                this._delays.Add(0f);
                this._angles.Add(0.2f);
                this._delays.Add(0f);
                break;
            default:
                this._bulletCount = 0;
                break;
        }

        this._slingshotUI.UpdateShots(this._bulletCount);
        // The shot counter window is shown only for power types.
        if (this._type != PowerBulletType.NORMAL)
        {
            this._slingshotUI.UpdateUIAsset(this._type);
            this._slingshotUI.Show();
        }
        else
        {
            this._slingshotUI.Hide();
        }
    }

    public void ActivateZombie()
    {
        List<int> finishedZombies = new List<int>();
        finishedZombies.Clear();
        for (int i = 0; i < this._zombieManager._zombieList.Count; i++)
        {
            Zombie zombie = this._zombieManager._zombieList[i];
            if (zombie._state == ZombieStateType.FINISHED)
            {
                finishedZombies.Add(i);
            }
        }

        // When no zombie is free, the next attempt comes 0.33 s later instead of waiting for a
        // full spawn delay.
        if (finishedZombies.Count <= 0)
        {
            this._delayToNextZombie = 0.33f;
            return;
        }

        // Random.value can return exactly 1, which would make the index equal Count, so it is
        // pulled back to the last entry.
        int indexA = (int)Mathf.Floor(UnityEngine.Random.value * this._startPoints.Count);
        if (indexA == this._startPoints.Count)
        {
            indexA = this._startPoints.Count - 1;
        }

        // rangeAB is -1, 0 or 1, or 2 when Random.value is exactly 1. For example, value 0.5 gives
        // floor(1.5) - 1 = 0, so indexB equals indexA before it is clamped into the end list.
        int rangeAB = (int)Mathf.Floor(UnityEngine.Random.value * 3f) - 1;
        int indexB = indexA + rangeAB;
        indexB = Mathf.Clamp(indexB, 0, this._endPoints.Count - 1);
        Waypoint waypointA = LevelWaypointData.GetInstance().GetWaypoint(this._startPoints[indexA]);
        Waypoint waypointB = LevelWaypointData.GetInstance().GetWaypoint(this._endPoints[indexB]);
        // The same clamp guards against Random.value returning 1.
        int indexZombieFinished = (int)Mathf.Floor(UnityEngine.Random.value * finishedZombies.Count);
        indexZombieFinished = Mathf.Clamp(indexZombieFinished, 0, finishedZombies.Count - 1);
        Zombie nextZombie = this._zombieManager._zombieList[finishedZombies[indexZombieFinished]];
        nextZombie._moveEntity._speed = nextZombie._data._speed;
        nextZombie._moveEntity.SetPosition(waypointA._position.x, waypointA._position.y);
        // Waypoint coordinates are truncated to int for the map route.
        List<int> path = Map.GetInstance().CreateRoute((int)waypointA._position.x, (int)waypointA._position.y, (int)waypointB._position.x, (int)waypointB._position.y, false);
        nextZombie._moveEntity._path = path;
        nextZombie._moveEntity.GoToPathPoint();
        nextZombie._inStoneDef = true;
        nextZombie._parachute.SetState(ParachuteState.OPEN);
        nextZombie.SetVisible(true);
        nextZombie.PlayAnimation("state4", null, true);
        // The parachute rotation follows each direction change of the moving zombie.
        nextZombie._moveEntity._entityDirectionUpdated = new MoveableEntity.MoveableEntityDirectionUpdated(nextZombie.UpdateParachuteRotation);
        nextZombie._moveEntity._withLayerAdjust = true;
        nextZombie.SetState(ZombieStateType.INGAME_WALKING);
        nextZombie.HideShadow();
        // The next spawn comes 1 to 3 seconds later.
        this._delayToNextZombie = 1f + UnityEngine.Random.value * 2f;
        nextZombie._hitByBullet = false;
        nextZombie.ResetHealthbar();
    }

    /// <summary>
    /// A shot needs the pointer strictly above the origin. It is refused while any bullet is still
    /// THROWN, so only one volley flies at a time.
    /// </summary>
    public void FireBullet(float x, float y)
    {
        if (y <= this._evvadexPosition.y)
        {
            return;
        }

        List<int> availableBullets = new List<int>();
        bool theresThrown = false;
        for (int i = 0; i < this._bullets.Count; i++)
        {
            if (this._bullets[i]._state == BulletState.HIDDEN)
            {
                if (i != this._numLastBulletFired)
                {
                    availableBullets.Add(i);
                }
            }
            else if (!theresThrown && this._bullets[i]._state == BulletState.THROWN)
            {
                theresThrown = true;
            }
        }

        if (theresThrown)
        {
            return;
        }

        // Atan of the slope yields -π/2 to π/2. When x equals the origin x, the float division
        // gives +Infinity and Atan gives π/2.
        float angle = Mathf.Atan((y - this._evvadexPosition.y) / (x - this._evvadexPosition.x));
        // Volley bullets beyond the number of free bullets are skipped, so with few hidden bullets
        // a TRIPLE or SCATTER volley can be partial.
        for (int i = 0; i < this._angles.Count; i++)
        {
            if (i < availableBullets.Count)
            {
                Bullet bullet = this._bullets[availableBullets[i]];
                float delay = 0f;
                if (i < this._delays.Count)
                {
                    delay = this._delays[i];
                }

                bullet.SetTarget(this._evvadexPosition, this._angles[i] + angle, delay);
                this._numLastBulletFired = availableBullets[i];
            }
        }

        // When the last power shot is used, the type reverts to NORMAL, which hides the window and
        // then reports 0 shots.
        if (this._bulletCount > 0)
        {
            this._bulletCount--;
            if (this._bulletCount <= 0)
            {
                this.SetBulletType(PowerBulletType.NORMAL);
            }

            this._slingshotUI.UpdateShots(this._bulletCount);
        }

        Singleton.GetInstance()._mainCharacter._spriterAnimation.ForcePlay("fire", false);
        // For the next 0.3 s, MouseMove leaves the fire animation alone.
        this._delayEvvadexAnimation = 0.3f;
        AppManager.GetInstance().PlaySFX("slingshot_throw", false);
    }

    /// <summary>
    /// Zombies are hidden without changing their states.
    /// </summary>
    public void HideBullets()
    {
        for (int i = 0; i < this._bullets.Count; i++)
        {
            Bullet bullet = this._bullets[i];
            bullet.SetHidden();
        }

        for (int i = 0; i < this._zombieManager._zombieList.Count; i++)
        {
            this._zombieManager._zombieList[i].SetVisible(false);
        }
    }

    /// <summary>
    /// The check uses a strict &lt;, so a pointer exactly at the origin height still aims here,
    /// although FireBullet ignores it.
    /// </summary>
    public void MouseMove(float x, float y)
    {
        if (y < this._evvadexPosition.y)
        {
            return;
        }

        if (this._delayEvvadexAnimation <= 0f)
        {
            float angle = Mathf.Atan((y - this._evvadexPosition.y) / (x - this._evvadexPosition.x));
            Singleton.GetInstance()._mainCharacter.StoneDefenseAimAnimation(angle);
        }
    }

    /// <summary>
    /// HitZombie stops at the first zombie hit, so each bullet damages at most one zombie per call
    /// before exploding.
    /// </summary>
    public void CheckHitZombies()
    {
        for (int i = 0; i < this._bullets.Count; i++)
        {
            Bullet bullet = this._bullets[i];
            if (bullet.IsThrown())
            {
                Vector2 bulletPosition = bullet.GetPosition();
                if (this.HitZombie(bulletPosition.x, bulletPosition.y))
                {
                    bullet.SetExplosion();
                }
            }
        }
    }

    /// <summary>
    /// Only zombies that are neither FINISHED nor ESCAPED, have an open parachute and contain the
    /// point can be hit. When parachute.Hit() returns false, the zombie is dazed, its path is
    /// cleared and it falls at speed 500 toward y -50. A mystery crate appears only for NORMAL
    /// shots. Score is added whenever health drops to zero or below, whatever Hit returned.
    /// </summary>
    public bool HitZombie(float x, float y)
    {
        for (int o = 0; o < this._zombieManager._zombieList.Count; o++)
        {
            Zombie zombie = this._zombieManager._zombieList[o];
            if (zombie._state != ZombieStateType.FINISHED && zombie._state != ZombieStateType.ESCAPED && zombie._parachute._state == ParachuteState.OPEN && zombie.HitTest(x, y))
            {
                zombie.DecrementHealthBar();

                if (!zombie._parachute.Hit())
                {
                    zombie.PlayAnimation("dazed", null, true);
                    zombie._moveEntity.Stop();
                    zombie._moveEntity.SetZLayer(-0.3f);
                    zombie._moveEntity._path.Clear();
                    zombie._moveEntity._speed = 500f;
                    zombie._moveEntity._withLayerAdjust = false;
                    zombie._hitByBullet = true;
                    zombie.GoToPoint(zombie._moveEntity._position.x, -50f);
                    if (this._type == PowerBulletType.NORMAL)
                    {
                        ZombieManager.GetInstance().ShowMysteryCrate(zombie);
                    }

                    AchievementManager.GetInstance().Trigger(AchievementTriggerType.SLING_KILL);
                }

                if (zombie.GetHealth() <= 0)
                {
                    LevelManager.GetInstance().AddScore(this._hitscore, true);
                    zombie._cashText.SetCashValue(this._hitscore, 0);
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each step runs in order: the animation timer, the spawn countdown, bullet movement, and then
    /// hit tests, so collisions use the positions reached this frame.
    /// </summary>
    public void Update(float delta)
    {
        if (this._paused)
        {
            return;
        }

        if (this._delayEvvadexAnimation > 0f)
        {
            this._delayEvvadexAnimation -= delta;
        }

        if (!this._end)
        {
            this._delayToNextZombie -= delta;
            if (this._delayToNextZombie <= 0f)
            {
                this.ActivateZombie();
            }
        }

        for (int i = 0; i < this._bullets.Count; i++)
        {
            Bullet bullet = this._bullets[i];
            bullet.UpdateBullet();
        }

        this.CheckHitZombies();
    }

    public void SetPause(bool pause)
    {
        this._paused = pause;
    }

    /// <summary>
    /// The bullets are destroyed and the lists released, but _bulletParent is kept.
    /// PrepareLevelStart rebuilds everything cleared here.
    /// </summary>
    public void Destroy()
    {
        this._zombieManager = null;
        if (this._startPoints != null)
        {
            this._startPoints.Clear();
        }

        this._startPoints = null;
        if (this._endPoints != null)
        {
            this._endPoints.Clear();
        }

        this._endPoints = null;
        this._sky = null;

        for (int i = 0; i < this._bullets.Count; i++)
        {
            this._bullets[i].Destroy();
        }

        this._bullets.Clear();
    }
}
