using UnityEngine;

/// <summary>
/// Only the version field is read, by VelrivexAdVersionLoader.
/// </summary>
public class VelrivexAdVersionChecker : MonoBehaviour {
	[SerializeField]
	public int version = 1;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
