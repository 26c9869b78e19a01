// Stand-in for UnityEngine's TextAsset (the Unity engine can't be had here).
namespace UnityEngine
{
	// A data file under Resources (.xml, .txt, ...).
	public class TextAsset : Object
	{
		internal string _text = "";
		internal byte[] _bytes = new byte[0];

		public string text { get { return _text; } }
		public byte[] bytes { get { return _bytes; } }

		public override string ToString() { return _text; }
	}
}
