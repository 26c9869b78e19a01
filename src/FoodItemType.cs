/*
 * NONE is 0 and the default; eleven food kinds follow as 1 to 11.
 */
using UnityEngine;

public enum FoodItemType
{
	NONE,
	BBQ,
	BRAINS,
	CAKE,
	CHICKEN,
	COOKIES,
	CUPCAKE,
	EYEBALL,
	FISH,
	PASTA,
	SALAD,
	WORMS
}
