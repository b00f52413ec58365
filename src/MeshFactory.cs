using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds hex meshes: pieces repeated around the sides of a hex, and the outline of a hex range.
/// Side i faces neighbour i; sides go clockwise, 60 degrees apart, side 0 facing up-right.
/// </summary>
public static class MeshFactory
{
	public const float RingWidth = 0.05f;
	public const float RingHeight = 0.02f;

	/// <summary>
	/// The piece made for side 0, repeated on each side whose bit (1 &lt;&lt; i) is set in flags.
	/// </summary>
	public static Mesh GetRoundMesh(Mesh mesh, int flags)
	{
		return CombineSides(side => mesh, flags);
	}

	/// <summary>
	/// One mesh from the pieces for the flagged sides, each piece made for side 0 and turned onto
	/// its side about the hex centre.
	/// </summary>
	public static Mesh CombineSides(Func<int, Mesh> pieceForSide, int flags)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		for (int side = 0; side < 6; ++side)
		{
			if (!UnityHelper.HasFlag(flags, (byte)(1 << side)))
			{
				continue;
			}
			Mesh piece = pieceForSide(side);
			Quaternion rotation = Quaternion.AngleAxis(60f * side, Vector3.up);
			foreach (int index in piece.triangles)
			{
				triangles.Add(vertices.Count + index);
			}
			foreach (Vector3 vertex in piece.vertices)
			{
				vertices.Add(rotation * vertex);
			}
			uv.AddRange(piece.uv);
		}
		return CreateMesh(vertices, uv, triangles);
	}

	/// <summary>
	/// A flat strip along the outer sides of the map's hexes within distance of (x, y), in map space.
	/// </summary>
	public static Mesh CreateHexRing(MapController map, int x, int y, int distance)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		int3 center = MapController.OffsetToCube(x, y);
		map.ForHexesAround(map.GetHex(x, y), distance, (HexagonController hex) =>
		{
			Vector2 middle = map.GetHexagonPosition(hex.GetX(), hex.GetY());
			for (int side = 0; side < 6; ++side)
			{
				int2 next = HexagonController.FindNeighbour(hex.GetX(), hex.GetY(), side);
				if (MapController.FlyDistance(center, MapController.OffsetToCube(next.x, next.y)) <= distance)
				{
					continue;
				}
				Vector2 a = map.GetHexagonVertexPosition(hex.GetX(), hex.GetY(), side);
				Vector2 b = map.GetHexagonVertexPosition(hex.GetX(), hex.GetY(), (side + 1) % 6);
				int first = vertices.Count;
				foreach (Vector2 p in new Vector2[] { a, b, a + (middle - a).normalized * RingWidth, b + (middle - b).normalized * RingWidth })
				{
					vertices.Add(new Vector3(p.x, RingHeight, p.y));
				}
				uv.AddRange(new Vector2[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0) });
				triangles.AddRange(new int[] { first, first + 1, first + 2, first + 1, first + 3, first + 2 });
			}
			return true;
		});
		return CreateMesh(vertices, uv, triangles);
	}

	static Mesh CreateMesh(List<Vector3> vertices, List<Vector2> uv, List<int> triangles)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateNormals();
		return mesh;
	}
}
