/*
 * Runs the HUD for the whack-pattern minigame: a slot machine of up to five frames reveals the
 * zombie pattern that WhackPatternManager generates. Construction registers this HUD with the
 * manager. SetUpSlotMachine sizes the slot frames and creates the reel arrays; AnimateSlotMachine
 * and ShowCorrectIcon index those arrays, so it must run first, and until then Update skips the
 * reels. Update starts one reel per frame and hides each after its countdown, revealing the zombie
 * icon under it. ShowCorrectIcon marks matched entries and rolls a new pattern after the last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WhackPatternHud : Window
{
    public delegate void EndTimeEvent();
    public EndTimeEvent _endTimeEvent;

    private List<GMSprite> _zombieIcons;
    private List<GMSprite> _slotMachineParts;
    private List<GMSprite> _correctSprite;
    private List<float> _slotPartZ;
    private List<ZombieData> _zombieList;
    /// <summary>
    /// One reel animation per pattern entry, created lazily in AnimateSlotMachine.
    /// </summary>
    private SpriterAnimatedSprite[] slotAnim;
    /// <summary>
    /// Number of numbered zombie, slot and correct sprites scanned in the prefab.
    /// </summary>
    private int _MAX_SET_IN_PREFAB = 5;
    /// <summary>
    /// Sprite ids of the left, centre and right machine pieces, read from the first slot sprite.
    /// </summary>
    private int _slotLeftPart;
    private int _slotCenter;
    private int _slotRightPart;
    /// <summary>
    /// Index of the next reel to start; Update raises it by one per frame until it reaches the reel
    /// count.
    /// </summary>
    private int toPlayAnim = 0;
    /// <summary>
    /// Per-reel countdown in seconds before the reel stops and its zombie icon appears.
    /// </summary>
    private float[] timeToStopAnim;
    /// <summary>
    /// x shift added to every slot frame when fewer than five are used.
    /// </summary>
    private float _THREE_OFFSET_X = 0.08f;


    private WhackPatternManager _whackMan;

    public WhackPatternHud() : base()
    {
        SetupWindow("WhackPatternHud");

        GMTween tween = _gameObject.GetComponent<GMTween>();
        tween.SetupFromAbove(0.4f);
        tween._time = 0.3f;
        tween._windowShowEvent = new GMTween.WindowShowEvent(Shown);

        _state = WindowState.HIDDEN;
        _uiType = UI_Type.WHACK_PATTERN;

        AssignElements();
        _whackMan = WhackPatternManager.GetInstance(); //use instance to manipulate patterns
        // Registers this HUD with the manager so the manager can reach it.
        _whackMan.patternHud = this;
    }

    private void AssignElements()
    {
        //Zombie display elements
        _zombieIcons = new List<GMSprite>();
        // The three lists are indexed in step: SetZombiePattern reads _slotMachineParts[i] and
        // _correctSprite[i] for each zombie icon, so the prefab needs at least as many slots and
        // correct marks as zombies.
        _slotMachineParts = new List<GMSprite>();
        _correctSprite = new List<GMSprite>();
        _slotPartZ = new List<float>();

        for (int i = 1; i <= _MAX_SET_IN_PREFAB; i++)
        {
            var keyZombie = "zombie" + i.ToString();
            if (_sprites.ContainsKey(keyZombie))
            {
                GMSprite temp = _sprites[keyZombie];
                _zombieIcons.Add(temp);

                Vector3 temp2 = temp.gameObject.transform.position;
                // Parked at z 1000 until SetZombiePattern places each icon over its slot.
                temp2.z = 1000.0f;
                temp.gameObject.transform.position = temp2;
            }

            var keySlot = "slot" + i.ToString();
            if (_sprites.ContainsKey(keySlot))
            {
                _slotMachineParts.Add(_sprites[keySlot]);
                // Each slot's original z is stored so SetUpSlotMachine can restore it after
                // hiding.
                _slotPartZ.Add(_sprites[keySlot].gameObject.transform.position.z);
            }

            var keyCorrect = "correct" + i.ToString();
            if (_sprites.ContainsKey(keyCorrect))
            {
                _correctSprite.Add(_sprites[keyCorrect]);
            }
        }

        // Requires at least one "slot" sprite; the piece ids come from slot1's collection.
        _slotLeftPart = _slotMachineParts[0].GetSpriteIdByName("machine_p1");
        _slotCenter = _slotMachineParts[0].GetSpriteIdByName("machine_p2");
        _slotRightPart = _slotMachineParts[0].GetSpriteIdByName("machine_p3");
    }

    private void SyncWithLevelData()
    {
    }

    public override void AssignButtonFunctions()
    {
        //no active buttons in this hud anymore
    }

    /// <summary>
    /// After the slide-in, input is registered, the first pattern is rolled, and toPlayAnim is
    /// reset so the reels start again from the first.
    /// </summary>
    public void Shown()
    {
        InputManager.GetInstance().PushLayer(eInputLayers.INGAME_HUD, this, LayerControl.PROCESS_THIS_LAYER_IF_HIT);
        RefreshButtonHitboxes();

        UIManager.GetInstance().SetBlackLayer(GlobalVariables.BLACK_LAYER);
        UIManager.GetInstance().HideBlackFade();

        SetZombiePattern();

        toPlayAnim = 0;
    }

    public override void Show()
    {
        base.Show();
    }

    //------Update-----------------
    public void Update()
    {
        if (_pauseTime)
        {
            return;
        }

        // Null until SetUpSlotMachine has run.
        if (slotAnim != null)
        {
            for (int i = 0; i < slotAnim.Length; i++)
            {
                // Play is called only on the frame toPlayAnim equals i, so reel i starts i frames
                // after the reset: reel 0 on the first frame, reel 1 on the next.
                if (toPlayAnim == i)
                {
                    slotAnim[i].Play("slot_zombie", true);
                }
                slotAnim[i].Update();

                // Once the countdown is below zero this branch runs on every later frame, keeping
                // the reel hidden and the icon shown.
                if (timeToStopAnim[i] < 0.0f)
                {
                    slotAnim[i].Stop();
                    slotAnim[i].SetVisible(false);
                    _zombieIcons[i].SetVisible(true);
                }
                else
                {
                    // E.g. reel 2 counts down 0.3 + 0.2 × 2 = 0.7 seconds.
                    timeToStopAnim[i] -= Time.deltaTime;
                }
            }
            // Stops at the reel count so no reel is started again until Shown resets it.
            if (toPlayAnim < slotAnim.Length)
            {
                toPlayAnim += 1;
            }
        }
    }

    public void UpdateZombieList()
    {

    }

    public void SetZombiePattern()
    {
        // Rolls a new pattern in the manager. For each of the first zombieCount icons it picks
        // sprite "z"+pattern value, hides the correct mark and sets the icon just in front of and
        // slightly above its slot. Icons past the count go to z layer 1000.
        _whackMan.GeneratePattern();
        for (int i = 0; i < _zombieIcons.Count; i++)
        {
            GMSprite temp = _zombieIcons[i];
            GMSprite slotPart = _slotMachineParts[i];
            if (i < _whackMan.zombieCount)
            {
                var actualIndex = temp.GetSpriteIdByName("z" + _whackMan.whackZombiePattern[i]);
                temp.SwitchCollectionAndSprite(temp.Collection, actualIndex);
                _correctSprite[i].SetVisible(false);

                Vector3 newPos = slotPart.gameObject.transform.position;
                newPos.z += 0.01f;
                newPos.y += 0.02f;
                temp.gameObject.transform.position = newPos;

            }
            else
            {
                temp.SetZLayer(1000.0f);
            }
            // Every icon is hidden here; Update reveals each once its reel stops.
            temp.SetVisible(false);
        }
        // E.g. three zombies play "slotmachine_3".
        AppManager.GetInstance().PlaySFX("slotmachine_" + _whackMan.zombieCount, false);
    }

    //Called only when reaching next pattern level
    public void SetUpSlotMachine(int slotCount)
    {
        // Slots within slotCount get their z back and show; the first takes the left piece, the
        // last the right and the rest the centre, e.g. 3 gives left, centre, right. Checking index
        // 0 first means a count of 1 shows only a left piece. Slots past the count go to z layer
        // 100 and hide.
        for (int i = 0; i < _slotMachineParts.Count; i++)
        {
            GMSprite sp = _slotMachineParts[i];

            if (i < slotCount)
            {
                Vector3 restorePos = sp.gameObject.transform.position;
                restorePos.z = _slotPartZ[i];
                sp.gameObject.transform.position = restorePos;
                sp.SetVisible(true);
                if (i == 0)
                {
                    sp.SwitchCollectionAndSprite(sp.Collection, _slotLeftPart);
                }
                else if (i == slotCount - 1)
                {
                    sp.SwitchCollectionAndSprite(sp.Collection, _slotRightPart);
                }
                else
                {
                    sp.SwitchCollectionAndSprite(sp.Collection, _slotCenter);
                }
            }
            else
            {
                sp.SetZLayer(100.0f);
                sp.SetVisible(false);
            }

            Vector3 newPos = sp.gameObject.transform.position;
            // The shift is added to the current position, so each call with fewer than five slots
            // moves every frame another 0.08.
            if (slotCount < _MAX_SET_IN_PREFAB)
            {
                newPos.x += _THREE_OFFSET_X;
            }

            sp.gameObject.transform.position = newPos;
        }

        // Sized by the manager's zombieCount, not slotCount; fresh arrays make AnimateSlotMachine
        // create new reels for every entry.
        slotAnim = new SpriterAnimatedSprite[_whackMan.zombieCount];
        timeToStopAnim = new float[_whackMan.zombieCount];

        AnimateSlotMachine();
    }


    public override void Destroy()
    {
        UnityEngine.Object.Destroy(_gameObject);
    }


    /// <summary>
    /// idx is the pattern position just matched; a value beyond the list throws. Matching the last
    /// one (e.g. idx 3 of 4) rolls a new pattern and restarts the reels.
    /// </summary>
    public void ShowCorrectIcon(int idx)
    {
        _correctSprite[idx].SetVisible(true);
        if (idx == _whackMan.zombieCount - 1)
        {
            SetZombiePattern();
            AnimateSlotMachine();
            AppManager.GetInstance().PlaySFX("match3_hint1", false);
        }
    }

    public void AnimateSlotMachine()
    {
        for (int i = 0; i < _whackMan.zombieCount; i++)
        {
            // Each new reel is parented to its slot frame and pushed to z 1000.
            if (slotAnim[i] == null)
            {
                slotAnim[i] = new SpriterAnimatedSprite("slot_zombie");
                slotAnim[i]._gameObject.transform.parent = _slotMachineParts[i].gameObject.transform;

                Vector3 temp = slotAnim[i]._gameObject.transform.position;
                temp.z = 1000.0f;
                slotAnim[i]._gameObject.transform.position = temp;
            }

            // Stop times stagger left to right: 0.3, 0.5, 0.7 seconds.
            timeToStopAnim[i] = 0.3f + 0.2f * i;
            slotAnim[i].SetVisible(true);
        }
    }
}
