/*
 * One flower slot in the arrangement, drawn as a sprite whose name is the flower type's icon name
 * plus a suffix for its state. The suffix gives an outline while HIDDEN and a glow while ACTIVE;
 * SHOWN uses the bare icon and plays a particle burst. Load resets the slot to HIDDEN for a new
 * round. It creates the burst particles only once, as a sibling under the same parent. Show
 * deactivates UNUSED slots.
 */
using UnityEngine;

public class FlowerItem : GMSpriteObject
{
    public enum FlowerState
    {
        UNUSED,
        HIDDEN,
        ACTIVE,
        SHOWN
    }

    private const string OUTLINE_SUFFIX = "_outline";
    private const string ACTIVE_SUFFIX = "_glow";

    private GMParticles _burstParticles;

    private FlowerState _currentState;
    private FlowerType _flowerType;

    public FlowerState CurrentState {
        get { return _currentState; }
    }

    public FlowerType Type {
        get { return _flowerType; }

        set
        {
            // Assigning the current type returns early with no sprite reload. Unlike SetType, the
            // setter shows the bare icon with no outline suffix.
            if (_flowerType == value) {
                return;
            }

            _flowerType = value;
            SetSpriteDetails(FlowerMenu.FLOWER_COLLECTION, FlowerMenu.FlowerIcons[value]);
            this.gameObject.name = value.ToString();
        }
    }

    public void Load(FlowerPositions data)
    {
        _currentState = FlowerState.HIDDEN;
        // Uses SetType rather than the Type setter, so the outline sprite is applied and there is
        // no early return on an unchanged type.
        SetType(data.type);

        gameObject.transform.localPosition = data.position;

        if (_burstParticles == null)
        {
            _burstParticles = new GMParticles("micro_flower_burst");
            _burstParticles._gameObject.transform.parent = gameObject.transform.parent;
            _burstParticles._gameObject.transform.localPosition = gameObject.transform.localPosition;
        }

        _burstParticles._gameObject.SetActive(false);
    }

    public void SetType(FlowerType type)
    {
        _flowerType = type;
        SetSpriteDetails(FlowerMenu.FLOWER_COLLECTION, FlowerMenu.FlowerIcons[type] + OUTLINE_SUFFIX);
    }

    public void SetState(FlowerState newState)
    {
        // Repeating the current state does nothing, so the burst plays once for each transition
        // into SHOWN.
        if (newState == _currentState) {
            return;
        }

        _currentState = newState;
        string spriteName = FlowerMenu.FlowerIcons[_flowerType];

        // For example, a flower going ACTIVE gets its icon name plus "_glow"; SHOWN and UNUSED
        // keep the bare name.
        if (_currentState == FlowerState.HIDDEN) {
            spriteName += OUTLINE_SUFFIX;
        } else if (_currentState == FlowerState.ACTIVE) {
            spriteName += ACTIVE_SUFFIX;
        } else if (_currentState == FlowerState.SHOWN) {
            _burstParticles._gameObject.SetActive(true);
            _burstParticles.Play();
        }

        SetSpriteDetails(FlowerMenu.FLOWER_COLLECTION, spriteName);
    }

    public void Show()
    {
        gameObject.SetActive(_currentState != FlowerState.UNUSED);

        if (_currentState == FlowerState.SHOWN) {
            SetSpriteDetails(FlowerMenu.FLOWER_COLLECTION, FlowerMenu.FlowerIcons[_flowerType]);
        }        
    }

    public void SetParticlePosition()
    {   
        _burstParticles._gameObject.transform.localPosition = gameObject.transform.localPosition;

        Vector3 worldPosition = _burstParticles._gameObject.transform.localPosition;        
        // Only z is replaced, with -2; x and y follow the flower's local position.
        worldPosition.z = -2;        
        _burstParticles._gameObject.transform.localPosition = worldPosition;
    }
}
