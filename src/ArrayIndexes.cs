/*
 * Serializable wrapper class that holds a single public int array named indexes.
 */
using System;

[Serializable]
public class ArrayIndexes
{
	public int[] indexes;
}
