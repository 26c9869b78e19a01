/*
 * Shows rope sprites up to the one nearest a target's x and hides those after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RopeRail : MonoBehaviour {
	
	private List<GMSprite> _ropes;

	void Awake () {
		// Collects rope1 to rope5 in name order and skips any that are missing, so list indices
		// may not match the numbers in the names.
		_ropes = new List<GMSprite>();
		for (int i = 1; i <= 5; ++i) {
			string ropeName = "rope" + i.ToString();
			Transform t = gameObject.transform.FindChild(ropeName);
			if (t != null) {
				GMSprite sp = t.gameObject.GetComponent<GMSprite>();
				if (sp != null) { _ropes.Add(sp); }
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void UpdateRopeVisibility(GameObject target) {
		float bestDelta = 999.9f;
		int bestIndex = 0;
		float currentDelta;
		
		// Measures from the target's x shifted 0.3 left, and a tie keeps the lower index.
		float targetPos = target.transform.position.x - .3f;
		
		for (int i = 0; i < _ropes.Count; ++i) {
			currentDelta = Mathf.Abs(targetPos - _ropes[i].GetGameObject().transform.position.x);
			if (currentDelta < bestDelta) {
				bestDelta = currentDelta;
				bestIndex = i;
			}
		}
		
		for (int i = 0; i < _ropes.Count; ++i) {
			_ropes[i].SetVisible((i <= bestIndex));
		}
	}
}
