using UnityEngine;

/// <summary>
/// One control point of a map path: the hex the path must pass through.
/// </summary>
public class PathControlPoint : MonoBehaviour {
	public HexagonController _hexagon;
}
