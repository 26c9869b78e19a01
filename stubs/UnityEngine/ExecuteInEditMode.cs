// Stand-in for UnityEngine's ExecuteInEditMode attribute (the Unity engine can't be had here).
using System;

namespace UnityEngine
{
	/// <summary>Marks a script that the editor also runs; the player has no edit mode, so it changes nothing here.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
