/*
 * Side quest in which a VIP character with a health bar must be protected. Prepare creates the
 * position prefab and attaches a spriter animation and a shadow to its vip child. It attaches a
 * health bar, with Data's life value, to its healthbar child. Each HitVip call costs one life and
 * plays a hit or faint animation. When health reaches zero the quest is marked complete and HitVip
 * returns true, so completion here means the VIP fainted.
 */
using UnityEngine;

public class ProtectSideQuest : SideQuest
{
    private const int _TUTORIAL_ID = 33;

    private CharacterHealthBar _healthBar;
    private GameObject _vipObject;
    private SpriterAnimatedSprite _vipSpriter;

	private bool _isSpriter;
	private bool _tutorialShown;
	private bool _tutorialOn;

    private string _animationName = string.Empty;

    public override void Prepare()
    {
        // usespriter must be the text true or false, because any other value makes bool.Parse
        // throw.
        _isSpriter = bool.Parse(Data.GetData("usespriter"));
        string objectPos = Data.GetData("positionobject");
        string pre = "GMPrefabs/SideQuests/" + objectPos;
        if(AppManager.GetInstance().IsPhone())
        {
            pre += "_phone";
        }
        GameObject pro = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab(pre));
        pro.transform.parent = _gameObject.transform;
        // The prefab is expected to hold children named vip and healthbar. Without a vip child,
        // tVip.gameObject below throws.
        Transform tVip = pro.transform.FindChild("vip");
        Transform tHealth = pro.transform.FindChild("healthbar");
        _vipObject = tVip.gameObject;
        _vipSpriter = new SpriterAnimatedSprite("sidequest_ani");
        _vipSpriter._gameObject.transform.parent = tVip;
        _vipSpriter._gameObject.transform.localPosition = Vector3.zero;
        _animationName = Data.GetData("animatedsprite");

		// With usespriter set, the VIP starts on its _scared animation. Otherwise it plays the
		// base animation name with false instead of true.
		if(_isSpriter)
		{
			_vipSpriter.Play(_animationName + "_scared", true);
		}
		else
		{
			_vipSpriter.Play(_animationName, false);
		}

        GameObject shadow = new GameObject();
        shadow.transform.parent = _vipSpriter._gameObject.transform;
        shadow.name = "shadow";
        // In town 7 the shadow sits slightly higher than the sprite's origin.
        if(LevelManager.GetInstance()._townID == 7)
        {
            shadow.transform.localPosition = new Vector3(0f, 0.01f, 0.1f);
        }
        else
        {
            shadow.transform.localPosition = new Vector3(0f, 0f, 0.1f);
        }
        GMSprite gmSprite = shadow.AddComponent<GMSprite>();
        gmSprite.SetSpriteDetails("SpriteCollections/UI/hud", 0);
        int spriteId = gmSprite.GetSpriteIdByName("shadow");
        gmSprite.SwitchCollectionAndSprite(gmSprite.Collection, spriteId);
        
        int lifes = Data.GetDataInt("life");
        _healthBar = new CharacterHealthBar(lifes);
        // The VIP starts at full health.
        _healthBar.SetHealth(lifes, false);
        _healthBar.GetGameObject().transform.parent = tHealth;
        _healthBar.GetGameObject().transform.localPosition = Vector3.zero;
    }

    public override void Destroy()
    {
        _healthBar = null;
        _vipObject = null;
        _vipSpriter = null;
        Data = null;
        GameObject.Destroy(_gameObject);
    }

    public override void PrepareTutorials()
    {
        TutorialManager tutorialManager = TutorialManager.GetInstance();
        int tutId = _TUTORIAL_ID;
        if(_tutorialShown == true)
            return;
        int isShown = PlayerDataManager.GetInstance().GetActiveProfile().GetTutorial(tutId);
        _tutorialShown = (isShown == 1);
        if(_tutorialShown == true)
            return;
        _tutorialOn = tutorialManager.TriggerSidequestTutorial(tutId);
        _tutorialShown = _tutorialOn;
        if(_tutorialOn == true)
        {
            tutorialManager.SetTarget(_vipObject);
        }
    }

    public override void ProcessTutorials()
    {
        TutorialManager tutorialManager = TutorialManager.GetInstance();
        if(_tutorialOn == true)
        {
            _tutorialOn = false;
            if(tutorialManager.GetCurrentTutorialID() == _TUTORIAL_ID)
            {
                tutorialManager.IncrementNode();
            }
        }
    }

    public override void Update()
    {
        // The animation keeps updating after completion so the faint animation can finish; only
        // the health bar stops.
        if(_isSpriter)
		{
			_vipSpriter.Update();
		}
		if(IsCompleted() == true)
            return;
        _healthBar.Update(Time.deltaTime);
    }

    public bool InHitRange(GameObject obj)
    {
        Vector3 pos = obj.transform.position;
        Vector3 vipPos = _vipObject.transform.position;
        // Copying the VIP's z ignores depth, so distance is measured in the x-y plane only. For
        // example, offsets of 3 and 4 give 5, which is compared against BONNIE_WHACK_RANGE_WORLD.
        pos.z = vipPos.z;
        float dist = Vector3.Distance(pos, vipPos);
        return (dist < GlobalVariables.BONNIE_WHACK_RANGE_WORLD);
    }

    public override bool HitVip()
    {
        _healthBar.DecrementHealth(1);
        // Each hit also advances this quest's tutorial if it is showing.
        ProcessTutorials();
        if(_healthBar.GetHealth() > 0)
        {
			if(_isSpriter)
			{
				_vipSpriter.ForcePlay(_animationName + "_hit", false);
	            // When the hit animation ends, PlayIdleAnimation goes back to the scared animation
	            // and clears this delegate.
	            _vipSpriter.animationCompleteDelegate = new SpriterAnimatedSprite.AnimationCompleteDelegate(this.PlayIdleAnimation);
			}
            return false;
        }
		if(_isSpriter)
		{
            // Clearing the delegate stops the idle animation from replacing the faint pose.
            _vipSpriter.ForcePlay(_animationName + "_faint", false);
            _vipSpriter.animationCompleteDelegate = null;
		}
        // SetCompleted fires the finished event only the first time. Later HitVip calls still
        // decrement health and return true.
        SetCompleted();
        return true;
    }

    public bool IsAlive()
    {
        return (_healthBar.GetHealth() > 0);
    }

    public override GameObject GetVIPObject()
    {
        return _vipObject;
    }

	public void PlayIdleAnimation()
	{
        _vipSpriter.Play(_animationName + "_scared", true);
        _vipSpriter.animationCompleteDelegate = null;
	}

	public void PlayThankfulAnimation()
	{
        Debug.Log("PlayThankfulAnimation()");
		_vipSpriter.Play(_animationName + "_thankful", false);
        _vipSpriter.animationCompleteDelegate = null;
	}

    public void HideHealthBar()
    {
        _healthBar.SetVisible(false);
    }
}
