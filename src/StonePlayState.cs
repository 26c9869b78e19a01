/*
 * Runs the stone-defense round. Start caches the zombie and stone-defense managers, resets the
 * main character's flip and shows the HUD. Each Update then advances the HUD, the zombies, the
 * defense logic and the character animation, in that order. A press fires a bullet at the pointer
 * and is also passed to the power-up crate.
 */
using UnityEngine;

public class StonePlayState : GameState
{
    public ZombieManager _zombieManager;
    
    public StoneDefenseManager _stoneDefManager;
    
    private StoneHud _hud;

    public string GetName()
    {
        return "WhackEntranceState";
    }

    public void Start()
    {
        _zombieManager      = ZombieManager.GetInstance();
        _stoneDefManager    = StoneDefenseManager.GetInstance();

        Singleton.GetInstance()._mainCharacter.UndoFlip();
        // The explicit cast throws if the window registered under UI_Type.HUD is not a StoneHud.
        // If that lookup returns null, Show fails instead.
        _hud        = (StoneHud)UIManager.GetInstance().GetWindow(UI_Type.HUD);
        _hud.Show();
    }

    public void Stop()
    {

    }

    public void Update(float delta)
    {
        _hud.Update();

        _zombieManager.UpdateStoneDefense();
        _stoneDefManager.Update(delta);
        
        Singleton.GetInstance()._mainCharacter._spriterAnimation.Update();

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

    public bool MouseDown(float x, float y)
    {
        // The crate's result is ignored, so a press always fires a bullet too. The method returns
        // false either way.
        _stoneDefManager.FireBullet(x, y);
        _zombieManager._powerUpCrate.MouseDown(x, y);

        return false;
    }

    public bool MouseUp(float x, float y)
    {
        return false;
    }

    public void MouseMove(float x, float y)
    {
        _stoneDefManager.MouseMove(x, y);
    }

    public void MouseDown2(float x, float y)
    {
        
    }

    public void MouseUp2(float x, float y)
    {
        
    }
}
