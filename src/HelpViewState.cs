/*
 * Two help views: BUTTONS_VIEW is 0 and the default, DETAILS_VIEW is 1.
 */
using UnityEngine;

public enum HelpViewState
{
	BUTTONS_VIEW,
	DETAILS_VIEW
}
