using UnityEngine;

/// <summary>
/// A quad built at run time showing a texture, sized to the texture in pixels, with one UV per
/// corner and a colour that modulates the texture.
/// </summary>
public class ProceduralTexturedQuad : MonoBehaviour
{
	public Texture texture;
	public Vector2 topLeftUv = new Vector2(0f, 1f);
	public Vector2 topRightUv = new Vector2(1f, 1f);
	public Vector2 bottomLeftUv = new Vector2(0f, 0f);
	public Vector2 bottomRightUv = new Vector2(1f, 0f);
	public Color modulationColor = Color.white;

	public void GenerateMesh()
	{
		float halfWidth = texture.width / 2f;
		float halfHeight = texture.height / 2f;

		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] {
			new Vector3(-halfWidth, halfHeight, 0f),
			new Vector3(halfWidth, halfHeight, 0f),
			new Vector3(-halfWidth, -halfHeight, 0f),
			new Vector3(halfWidth, -halfHeight, 0f)
		};
		mesh.uv = new Vector2[] { topLeftUv, topRightUv, bottomLeftUv, bottomRightUv };
		mesh.colors = new Color[] { modulationColor, modulationColor, modulationColor, modulationColor };
		mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
		mesh.RecalculateBounds();

		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		meshFilter.mesh = mesh;

		MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		meshRenderer.material.mainTexture = texture;
		meshRenderer.material.color = modulationColor;
	}
}
