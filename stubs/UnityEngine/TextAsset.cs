// Stand-in for UnityEngine's TextAsset (the Unity engine can't be had here).
namespace UnityEngine
{
	// A data file under Resources (.xml, .txt, ...).
	public class TextAsset : Object
	{
		internal string _text = "";

		public string text { get { return _text; } }

		public override string ToString() { return _text; }
	}
}
