// Stand-in for UnityEngine's TouchScreenKeyboardType (the Unity engine can't be had here).
namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress,
	}
}
