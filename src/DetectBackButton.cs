using UnityEngine;

public class DetectBackButton : MonoBehaviour
{
	public ClickedBackButtonEvent _clickedBackButton;
	// Use this for initialization
	void Awake ()
	{
		
	}
	
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		// GetKey is true on every frame the key is held, so the callback can fire many times per
		// press.
		if (Input.GetKey(KeyCode.Escape))
		{
            if (gameObject.activeSelf && _clickedBackButton != null)
            	_clickedBackButton();
        }
	}
	
	public delegate void ClickedBackButtonEvent();
}
