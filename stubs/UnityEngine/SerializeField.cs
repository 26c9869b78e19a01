// Stand-in for UnityEngine's SerializeField attribute (the Unity engine can't be had here).
using System;

namespace UnityEngine
{
	/// <summary>Marks a private field that prefabs and Instantiate copy like a public one.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
