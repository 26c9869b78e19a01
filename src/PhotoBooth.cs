/*
 * Runs the photo microgame round: a zombie cycles through poses on timers, and the player must
 * press the shutter while the target pose is showing. Initialize finds the shutter button and the
 * pose, sample and flash sprites once. Setup or Setup_Test then loads the level's photo data,
 * builds sprite names from the zombie's sprite name and orders the pose list, and Show and Shown
 * prepare the scene and start the cycling. Update advances the poses and fades the flash, and
 * TakePhoto reports the result to the owning MicrogamesWindow. Input arrives through MouseDown,
 * MouseUp and MouseMove and reaches the shutter button only while the window's end flag is clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotoBooth : MonoBehaviour
{
	private const string ZOMBIE_PREFIX = "z";
	private const string SILHOUETTE_SUFFIX = "s";
	private const float FLASH_TIME = 0.3f;

	/// <summary>
	/// Maps each pose type to its sprite-name suffix; it is filled once and shared by all
	/// instances.
	/// </summary>
	private static Dictionary<PhotoGamePoseType, string> POSE_NAME;
	/// <summary>
	/// Maps each pose type to its sprite collection path; it is filled once, so it keeps the
	/// collection paths chosen on the first InitializeStatic call.
	/// </summary>
	private static Dictionary<PhotoGamePoseType, string> POSE_COLLECTION;

	private MicrogamesWindow _mainWindow;
	private PhotoGameData _photoData;

	private Button _shutterButton;

	private GMSprite _poseSprite;
	private GMSprite _poseSprite2;
	private GMSprite _sampleSprite;
	private GMSprite _sampleSprite2;
	private GMSprite _whiteFlash;
	private GMParticles _flashParticles;

	private Dictionary<PhotoGamePoseType, GMSprite> _poseSprites;
	private Dictionary<PhotoGamePoseType, GMSprite> _sampleSprites;

	/// <summary>
	/// Holds this zombie's sprite name for each pose, rebuilt by SetupZombieSprite on every setup.
	/// </summary>
	private Dictionary<PhotoGamePoseType, string> _activeSpriteNames;

	/// <summary>
	/// Index into _poseList of the pose shown now; _timeCounter holds the seconds left on it.
	/// </summary>
	private int _currentPoseIndex;
	private List<PhotoGamePoseData> _poseList;
	private float _timeCounter;
	private bool _playing;

	/// <summary>
	/// Seconds left in the flash fade; zero means no fade is running.
	/// </summary>
	private float _flashTimeCounter;
	
	/// <summary>
	/// Round length from the level's photo data, valid only after Setup or Setup_Test; PhotoGame
	/// reads it to start its timer.
	/// </summary>
	public float GameTime
	{
		get
		{
			return _photoData.gameTime;
		}
	}

	/*
	 * PUBLIC FUNCTIONS
	 */
	public void Initialize(MicrogamesWindow parent)
	{
		_mainWindow = parent;

		// Must run before any sprite names are built, since SetupZombieSprite and SetPose read the
		// static tables.
		InitializeStatic();

		_shutterButton = this.gameObject.GetComponentInChildren<Button>();
		_shutterButton.InitializeFromPrefab();
		_shutterButton.SetToDefault();
		// A shutter press is what takes the photo; the button's own handling decides when it
		// fires.
		_shutterButton._buttonPressedEvent = new Button.ButtonPressEvent(TakePhoto);

		// Includes inactive children so sprites hidden in the prefab are still found; lookups go
		// by exact object name, and a missing one leaves its field null.
		foreach(GMSprite sprite in this.gameObject.GetComponentsInChildren<GMSprite>(true))
		{
			if (sprite.name == "zombie_poseset_1")
			{
				_poseSprite = sprite;
			}
			else if (sprite.name == "zombie_poseset_2")
			{
				_poseSprite2 = sprite;
			}
			else if (sprite.name == "zombie_sample_1")
			{
				_sampleSprite = sprite;
			}
			else if (sprite.name == "zombie_sample_2")
			{
				_sampleSprite2 = sprite;
			}
			else if (sprite.name == "white_flash")
			{
				_whiteFlash = sprite;
			}
		}

		// The particles are parented beside the flash sprite and placed one unit lower in local z,
		// so they sit at the flash position on a separate depth; stopped and with play on awake
		// off, they only play from TakePhoto.
		_flashParticles = new GMParticles("micro_photo");
		_flashParticles._gameObject.transform.parent = _whiteFlash.transform.parent;
		Vector3 particlesPos = _whiteFlash.gameObject.transform.localPosition;
		particlesPos.z--;
		_flashParticles._gameObject.transform.localPosition = particlesPos;
		_flashParticles.Stop();
		_flashParticles._particleSytem.playOnAwake = false;

		// Needs the sprite fields found above, since the dictionaries store those references.
		InitializeSpriteAssignment();
	}

	private static string PHOTO_COLLECTION_1 = "SpriteCollections/microgames/photo";
	private static string PHOTO_COLLECTION_2 = "SpriteCollections/microgames/photo_otherposes";
	private void InitializeStatic()
	{
		// Reset on each call so that the phone paths below apply only when not running on iPad.
		PHOTO_COLLECTION_1 = "SpriteCollections/microgames/photo";
		PHOTO_COLLECTION_2 = "SpriteCollections/microgames/photo_otherposes";
		
		if (!GlobalVariables.IS_IPAD)
		{
			PHOTO_COLLECTION_1 = "SpriteCollections/microgames_phone/photo1_phone";
			PHOTO_COLLECTION_2 = "SpriteCollections/microgames_phone/photo2_phone";
		}
		
		// Entries are added once per process; later calls skip both blocks.
		if (POSE_NAME == null)
		{
			POSE_NAME = new Dictionary<PhotoGamePoseType, string>();
			POSE_NAME.Add(PhotoGamePoseType.HAPPY, "-1");
			POSE_NAME.Add(PhotoGamePoseType.SHY, "-2");
			POSE_NAME.Add(PhotoGamePoseType.ANGRY, "-3");
			POSE_NAME.Add(PhotoGamePoseType.SLEEPING, "-4");
			POSE_NAME.Add(PhotoGamePoseType.PHOTOBOMB, "-5");
		}
		if (POSE_COLLECTION == null)
		{
			POSE_COLLECTION = new Dictionary<PhotoGamePoseType, string>();
			POSE_COLLECTION.Add(PhotoGamePoseType.HAPPY, PHOTO_COLLECTION_2);
			POSE_COLLECTION.Add(PhotoGamePoseType.SHY, PHOTO_COLLECTION_2);
			POSE_COLLECTION.Add(PhotoGamePoseType.ANGRY, PHOTO_COLLECTION_1);
			POSE_COLLECTION.Add(PhotoGamePoseType.SLEEPING, PHOTO_COLLECTION_1);
			POSE_COLLECTION.Add(PhotoGamePoseType.PHOTOBOMB, PHOTO_COLLECTION_1);
		}
	}

	private void InitializeSpriteAssignment()
	{
		// HAPPY and SHY share the second pose and sample sprite, matching their second collection
		// in POSE_COLLECTION; the other three poses share the first.
		_poseSprites = new Dictionary<PhotoGamePoseType, GMSprite>();
		_poseSprites.Add(PhotoGamePoseType.HAPPY, _poseSprite2);
		_poseSprites.Add(PhotoGamePoseType.SHY, _poseSprite2);
		_poseSprites.Add(PhotoGamePoseType.ANGRY, _poseSprite);
		_poseSprites.Add(PhotoGamePoseType.SLEEPING, _poseSprite);
		_poseSprites.Add(PhotoGamePoseType.PHOTOBOMB, _poseSprite);
		
		_sampleSprites = new Dictionary<PhotoGamePoseType, GMSprite>();
		_sampleSprites.Add(PhotoGamePoseType.HAPPY, _sampleSprite2);
		_sampleSprites.Add(PhotoGamePoseType.SHY, _sampleSprite2);
		_sampleSprites.Add(PhotoGamePoseType.ANGRY, _sampleSprite);
		_sampleSprites.Add(PhotoGamePoseType.SLEEPING, _sampleSprite);
		_sampleSprites.Add(PhotoGamePoseType.PHOTOBOMB, _sampleSprite);
	}

	/// <summary>
	/// Uses a fixed sprite name in place of a zombie's.
	/// </summary>
	public void Setup_Test(int testLevel)
	{
		_photoData = MicrogameManager.GetInstance().GetPhotoData(testLevel);
		SetupZombieSprite("1b");
		Setup_PhotoBooth();
	}
	public void Setup(Zombie zombie)
	{
		// The zombie's current activity variable selects the level of photo data.
		_photoData = MicrogameManager.GetInstance().GetPhotoData(zombie.GetCurrentActivity()._activityVariable);
		SetupZombieSprite(zombie._spriter);
		Setup_PhotoBooth();
	}

	/// <summary>
	/// Each name is the prefix, the zombie sprite name and the pose suffix; for the test name "1b"
	/// the HAPPY entry becomes "z1b-1". Entries are overwritten rather than added again, so
	/// repeated setups work.
	/// </summary>
	private void SetupZombieSprite(string zombiename)
	{
		if (_activeSpriteNames == null)
		{
			_activeSpriteNames = new Dictionary<PhotoGamePoseType, string>();
			_activeSpriteNames.Add(PhotoGamePoseType.HAPPY, string.Empty);
			_activeSpriteNames.Add(PhotoGamePoseType.SHY, string.Empty);
			_activeSpriteNames.Add(PhotoGamePoseType.ANGRY, string.Empty);
			_activeSpriteNames.Add(PhotoGamePoseType.SLEEPING, string.Empty);
			_activeSpriteNames.Add(PhotoGamePoseType.PHOTOBOMB, string.Empty);
		}

		_activeSpriteNames[PhotoGamePoseType.HAPPY] = ZOMBIE_PREFIX + zombiename + POSE_NAME[PhotoGamePoseType.HAPPY];
		_activeSpriteNames[PhotoGamePoseType.SHY] = ZOMBIE_PREFIX + zombiename + POSE_NAME[PhotoGamePoseType.SHY];
		_activeSpriteNames[PhotoGamePoseType.ANGRY] = ZOMBIE_PREFIX + zombiename + POSE_NAME[PhotoGamePoseType.ANGRY];
		_activeSpriteNames[PhotoGamePoseType.SLEEPING] = ZOMBIE_PREFIX + zombiename + POSE_NAME[PhotoGamePoseType.SLEEPING];
		_activeSpriteNames[PhotoGamePoseType.PHOTOBOMB] = ZOMBIE_PREFIX + zombiename + POSE_NAME[PhotoGamePoseType.PHOTOBOMB];
	}

	private void Setup_PhotoBooth()
	{
		// Poses do not cycle until Shown sets this.
		_playing = false;

		SetupPoseList();
		SetupSampleSprite();

		_currentPoseIndex = 0;
		// The first entry must exist: an empty posesAvailable list would throw here.
		_timeCounter = _poseList[_currentPoseIndex].duration;
		SetPose(_poseList[_currentPoseIndex].type);

		Show();
	}

	private void SetupPoseList()
	{
		if (_poseList == null)
		{
			_poseList = new List<PhotoGamePoseData>();
		}
		_poseList.Clear();
		// Copies the level's poses so that shuffling never changes the shared photo data.
		_poseList.AddRange(_photoData.posesAvailable);

		if (_photoData.shuffle)
		{
			// Draws poses at random without replacement from a copy, giving a random order of all
			// of them.
			List<PhotoGamePoseData> posesList = new List<PhotoGamePoseData>(_poseList);

			_poseList.Clear();
			for (int i = 0, max = posesList.Count; i < max; i++)
			{
				int index = Random.Range(0, posesList.Count);
				_poseList.Add(posesList[index]);
				posesList.RemoveAt(index);
			}

			// Reversing moves a target pose off the front so the round does not open on the
			// winning pose; for [target, B, C] the result is [C, B, target]. With a single pose,
			// that pose stays first.
			if (_poseList[0].type == _photoData.targetPose)
			{
				_poseList.Reverse();
			}
		}
	}

	private void SetupSampleSprite()
	{
		_sampleSprite.SetVisible(false);
		_sampleSprite2.SetVisible(false);

		_sampleSprites[_photoData.targetPose].SetVisible(true);
		// The target sample shows the pose's silhouette, named by appending "s", e.g. "z1b-3s" for
		// ANGRY with the test sprite name.
		_sampleSprites[_photoData.targetPose].SetSpriteDetails(POSE_COLLECTION[_photoData.targetPose], _activeSpriteNames[_photoData.targetPose] + SILHOUETTE_SUFFIX);
	}

	/// <summary>
	/// Only hides and reveals sprites; their images were set earlier by SetupSampleSprite and
	/// SetPose.
	/// </summary>
	public void Show()
	{
		_poseSprite.SetVisible(false);
		_poseSprite2.SetVisible(false);
		_sampleSprite.SetVisible(false);
		_sampleSprite2.SetVisible(false);
		_whiteFlash.SetVisible(false);

		_sampleSprites[_photoData.targetPose].SetVisible(true);
		_poseSprites[_poseList[_currentPoseIndex].type].SetVisible(true);
	}

	/// <summary>
	/// Called once the window is on screen: hides the flash and particles, refreshes the shutter's
	/// hit box and starts the pose cycling.
	/// </summary>
	public void Shown()
	{
		_whiteFlash.SetVisible(false);

		_flashParticles.Stop();
		_flashParticles._gameObject.SetActive(false);

		_shutterButton.UpdateHitBox();

		_playing = true;
	}

	private void Update()
	{
		if (_playing)
		{
			// Leftover time below zero is dropped; the next pose gets its full duration.
			_timeCounter -= Time.deltaTime;
			if(_timeCounter <= 0)
			{
				NextPose();
			}
		}

		// Fades the flash alpha linearly: with 0.15 s left of 0.3 s, the alpha is 0.5. Clamping to
		// zero makes the last frame fully transparent and stops further updates.
		if (_flashTimeCounter > 0)
		{
			_flashTimeCounter -= Time.deltaTime;
			if (_flashTimeCounter < 0)
			{
				_flashTimeCounter = 0;
			}

			_whiteFlash.SetAlpha(_flashTimeCounter / FLASH_TIME);
		}
	}

	private void SetPose(PhotoGamePoseType pose)
	{
		// Hides both pose sprites first because different poses may map to different sprite
		// objects.
		_poseSprite.SetVisible(false);
		_poseSprite2.SetVisible(false);
		_poseSprites[pose].SetVisible(true);
		_poseSprites[pose].SetSpriteDetails(POSE_COLLECTION[pose], _activeSpriteNames[pose]);
	}

	private void NextPose()
	{
		_currentPoseIndex++;
		// Wraps to the start, so poses keep cycling until a photo is taken or the window's timer
		// ends.
		if (_currentPoseIndex >= _poseList.Count)
		{
			_currentPoseIndex = 0;
		}

		_timeCounter = _poseList[_currentPoseIndex].duration;
		SetPose(_poseList[_currentPoseIndex].type);
	}

	public void TakePhoto()
	{
		AppManager.GetInstance().PlaySFX("microgames/camera_shoot", false);

		// Starts the flash fade that Update runs down.
		_flashTimeCounter = FLASH_TIME;

		_whiteFlash.SetVisible(true);
		// Success depends only on which pose is shown at the moment of the press; either way,
		// cycling stops.
		if (_poseList[_currentPoseIndex].type == _photoData.targetPose)
		{
			_flashParticles.Play();
			_playing = false;
			
			_mainWindow.MicrogameWon();
			_mainWindow.PlayDefaultUltraLoca();
		}
		else
		{
			_playing = false;
			_mainWindow.MicrogameLost();
		}
	}

	/// <summary>
	/// Returns false without touching the button once the window has ended the round.
	/// </summary>
	public bool MouseDown(float x, float y)
	{
		if (_mainWindow._endFlag)
		{
			return false;
		}
		return _shutterButton.MouseDownCollider(x, y);
	}

	public bool MouseUp(float x, float y)
	{
		if (_mainWindow._endFlag)
		{
			return false;
		}
		return _shutterButton.MouseUpCollider(x, y);
	}

	public void MouseMove(float x, float y)
	{
		if (_mainWindow._endFlag)
		{
			return;
		}
		_shutterButton.MouseMoveCollider(x, y);
	}
}
