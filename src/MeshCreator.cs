/*
 * Builds a unit quad centred on the origin in the xy plane. Its UVs map the whole texture, with
 * the top-left vertex at (0,1).
 */
using UnityEngine;

/// <summary>
/// ポリゴン用の四角形メッシュを作る。
/// </summary>
public static class MeshCreator {
	/// <summary>
	/// 1x1の四角形(中心が原点)。頂点4つ、UV、三角形2つ。
	/// </summary>
	public static Mesh CreateMesh() {
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] {
			new Vector3(-0.5f, 0.5f, 0f),
			new Vector3(0.5f, 0.5f, 0f),
			new Vector3(-0.5f, -0.5f, 0f),
			new Vector3(0.5f, -0.5f, 0f),
		};
		mesh.uv = new Vector2[] {
			new Vector2(0f, 1f),
			new Vector2(1f, 1f),
			new Vector2(0f, 0f),
			new Vector2(1f, 0f),
		};
		// Triangles 0-1-2 and 2-1-3 share the 1-2 diagonal, and both wind clockwise when seen from
		// negative z.
		mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}
}
