/*
 * Holds one character pose as six parallel per-part arrays, indexed by CharacterParts value, plus
 * a whole-character flip flag and the clip's name.
 */
using UnityEngine;

[System.Serializable]
public class CharacterAnimationClip
{
    public string _name = "CharacterAnimationClip";
    public bool _flip = false; 
    public int[] _clipIndex = new int[6]; 
    public bool[] _active = { true, true, true, true, true, true };
    public Vector3[] _offsets = { new Vector3(), new Vector3(), new Vector3(), new Vector3(), new Vector3(), new Vector3() };
    public bool[] _flipx = new bool[6];
}
