/*
 * Keeps a single lazily created door that drives a town-specific Spriter animation. SetupDoor must
 * run before OpenDoor and CloseDoor do anything, and SetDoorPoints supplies the two y positions
 * OpenDoor compares against. The side recorded on opening decides which close animation CloseDoor
 * plays. Update must be called each frame to advance the animation.
 */
using UnityEngine;

public class Door
{ 
    private static Door SINGLE_INSTANCE = null;

    public static Door GetInstance()
    {
        if (SINGLE_INSTANCE == null)
        {
            SINGLE_INSTANCE = new Door();
        }
        return SINGLE_INSTANCE;
    }

    public enum DoorState
    {
        OPEN_OUT,
        OPEN_IN,
        CLOSED
    }

    private SpriterAnimatedSprite _doorSpriter;
	private float doorOut;
	private float doorIn;

    private string openAnimation1 = "open1";
    private string openAnimation2 = "open2";
    private string closeAnimation1 = "close1";
    private string closeAnimation2 = "close2";


	private DoorState _state;

	public Door()
	{ 
        _doorSpriter = null;
		_state = DoorState.CLOSED;
	}

    public void SetupDoor(GameObject doorObj)
    {
        int townID = LevelManager.GetInstance()._townData._ID;
        // The animation name is built from the current town's ID; for example, town 2 uses
        // "door2".
        _doorSpriter = new SpriterAnimatedSprite("door" + townID);
        _doorSpriter.SetParent(doorObj);

        Vector3 temp = doorObj.transform.localPosition;
        temp.z = -GlobalVariables.FLOORZ;
        doorObj.transform.localPosition = temp;

        _doorSpriter._gameObject.transform.localPosition = Vector3.zero;
        _doorSpriter.Play("default",false);

        openAnimation1 = "open1";
        openAnimation2 = "open2";
        closeAnimation1 = "close1";
        closeAnimation2 = "close2";

        // Towns 5 and 8 use the first open and close animations for both sides.
        if (LevelManager.GetInstance()._townID == 5 || LevelManager.GetInstance()._townID == 8)
        {
            openAnimation2 = "open1";
            closeAnimation2 = "close1";
        }
    }

	public void SetDoorPoints()
	{
		doorOut = LevelWaypointData.GetInstance ().GetDoorOutY ();
		doorIn = LevelWaypointData.GetInstance ().GetDoorInY ();
	}

    public void SetDoorSpritesZ(float zlayer)
    {
        _doorSpriter.SetSpriteZ(zlayer);
    }

	public void OpenDoor(float yPos)
	{
        if (_doorSpriter == null)
            return;

		// check which side the door we got to enter
		float outdis = Mathf.Abs (yPos - doorOut);
		float indis = Mathf.Abs (yPos - doorIn);
		// Opens toward whichever point is nearer the given y; for example, doorOut 100, doorIn 300
		// and y 180 give distances 80 and 120, so OPEN_OUT. Town 3 always opens outward.
		if (outdis < indis || LevelManager.GetInstance()._townID == 3)
		{ 
			_state = DoorState.OPEN_OUT;
            _doorSpriter.Play(openAnimation1,false);
		}else
		{ 
			_state = DoorState.OPEN_IN;
            _doorSpriter.Play(openAnimation2, false);
		}

		AppManager.GetInstance ().PlaySFX ("door_open", false); 
	}

	public void CloseDoor()
	{
        if (_doorSpriter == null)
            return;

        // A door already CLOSED plays nothing, except in town 3, which always plays the first
        // close animation.
        if (_state == DoorState.OPEN_OUT || LevelManager.GetInstance()._townID == 3)
        { 
            _doorSpriter.Play(closeAnimation1, false);
        }else if (_state == DoorState.OPEN_IN)
        { 
            _doorSpriter.Play(closeAnimation2, false);
        }
        
		_state = DoorState.CLOSED;
	}

	public void Update()
	{
        if (_doorSpriter != null)
            _doorSpriter.Update();
	}

	public void Destroy()
	{
        _state = DoorState.CLOSED;

        // With the Spriter object gone, OpenDoor, CloseDoor and Update do nothing until SetupDoor
        // runs again.
        if (_doorSpriter!=null)
            Object.Destroy(_doorSpriter._gameObject);

        _doorSpriter = null;
        _doorSpriter = null;
	}
}
