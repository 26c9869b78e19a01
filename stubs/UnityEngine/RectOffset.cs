// Stand-in for UnityEngine's RectOffset (the Unity engine can't be had here).
namespace UnityEngine
{
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public override string ToString()
		{
			return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", left, right, top, bottom);
		}
	}
}
