/*
 * Wraps one instantiated queue marker that shows a number over a station; TaskQueue creates,
 * numbers, places and destroys these markers.
 */
using UnityEngine;

public class TaskObject
{
	private GameObject _gameObject;

	private GMText _text;

	private int _queueNumber;

	public TaskObject()
	{
		this._gameObject = (GameObject)Object.Instantiate(PrefabManager.GetInstance().GetPrefab("GMPrefabs/GameElements/Queue"));
		this._gameObject.name = "queue";
		this._text = this._gameObject.GetComponentInChildren<GMText>();
	}

	public void SetNumber(int number)
	{
		this._queueNumber = number;
		this._text.SetText(this._queueNumber.ToString());
	}

	public int GetNumber()
	{
		return this._queueNumber;
	}

	public GameObject GetGameOject()
	{
		return this._gameObject;
	}

	public void SetOnStation(Station st)
	{
		Vector3 topSpritePosition = st.GetTopSpritePosition();
		// The marker is moved 0.3 toward negative z from the station's top sprite, then nudged
		// right and down by a smaller offset for lever stations than for other stations.
		topSpritePosition.z -= 0.3f;
		if (st.IsLever())
		{
			topSpritePosition.x += 0.07f;
			topSpritePosition.y -= 0.02f;
		}
		else
		{
			topSpritePosition.x += 0.13f;
			topSpritePosition.y -= 0.1f;
		}
		this._gameObject.transform.position = topSpritePosition;
		this.SetVisible(true);
	}

	public void SetVisible(bool visibility)
	{
		this._gameObject.SetActive(visibility);
	}

	public void Destroy()
	{
		this._text = null;
		UnityEngine.Object.Destroy(this._gameObject);
	}
}
