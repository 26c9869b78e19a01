// Stand-in for 2D Toolkit's text (tk2dTextMesh, tk2dFontData): keeps its text and measures it.
using UnityEngine;

// A font, kept on a prefab: lineHeight is the height of a line in world units; a character is
// taken to be half a line high in width.
public class tk2dFontData : MonoBehaviour
{
	public float lineHeight = 32f / 384f;
}

// The object's MeshRenderer shows the box of the committed text (at most maxChars characters)
// placed by anchor.
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class tk2dTextMesh : MonoBehaviour
{
	private const float DefaultLineHeight = 32f / 384f;

	public tk2dFontData font;
	public string text = "";
	public Color color = Color.white;
	public TextAnchor anchor = TextAnchor.LowerLeft;
	public int maxChars = 256;

	protected void Awake()
	{
		Commit();
	}

	// Width of the longest line and height of all lines, in world units at scale 1.
	public Vector2 GetMeshDimensionsForString(string str)
	{
		float lineHeight = font != null ? font.lineHeight : DefaultLineHeight;
		string[] lines = (str ?? "").Split('\n');
		int longest = 0;
		foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
		return new Vector2(longest * lineHeight * 0.5f, lines.Length * lineHeight);
	}

	public void Commit()
	{
		Renderer shown = GetComponent<Renderer>();
		if (shown == null) return;
		string shownText = text ?? "";
		if (shownText.Length > maxChars) shownText = shownText.Substring(0, maxChars);
		Vector2 size = GetMeshDimensionsForString(shownText);
		int column = (int)anchor % 3, row = (int)anchor / 3;
		Vector3 center = new Vector3((1 - column) * size.x * 0.5f, (row - 1) * size.y * 0.5f, 0f);
		shown.localBounds = new Bounds(center, new Vector3(size.x, size.y, 0f));
	}
}
