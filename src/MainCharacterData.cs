/*
 * Holds a playable character's base stats and the stats derived from them for play.
 * MainCharacterSavedData.SyncWithCurrentLevel copies the stats of character 1 or 2 from
 * GMDataManager. For character 1 only, it then adds the bonuses of the active profile's clothes
 * upgrade level, using UpgradeManager and constants from GMDataManager.
 */
using UnityEngine;

public class MainCharacterData
{
    public int _ID;
    public string _nameID;
    public int _walkSpeed;
    public int _attackStrength;
    public int _health;
    public int _maxQueueTasks;
    public string _spriter;

    public MainCharacterData()
    {
        _ID = 1;
        _nameID = "BONNIE";
        _walkSpeed = 250;
        _attackStrength = 1;
        _health = 5;
        _maxQueueTasks = 5;
        _spriter = "bonnie";
    }
}

public class MainCharacterSavedData
{
    public int _attackStrength;
    public int _health;
    public int _speed;
    public int _maxQueueTasks;
    public bool _useUpgradedSpriter;

    /// <summary>
    /// These defaults hold only until SyncWithCurrentLevel overwrites the four numeric stats.
    /// </summary>
    public MainCharacterSavedData()
    {
        _attackStrength = 1;
        _health = 4;
        _speed = 250;
        _maxQueueTasks = 5;
        _useUpgradedSpriter = false;
    }

    public void SyncWithCurrentLevel(bool isBonnie = true)
    {
        // The flag selects data id 1 when true and 2 otherwise; the upgrade step below runs only
        // for id 1.
        int ID = 1;
        if (!isBonnie) ID = 2;
        MainCharacterData data = GMDataManager.GetInstance().GetMainCharacterData(ID);
        _attackStrength = data._attackStrength;
        _health = data._health;
        _speed = data._walkSpeed;
        _maxQueueTasks = data._maxQueueTasks;
        
        if (isBonnie)
        {
            int upgradeLevel = PlayerDataManager.GetInstance().GetActiveProfile().GetBonnieLevel();
            // Level 0 means no upgrade and keeps the base stats; level N reads upgrade index N -
            // 1, so level 2 uses element 1.
            if (upgradeLevel == 0)
            {
                return;
            }
            BonnieClothesUpgrade upgrade = UpgradeManager.GetInstance()._bonnieClothesUpgrades[upgradeLevel-1];
            
            // The effects are checked independently, so one upgrade can add speed, health and
            // attack together; the health bonus also sets _useUpgradedSpriter.
            if (upgrade.HasEffect(BonnieClothesEffect.SPEED_INCREASED))
            {
                _speed += GMDataManager.GetInstance().GetGameConstant("bonnieupgrade_addspeed");
            }
            if (upgrade.HasEffect(BonnieClothesEffect.ADD_RESISTANCE))
            {
                _health += GMDataManager.GetInstance().GetGameConstant("bonnieupgrade_health");
                _useUpgradedSpriter = true;
            }
            if (upgrade.HasEffect(BonnieClothesEffect.ATTACK_INCREASED))
            {
                _attackStrength += GMDataManager.GetInstance().GetGameConstant("bonnieupgrade_attack");
            }            
        }
        
    }
}
