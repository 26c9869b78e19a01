/*
 * Six slots in two rows of three: the top row is 0 to 2 and the bottom row is 3 to 5.
 */
using UnityEngine;

public enum FoodItemPos
{
	TOP_LEFT,
	TOP_CENTER,
	TOP_RIGHT,
	BOT_LEFT,
	BOT_CENTER,
	BOT_RIGHT
}
