/*
 * Marks a followed object with an arrows-and-circle indicator. Awake finds the two child sprites,
 * records the arrows' scale and starts hidden. SetTarget shows it. Each frame, Update shrinks the
 * arrows toward a tenth of their size while raising alpha from min to max, then restarts, and
 * keeps the indicator on the target.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
	public GameObject _targetObject = null;
	public Vector3 _originalScale = new Vector3();
	public Vector3 _endScale = new Vector3();
	public float _time = 0;
	public float _cycle = 0;
	public GMSprite _arrows = null;
	public GMSprite _circle = null;
	public float _minAlpha = 0.6f;
	public float _maxAlpha = 1.0f;
	
	public void Awake()
	{
		// Requires child objects named "arrows" and "circle" carrying GMSprite components.
		Transform child = gameObject.transform.FindChild("arrows");
		_arrows = child.gameObject.GetComponent<GMSprite>();
		child = gameObject.transform.FindChild("circle");
		_circle = child.gameObject.GetComponent<GMSprite>();
		
		_originalScale = _arrows.gameObject.transform.localScale;
		_endScale = _originalScale;
		// Only x and y shrink; z keeps its original scale.
		_endScale.x *= 0.10f;
		_endScale.y *= 0.10f;
		
		_time = 0;
		_cycle = 1;
		// Starting inactive keeps Update from running until SetTarget activates the object.
		gameObject.SetActive(false);
		
		_minAlpha = 0.6f;
		_maxAlpha = 1.0f;
	}
	
	public void SetTarget(GameObject target)
	{
		if (target == null)
			return;
		
		_targetObject = target;
		_time = 0;
		_cycle = 1;
		
		// Reset alpha
		_arrows.SetAlpha(_maxAlpha);
		_circle.SetAlpha(_maxAlpha);
		
		gameObject.SetActive(true);
	}
	
	public void UpdatePosition()
	{
		if (_targetObject == null)
			return;
		
		// Update position
		Vector3 targetPosition = _targetObject.transform.position;
		// The indicator sits 0.2 units further along z than the target.
		targetPosition.z += 0.2f;
		gameObject.transform.position = targetPosition;
	}
	
	public void Stop()
	{
		_targetObject = null;
		gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_targetObject == null)
			return;
		
		_time += Time.deltaTime;
		float ratio = _time / _cycle;
		// Once time passes the cycle, the ratio is held at 1 for this frame and time restarts.
		// With _cycle 1 the pulse repeats each second.
		if (ratio > 1.0f)
		{
			ratio = 1.0f;
			_time = 0;
		}
		
		// Update scale
		Vector3 currentScale = Vector3.Lerp(_originalScale, _endScale, ratio);
		_arrows.gameObject.transform.localScale = currentScale;
		
		// Update alpha
		float alpha = _minAlpha+(ratio*(_maxAlpha-(_minAlpha)));
		_arrows.SetAlpha(alpha);
		_circle.SetAlpha(alpha);
		
		// Update position
		UpdatePosition();
	}
}
