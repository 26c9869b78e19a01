/*
 * NONE is 0 and the default, followed by five flower kinds as 1 to 5.
 */
using UnityEngine;

public enum FlowerType
{
	NONE,
	ROSE,
	DAISY,
	CALLALILY,
	DAFFODIL,
	SWEETPEA
}
