/*
 * Keeps an ordered list of station indices waiting to be served and mirrors it with numbered
 * markers, where marker i sits over the station of the i-th task. AddTask and the remove methods
 * change the list and then call UpdateSprites, which places or hides the markers to match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskQueue
{
	public List<int> _taskStationsIdx = new List<int>();

	public GameObject _gameObject = new GameObject();

	public int _queueLimit = 10;

	private List<TaskObject> _queueDisplays;

	public TaskQueue()
	{
		this._gameObject.name = "Queue system";
		this._taskStationsIdx.Clear();
		this._queueDisplays = new List<TaskObject>();
		// Starting at 1 creates TASK_QUEUE_MAX minus one markers, numbered from 1; with a maximum
		// of 10 there are nine markers, numbered 1 to 9.
		for (int i = 1; i < GlobalVariables.TASK_QUEUE_MAX; i++)
		{
			TaskObject taskObject = new TaskObject();
			taskObject.GetGameOject().transform.parent = this._gameObject.transform;
			taskObject.SetNumber(i);
			taskObject.SetVisible(false);
			this._queueDisplays.Add(taskObject);
		}
	}

	public bool AddTask(int idx)
	{
		// A task is refused when the queue has reached _queueLimit or no marker is left to show
		// it. A station that is already queued is refused too.
		if (this._taskStationsIdx.Count >= this._queueLimit || this._taskStationsIdx.Count + 1 > this._queueDisplays.Count)
		{
			return false;
		}
		if (this._taskStationsIdx.Contains(idx))
		{
			return false;
		}
		this._taskStationsIdx.Add(idx);
		this.UpdateSprites();
		return true;
	}

	public void RemoveFirstTask()
	{
		if (this._taskStationsIdx.Count > 0)
		{
			this._taskStationsIdx.RemoveAt(0);
			this.UpdateSprites();
		}
	}

	public void RemoveAllTasks()
	{
		if (this._taskStationsIdx.Count > 0)
		{
			this._taskStationsIdx.Clear();
			this.UpdateSprites();
		}
	}

	public void UpdateSprites()
	{
		for (int i = 0; i < this._queueDisplays.Count; i++)
		{
			TaskObject taskObject = this._queueDisplays[i];
			// Markers past the task count are hidden. Each visible marker looks up its station by
			// index in StationManager's list.
			if (i >= this._taskStationsIdx.Count)
			{
				taskObject.SetVisible(false);
			}
			else
			{
				int index = this._taskStationsIdx[i];
				Station st = StationManager.GetInstance()._stationList[index];
				taskObject.SetOnStation(st);
			}
		}
	}

	public bool HasTasks()
	{
		return this._taskStationsIdx.Count > 0;
	}

	public bool HasTaskedStation(Station st)
	{
		int index = st._index;
		return this._taskStationsIdx.Contains(index);
	}

	public void Destroy()
	{
		this._taskStationsIdx.Clear();
		for (int i = 0; i < this._queueDisplays.Count; i++)
		{
			this._queueDisplays[i].Destroy();
		}
		this._queueDisplays.Clear();
		UnityEngine.Object.Destroy(this._gameObject);
	}
}
