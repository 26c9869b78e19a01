/*
 * Builds the animated main-menu world from a prefab. Children rotate_1 to rotate_15 get swinging
 * rotations, the first six also bob and can be picked for an electric burn effect, and two
 * children emit train smoke. On HD builds an extra prefab is parented to the main camera with its
 * sprites moved to y 0. The owner must call UpdateLightingBurn each frame to drive the burn, which
 * steps one character through four electric sprites, restores it, then picks another. Destroy
 * removes both prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldObject
{
	private GameObject _gameObject;
	private GameObject _extGameObject;
	private List<PartialRotation> _rotationList;
	private List<BobbleEffect> _bobbingList;

	private float _numBurnDelay = 2f;

	private List<GMSprite> _characaters;

	private GMSprite _burnCharacter;
	private float _numBurnCycle;
	private int _numBurnCharIndex;
	private float _numBurnTimer;
	private int _numOriginalBurnID;

	private int _numBurnState = 0;
	private int _numElectric1 = 0;
	private int _numElectric2 = 1;
	private int _numElectric3 = 2;
	private int _numElectric4 = 3;

	private GMParticles _smoke = null;

	public WorldObject()
	{
		string path = "GMPrefabs/MainMenu/WorldObjects";
		GameObject prefab = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab(path));
		prefab.name = "world";
		_gameObject = prefab;

		if(GlobalVariables.IS_HD)
		{
			string extPath = "GMPrefabs/MainMenu/WorldObjects_ext";
			GameObject extPrefab = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab(extPath));
			extPrefab.transform.parent = Camera.mainCamera.transform;
			_extGameObject = extPrefab;

			GMSprite[] gmSpriteList = extPrefab.GetComponentsInChildren<GMSprite>();

			foreach(GMSprite gmSprite in gmSpriteList)
			{
				// Only the y of each sprite's world position is zeroed; x and z are kept.
				Vector3 pos = gmSprite.GetGameObject().transform.position;
				pos.y = 0f;
                gmSprite.GetGameObject().transform.position = pos;
			}

		}

		//180p adjustment plus half  180p adjustment
		DeviceData baseDeviceData = AppManager.GetInstance().GetBaseDeviceData();
		DeviceData deviceData = AppManager.GetInstance().GetDeviceData();
		// On screens shorter than the base device, the world is raised by half the camera's y
		// position.
		if(deviceData.ScreenResolution.y < baseDeviceData.ScreenResolution.y)
		{
			Vector3 pos = _gameObject.transform.position;
			pos.y += deviceData.CameraPosition.y * 0.5f;
			_gameObject.transform.position = pos;
		}

		_rotationList = new List<PartialRotation>();
		_bobbingList = new List<BobbleEffect>();

		string rotationPrefix = "rotate_";

		_characaters = new List<GMSprite>();

		int setSlowRange = 7;
		int setFastRange = 9;

		// Children 1–6 swing slowly and bob, 7–9 swing faster and sway, and 10–15 get a random
		// speed from 1.5 to 2.5, reversed angle limits and no cycle delay. Every rotate_ name in
		// this range must exist in the prefab.
		for(int i = 1, cnt = 15; i <= cnt; i++)
		{
			Transform t = _gameObject.transform.FindChild(rotationPrefix + i.ToString());

			PartialRotation rotation = t.gameObject.AddComponent<PartialRotation>();

			if(i < setSlowRange)
			{
				rotation.SetSpeed(4.0f);
				rotation.SetCycleDelay(0.5f);
                if( GlobalVariables.IS_HD )
                    rotation.SetAngleLimits( 30.0f, -37.0f );
                else
				    rotation.SetAngleLimits(26.0f, -34.0f);
			}
			else if(i <= setFastRange)
			{
				rotation.SetSpeed(6.0f);
				rotation.SetCycleDelay(1.0f);
                if (GlobalVariables.IS_HD)
                    rotation.SetAngleLimits(30.0f, -37.0f);
                else
				rotation.SetAngleLimits(26.0f, -34.0f);
			}
			else
			{
				rotation.SetSpeed(1.5f + Mathf.Abs(UnityEngine.Random.value * 1f));
				rotation.SetAngleLimits(-33.0f, 27.0f);
			}

			rotation.StartCurrent();
			_rotationList.Add(rotation);

			if(i < setSlowRange)
			{
				GMSprite gmSprite = t.gameObject.GetComponentInChildren<GMSprite>();
				BobbleEffect bobbing = gmSprite.GetGameObject().AddComponent<BobbleEffect>();
				bobbing._speed = 0.18f + UnityEngine.Random.value*0.03f;
				bobbing.StartRandomMovement();
				bobbing._offset = 0.03f;
				_bobbingList.Add(bobbing);

				_characaters.Add(gmSprite);
			}
			if(i >= setSlowRange && i <= setFastRange)
			{
				GMSprite gmSprite = t.gameObject.GetComponentInChildren<GMSprite>();
				BobbleEffect sway = gmSprite.GetGameObject().AddComponent<BobbleEffect>();
				// Child 7 sways slower and wider than children 8 and 9.
				if(i == 7)
				{
					sway._speed = 0.02f;
					sway._offset = 0.025f;
			}
			else
			{
					sway._speed = 0.05f;
					sway._offset = 0.01f;
				}
				sway.StartMovement();
			}
		}


		// Smoke STACK //
		Transform stk = _gameObject.transform.FindChild("rotate_8");
		GMSprite gmsprite_stk = stk.gameObject.GetComponentInChildren<GMSprite>();
		_smoke = new GMParticles("trainsmoke");
		_smoke._gameObject.transform.parent = gmsprite_stk.GetGameObject().transform;
		_smoke._gameObject.transform.localPosition = new Vector3(0.13f, 0.09f, -1f);
		_smoke._gameObject.transform.localRotation = Quaternion.AngleAxis(0, Vector3.one);
		_smoke._gameObject.transform.localRotation = Quaternion.AngleAxis(350, new Vector3(1,0,0));
		_smoke.Play ();

		// Smoke TRAIN //
		Transform train = _gameObject.transform.FindChild("rotate_7");
		GMSprite gmsprite_train = train.gameObject.GetComponentInChildren<GMSprite>();
		GMParticles smoke2 = new GMParticles("trainsmoke");
		smoke2._gameObject.transform.parent = gmsprite_train.GetGameObject().transform;
		smoke2._gameObject.transform.localPosition = new Vector3(0.05f, 0.1f, -1f);
		smoke2._gameObject.transform.localRotation = Quaternion.AngleAxis(0, Vector3.one);
		smoke2.Play ();

		// The electric sprite ids are looked up on the first character and reused for whichever
		// character is burning.
		_numElectric1 = _characaters[0].GetSpriteIdByName("electric1");
		_numElectric2 = _characaters[0].GetSpriteIdByName("electric2");
		_numElectric3 = _characaters[0].GetSpriteIdByName("electric3");
		_numElectric4 = _characaters[0].GetSpriteIdByName("electric4");

		ResetCharacterBurn();
	}

	public void Udpate()
	{
	}

	/// <summary>
	/// State 0 waits _numBurnDelay seconds, and states 1 to 4 each last _numBurnCycle. Entering
	/// state 5 restores the sprite and picks a new character. With the values from
	/// ResetCharacterBurn, that is 1 s idle followed by four 0.3 s frames.
	/// </summary>
	public void UpdateLightingBurn()
	{
		_numBurnTimer += Time.deltaTime;

		if(_numBurnState == 0)
		{
			if(_numBurnTimer > _numBurnDelay)
			{
				SetBurnState(_numBurnState + 1);
			}
		}
		else if (_numBurnTimer > _numBurnCycle)
		{
			SetBurnState(_numBurnState + 1);
		}
	}

	private void ResetCharacterBurn()
	{
		if(_characaters.Count <= 0) return;

		// Random.value times 100, modulo the count, gives an index from 0 to count-1. For example,
		// 0.42 with six characters gives 42 % 6 = 0.
		int numBurnCharIndex = (int)(Random.value * 100 % _characaters.Count);

		// A repeat of the previous pick moves on by one, wrapping to 0. With at least two
		// characters, the same one never burns twice in a row.
		if(_numBurnCharIndex == numBurnCharIndex)
		{
			numBurnCharIndex++;
			if(numBurnCharIndex >= _characaters.Count)
			{
				numBurnCharIndex = 0;
			}
		}

		_numBurnCharIndex = numBurnCharIndex;
		_burnCharacter = _characaters[_numBurnCharIndex];
		_numOriginalBurnID = _burnCharacter.spriteId;
		
		_numBurnCycle = 0.3f;
		_numBurnDelay = 1f;
		_numBurnTimer = 0;
		_numBurnState = 0;
	}

	private void SetBurnState(int state)
	{
		_numBurnTimer = 0;

		// The timer resets even without a character, so the state never advances in that case.
		if(_burnCharacter == null) return;

		_numBurnState = state;

		switch(_numBurnState)
		{
		case 1:
		_burnCharacter.SwitchCollectionAndSprite (_burnCharacter.Collection, _numElectric1);
			break;
		case 2:
		_burnCharacter.SwitchCollectionAndSprite (_burnCharacter.Collection, _numElectric2);
			break;
		case 3:
		_burnCharacter.SwitchCollectionAndSprite (_burnCharacter.Collection, _numElectric3);
			break;
		case 4:
		_burnCharacter.SwitchCollectionAndSprite (_burnCharacter.Collection, _numElectric4);
			break;
		default:
		// Any state past 4 restores the sprite id recorded when this character was chosen, then
		// starts a new cycle.
		_burnCharacter.SwitchCollectionAndSprite (_burnCharacter.Collection, _numOriginalBurnID);
			ResetCharacterBurn();
			break;
		}
	}

	public void Destroy()
	{
		// Clearing the lists drops only the references; the added components go with their
		// destroyed GameObjects.
		_rotationList.Clear();
		_bobbingList.Clear();
		GameObject.Destroy(_gameObject);
		if(_extGameObject != null)
		{
			GameObject.Destroy(_extGameObject);
			_extGameObject = null;
		}
	}
}
