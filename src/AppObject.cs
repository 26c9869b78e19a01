using UnityEngine;

/// <summary>
/// Every lifecycle method is empty, so attaching this adds no behaviour.
/// </summary>
public class AppObject : MonoBehaviour
{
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
	}
	
}
