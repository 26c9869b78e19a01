/*
 * Six slots ordered column by column: the left column is 0 to 2 and the right column is 3 to 5.
 */
using UnityEngine;

public enum FoodMenuItemPos
{
	TOP_LEFT,
	MID_LEFT,
	BOT_LEFT,
	TOP_RIGHT,
	MID_RIGHT,
	BOT_RIGHT
}
