/*
 * Three teeth kinds numbered 0 to 2, so TYPE_1 is 0.
 */
using UnityEngine;

public enum ToothbrushTeethType
{
	TYPE_1,
	TYPE_2,
	TYPE_3
}
