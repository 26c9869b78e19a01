/*
 * Places a hover marker at a level icon and pulses its y scale through a Cycler, while x stays
 * fixed: wider for normal icons, narrower for graveyard ones.
 */
using UnityEngine;

public class LevelSelectHover : MonoBehaviour
{
	const float _NORMAL_X_SCALE = 1.2f;
	const float _GRAVEYARD_X_SCALE = 0.85f;
	const float _Z_OFFSET = 0.1f;
	const float _Y_OFFSET = -0.05f;
	
	const float _X_OFFSET_NORMAL = 0f;
	const float _X_OFFSET_GRAVEYARD = 0.02f;
	
	float _xScale = 1f;
	Cycler _scaleCycler;
	// Use this for initialization
	void Awake () 
	{
		_scaleCycler = gameObject.AddComponent<Cycler>();
		_scaleCycler.SetValues(1f, 0.9f, 1.8f, 0f);
		// The cycle time reuses the normal x-scale constant, so one pulse takes 1.2 seconds, with
		// y going from 1.8 down to 0.9 and back.
		_scaleCycler.SetSpeed(_NORMAL_X_SCALE);
		_scaleCycler.StartCycle();
		
		_xScale = _NORMAL_X_SCALE;
	}

	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 scale = gameObject.transform.localScale;
		// y follows the Cycler each frame, and x is reapplied so a PositionHover change shows at
		// once.
		scale.y = _scaleCycler.GetValue();
		scale.x = _xScale;
		gameObject.transform.localScale = scale;
	}

	public void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
	}

	public void PositionHover(GameObject icon, bool graveyard = false)
	{
		
		Vector3 pos = icon.transform.position;
		pos.y += _Y_OFFSET;
		pos.z += _Z_OFFSET;
		gameObject.transform.position = pos;
		
		if(graveyard)
		{
			_xScale = _GRAVEYARD_X_SCALE;
		}
		else
		{
			_xScale = _NORMAL_X_SCALE;
		}
	}
}
