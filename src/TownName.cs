/*
 * Shows a sliding banner with a town's localized name, and hides it when no town is set.
 */
using System;
using UnityEngine;

public class TownName : Window
{
	private GMText _townNameText;

	private int _townID;

	public TownName()
	{
		base.SetupWindow("TownName");
		GMTween component = this._gameObject.GetComponent<GMTween>();
		component.SetupFromAbove(0.3f);
		this._state = WindowState.HIDDEN;
		this._uiType = UI_Type.TOWN_NAME;
		this._townID = -1;
	}

	public override void AssignButtonFunctions()
	{
	}

	public override void Show()
	{
		// Ignoring Show while the banner is entering or already shown keeps the tween from
		// restarting.
		if (this._state == WindowState.ENTERING || this._state == WindowState.NORMAL)
		{
			return;
		}
		if (this._gameObject == null)
		{
			return;
		}
		this._gameObject.GetComponent<GMTween>().Show();
		this._state = WindowState.ENTERING;
	}

	public void SetTown(int id)
	{
		// Repeating the current id does nothing. An id of 0 or less hides the banner; other ids
		// read keys such as TOWN_3 and show it.
		if (this._townID == id)
		{
			return;
		}
		if (id <= 0)
		{
			this.Hide();
		}
		else
		{
			this._texts["text_town"].SetText(Language.Get("TOWN_" + id));
			this.Show();
		}
		this._townID = id;
	}

	public GMText GetText()
	{
		return this._townNameText;
	}

	public override void Destroy()
	{
		UnityEngine.Object.Destroy(this._gameObject);
	}
}
