/*
 * Load-step contract: Start takes a GameObject, SetLoadClass takes a Loading, Update takes an int,
 * then Destroy.
 */
using UnityEngine;

public interface LoadUpdate
{
	void Start(GameObject loadObject);
	void SetLoadClass(Loading load);
	void Update(int i);
	void Destroy();
}
