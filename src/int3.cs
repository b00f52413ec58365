using UnityEngine;

/// <summary>
/// Integer triple: cube coordinates of a hex, where x + y + z is always 0.
/// </summary>
public struct int3
{
	public int x;
	public int y;
	public int z;

	public int3(int x, int y, int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static int3 operator +(int3 a, int3 b)
	{
		return new int3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	/// <summary>
	/// The hex at t along the straight line from a to b, rounded back onto the grid by fixing the
	/// axis with the largest rounding error.
	/// </summary>
	public static int3 CubeLerp(int3 a, int3 b, float t)
	{
		float fx = a.x + (b.x - a.x) * t;
		float fy = a.y + (b.y - a.y) * t;
		float fz = a.z + (b.z - a.z) * t;
		int rx = Mathf.RoundToInt(fx);
		int ry = Mathf.RoundToInt(fy);
		int rz = Mathf.RoundToInt(fz);
		float dx = Mathf.Abs(rx - fx);
		float dy = Mathf.Abs(ry - fy);
		float dz = Mathf.Abs(rz - fz);
		if (dx > dy && dx > dz) {
			rx = -ry - rz;
		} else if (dy > dz) {
			ry = -rx - rz;
		} else {
			rz = -rx - ry;
		}
		return new int3(rx, ry, rz);
	}
}
