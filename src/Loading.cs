/*
 * Creates a loading indicator from one of three prefabs and hands frame updates to a matching
 * LoadUpdate object. Types 1 and 2 pick Loading1 and Loading2 with LoadUpdate1 and LoadUpdate2. A
 * type above 2 is clamped to 2, and 0 or any other value uses the base prefab with LoadUpdate0.
 */
using UnityEngine;

public class Loading
{
    
	public const int ANIMATED = 0;
	public const int LOADING = 1;

	public GameObject _gameObject;
	public int _loadType;

	LoadUpdate _loadUpdate;
	GMText _text;
	
	public Loading(int type = 0)
	{
		_loadType = type;

		if(_loadType > 2)
		{
			_loadType = 2;
		}

		string prefabLocation = "GMPrefabs/UI/Loading";
		
		if(_loadType == 1)
		{

			prefabLocation = "GMPrefabs/UI/Loading1";

			_loadUpdate = new LoadUpdate1();
		}

		else if(_loadType == 2)
		{
			prefabLocation = "GMPrefabs/UI/Loading2";

			_loadUpdate = new LoadUpdate2();
		}
		else
		{
			_loadUpdate = new LoadUpdate0();
		}


		_gameObject = (GameObject)GameObject.Instantiate(PrefabManager.GetInstance().GetPrefab(prefabLocation));
       	_loadUpdate.Start(_gameObject);

		_loadUpdate.SetLoadClass(this);

		// The prefab must contain a text_load child carrying GMText, which SetText writes to.
		Transform _text_transform = _gameObject.transform.FindChild("text_load");
        _text = _text_transform.gameObject.GetComponent<GMText>();
	}

		


	public void SetFrame(int i = 1)
	{
		 

        // Frames stay within 1 to 10: values below 1 become 1, and values above 10 wrap, so 11
        // gives 2 and 20 gives 1.
        if(i < 1)
		{
			i = 1; 
		}
        if(i > 10)
		{
            i = i%10 + 1; 
		}

		_loadUpdate.Update(i);
	}

	

	public void SetText(string textID)
	{
		_text.SetText(Language.Get(textID));
	}


	public void SetVisible(bool val)
	{
		_gameObject.SetActive(val);
	}


	public  void Destroy()
	{

		// The update object is released before the game object is hidden and destroyed.
		if(_loadUpdate != null){
			_loadUpdate.Destroy();
		}

		_loadUpdate = null;




		_text = null;

		if (_gameObject != null)
		{
			_gameObject.SetActive(false);
			GameObject.Destroy(_gameObject);
		}
	}
	

}
