/*
 * Shows a cash amount, with an optional tip, as text that drifts from _startOffset to _endOffset
 * over _cycle seconds, holds there, then hides. A SetPosition overload picks the color and offsets
 * from a Station or a Zombie. SetCashValue then sets the text and starts the animation that Update
 * plays.
 */
using UnityEngine;


public class CashText : MonoBehaviour 
{
	public Vector3 _pos;
	public Vector2 _startOffset;
	public Vector2 _endOffset;
	public GMText _text;
	bool _play;
	float _cycle;
	float _time;

	void Awake()
	{
		_startOffset = new Vector2(0f, 0.1f);
		_endOffset = new Vector2(0f, 0.18f);
		_text = gameObject.GetComponent<GMText>();
		_text.SetVisible(false);

		_cycle = 0.95f;
		_time = 0f;
		_play = false;
	}

	public void SetPosition(Station st)
	{
		_pos = st._gameObject.transform.position;
		if(st._type != StationType.CASKET)
		{
			_pos.y += 0.1f;
			_text.color = new Color(0.5f, 1f, 0.0f, 1f);

			if( st._type == StationType.CLEANSING)
			{
				// The offsets are raised in place rather than set, so repeated calls on one
				// instance add up; only Awake sets them back.
				_startOffset.y += 0.05f;
				_endOffset.y += 0.05f;
			}
		}
		gameObject.transform.position = new Vector3(_pos.x + _startOffset.x, _pos.y + _startOffset.y, -GlobalVariables.BUBBLE_LAYER);
	}

	public void SetPosition(Zombie z)
	{
		_pos = z._gameObject.transform.position;
		
		_text.color = new Color(0.5f, 1f, 0.0f, 1f);
		_startOffset.y += 0.1f;
		_endOffset.y += 0.1f;
		
		gameObject.transform.localPosition = new Vector3(_startOffset.x, _startOffset.y, GlobalVariables.TEXT_LAYER_OFFSET);
		
	}

	public void SetCashValue(int cash, int tip = 0)
	{
		if(tip <= 0)
		{
			// $ is a literal and the group separator comes from the current culture, so 1500 shows
			// as $1,500 under a culture that groups with commas.
			_text.SetText(cash.ToString("$#,0"));
		}
		else
		{
			_text.SetText(cash.ToString("$#,0") +"  +  " + tip.ToString("$#,0"));
		}
		gameObject.transform.localPosition = new Vector3(_startOffset.x, _startOffset.y, GlobalVariables.TEXT_LAYER_OFFSET);
		_text.SetVisible(true);

		_play = true;
		_time = 0.0f;
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_play)
		{
			_time += Time.deltaTime;
			if(_time < _cycle)
			{
				float ratio = _time/_cycle;
				Vector2 offset = Vector2.Lerp(_startOffset, _endOffset, ratio);
				gameObject.transform.localPosition = new Vector3(offset.x, offset.y, GlobalVariables.TEXT_LAYER_OFFSET);
			}
			else if(_time > _cycle*1.25f)
			{
				// The text holds at _endOffset from _cycle to 1.25 times _cycle, about 0.95 to
				// 1.19 seconds, and is then hidden.
				_play = false;
				_text.SetVisible(false);
			}
		}
	}
}
