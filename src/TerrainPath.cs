/*
 * Draws a route between control points as a strip of flat quads laid over hexagon tiles.
 * UpdateGeometry first removes earlier pieces, then FindPath asks the map for a road between each
 * pair of consecutive control points. For every hex on that route a child object is created under
 * the hex's paths container, with a mesh from CreateMesh and a material chosen by the hex terrain.
 * Each piece carries a TerrainPathElement pointing back here and is kept in _elements so
 * DestroyGeometry can remove it. Materials sit in a static dictionary shared by all paths and are
 * loaded by the first Awake.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

/// <summary>
/// Represents a path between points drawn on a terrain.
/// </summary>
public class TerrainPath : MapPath
{
  /// <summary>
  /// Collection of all path objects using named terrain
  /// </summary>
  private List<TerrainPathElement> _elements;

  /// <summary>
  /// Half the strip width: each edge vertex is offset from the centre line by a unit perpendicular
  /// times this value, so 0.25 gives a strip 0.5 wide. Awake overwrites any value set beforehand.
  /// </summary>
  public float _width;

  /// <summary>
  /// Set for terrains with paths
  /// </summary>
  private static Dictionary<TerrainType, Material> _pathMaterials;

  /// <summary>
  /// Awake this instance.
  /// </summary>
  protected override void Awake()
  {
    base.Awake();

    _elements = new List<TerrainPathElement>();

    _width = 0.25f;

    // Only the first Awake of any instance fills the shared dictionary. Only grass and marsch get
    // entries, and GetPathMaterial falls back to grass for every other terrain.
    if (_pathMaterials == null)
    {
      _pathMaterials = new Dictionary<TerrainType, Material>();

      _pathMaterials[TerrainType.GRASS] = new Material((Material)Resources.Load("worldMap/terrainPaths/grassPathMaterial"));
      _pathMaterials[TerrainType.MARSCH] = new Material((Material)Resources.Load("worldMap/terrainPaths/marschPathMaterial"));
    }
  }

  /// <summary>
  /// Finds the way between the points.
  /// Returns the list of nodes except the start point
  /// </summary>
  /// <returns>The path.</returns>
  protected List<HexagonController> FindPath()
  {
    List<HexagonController> result = new List<HexagonController>();

    // The map controller is looked up two levels up the transform hierarchy.
    MapController map = transform.parent.parent.GetComponent<MapController>();

    PathControlPoint s = _points[0];
    // The start hex goes in first; each road then adds only the hexes after its own start.
    result.Add(s._hexagon);

    for (int i = 1; i < _points.Count; i++)
    {
      PathControlPoint e = _points[i];
      Path path = map.FindRoad(s._hexagon, e._hexagon);

      // When no road is found, s is left unchanged, so the next control point is routed from the
      // last point that was reached.
      if (path == null)
      {
        continue;
      }

      s = e;

      // Index 0 of a road is its start hex, which is already in the result. For example, points A,
      // B, C with roads A-x-B and B-y-C give A, x, B, y, C.
      for (int j = 1; j < path._path.Count; j++)
      {
        HexagonController h = path._path[j].GetComponent<HexagonController>();

        if (h)
        {
          result.Add(h);
        }
      }
    }

    return(result);
  }

  /// <summary>
  /// Gets the point between n1 and n2 with specific ratio.
  /// </summary>
  /// <returns>The point.</returns>
  /// <param name="n1">N1.</param>
  /// <param name="n2">N2.</param>
  /// <param name="ratio">Ratio.</param>
  private float GetPoint(float n1, float n2, float ratio)
  {
    // Linear interpolation: ratio 0 gives n1 and ratio 1 gives n2. For example, n1 2, n2 6 and
    // ratio 0.25 give 3.
    float dist = n2 - n1;

    return(n1 + (dist * ratio));
  }

  /// <summary>
  /// Creates the mesh.
  /// </summary>
  /// <returns>The mesh.</returns>
  /// <param name="path">Path.</param>
  /// <param name="index">Index.</param>
  private Mesh CreateMesh(List<HexagonController> path, int index)
  {
    HexagonController hex = path[index];

    Vector3 v1 = Vector3.zero;
    Vector3 v2 = Vector3.zero;

    HexagonController prev = null;

    if(index > 0)
    {
      prev = path[index - 1];

      v1 = hex.transform.position - prev.transform.position;
    }

    HexagonController next = null;

    if(index < path.Count - 1)
    {
      next = path[index + 1];

      v2 = next.transform.position - hex.transform.position;
    }

    Vector3 v1n = v1.normalized;
    Vector3 v2n = v2.normalized;

    List<Vector3> vertices = new List<Vector3>();
    List<Vector2> uv = new List<Vector2>();

    Vector3 dir = Vector3.zero;

    // dir is the tangent at the hex centre. At either end of the route only one neighbour vector
    // exists, so that vector is used; in between, the sum of the two unit vectors bisects the
    // turn.
    if(v1.magnitude == 0)
    {
      dir = v2n;
    }
    else if(v2.magnitude == 0)
    {
      dir = v1n;
    }
    else
    {
      dir = v2n + v1n;

      // Opposite unit vectors, where the route turns straight back, sum to zero and cannot be
      // normalized, so the incoming direction is used instead.
      if(dir.magnitude == 0)
      {
        dir = v1n;
      }

      dir.Normalize();
    }

    // v0 and v3 are the midpoints towards the previous and next hex. Hex i's v3 equals hex i+1's
    // v0, and both use the same unit vector for the width there, so neighbouring pieces meet edge
    // to edge.
    Vector3 v0 = hex.transform.position - v1 * 0.5f;
    Vector3 p0 = hex.transform.position;
    Vector3 v3 = hex.transform.position + v2 * 0.5f;

    if (v1.magnitude > 0)
    {
      // (-z, x) is the direction rotated 90 degrees in the XZ plane. The 0.01 lift is also scaled
      // by _width, giving 0.0025 at width 0.25.
      vertices.Add(v0 + new Vector3(-v1n.z, 0.01f, v1n.x) * _width);
      vertices.Add(v0 + new Vector3(v1n.z, 0.01f, -v1n.x) * _width);

      uv.Add(new Vector2(0f, 0f));
      uv.Add(new Vector2(0f, 1f));
    }

    if (v1.magnitude > 0 && v2.magnitude > 0)
    {
      // Inner points follow a quadratic Bezier from v0 through p0 to v3 at ratios 1/3 and 2/3,
      // built from two rounds of GetPoint. For example, v0 (-0.5,0) and v3 (0,0.5) in XZ, with p0
      // at the origin, give (-2/9, 1/18) at ratio 1/3.
      int N = 3;

      for (int i = 1; i < N; i++)
      {
        float ratio = (float)i / N;

        float x1 = GetPoint(v0.x, p0.x, ratio);
        float z1 = GetPoint(v0.z, p0.z, ratio);

        float x2 = GetPoint(p0.x, v3.x, ratio);
        float z2 = GetPoint(p0.z, v3.z, ratio);

        float x = GetPoint(x1, x2, ratio);
        float z = GetPoint(z1, z2, ratio);

        // The curve points are built at height 0, independent of the hex height. Both inner pairs
        // use the centre tangent dir for their width.
        Vector3 p = new Vector3(x, 0f, z);

        vertices.Add(p + new Vector3(-dir.z, 0.01f, dir.x) * _width);
        vertices.Add(p + new Vector3(dir.z, 0.01f, -dir.x) * _width);

        uv.Add(new Vector2(0.5f, 0f));
        uv.Add(new Vector2(0.5f, 1f));
      }
    }
    else
    {
      // At a route end, or for a single-hex route, the centre pair is the only other edge.
      vertices.Add(p0 + new Vector3(-dir.z, 0.01f, dir.x) * _width);
      vertices.Add(p0 + new Vector3(dir.z, 0.01f, -dir.x) * _width);

      uv.Add(new Vector2(0.5f, 0f));
      uv.Add(new Vector2(0.5f, 1f));
    }

    if(v2.magnitude > 0)
    {
      vertices.Add(v3 + new Vector3(-v2n.z, 0.01f, v2n.x) * _width);
      vertices.Add(v3 + new Vector3(v2n.z, 0.01f, -v2n.x) * _width);

      uv.Add(new Vector2(1f, 0f));
      uv.Add(new Vector2(1f, 1f));
    }

    // The indices join consecutive vertex pairs into quads of two triangles each, for up to eight
    // vertices. u runs 0 at the entry edge, 0.5 through the middle and 1 at the exit edge, while v
    // spans the width.
    List<int> tr = new List<int>(new int[] { 0, 2, 1, 2, 3, 1, 2, 4, 3, 4, 5, 3, 4, 6, 5, 6, 7, 5 });
    // Keeps 3 indices per vertex beyond the first two. Eight vertices on a middle hex keep all 18
    // indices, four at a route end keep one quad of 6, and two on a single-hex route keep none.
    int toRemove = (vertices.Count - 2) * 3;
    tr.RemoveRange(toRemove, tr.Count - toRemove);

    Mesh mesh = new Mesh();

    mesh.vertices = vertices.ToArray();
    mesh.triangles = tr.ToArray();
    mesh.uv = uv.ToArray();
    mesh.RecalculateNormals();

    return(mesh);
  }

  /// <summary>
  /// Gets the material of the path.
  /// </summary>
  /// <returns>The path material.</returns>
  /// <param name="type">Type.</param>
  private Material GetPathMaterial(TerrainType type)
  {
    if (_pathMaterials.ContainsKey(type))
    {
      return(_pathMaterials[type]);
    }

    // Fallback for terrains that have no path material of their own.
    return(_pathMaterials[TerrainType.GRASS]);
  }

  /// <summary>
  /// Creates the path geometry.
  /// </summary>
  protected override void UpdateGeometry()
  {
    // Clears the previous pieces so that repeated updates do not stack geometry.
    DestroyGeometry();

    // Routing needs a start and at least one more point, and FindPath reads _points[0].
    if (_points.Count < 2)
    {
      return;
    }

    List<HexagonController> nodes = FindPath();

    for (int i = 0; i < nodes.Count; i++)
    {
      HexagonController hex = nodes[i];
      // Every hex on the route is expected to carry a WorldHexagonController with a paths
      // container.
      WorldHexagonController whex = hex.GetComponent<WorldHexagonController>();

      GameObject go = UnityHelper.CreateObject(whex._paths, "pathElement");

      // Each piece is raised 0.03 for every piece already under the same container, so overlapping
      // paths on one hex draw at separate heights. For example, the third piece is raised 0.06.
      go.transform.localPosition += new Vector3(0, (whex._paths.childCount - 1) * 0.03f, 0);

      MeshFilter mf = go.AddComponent<MeshFilter>();
      mf.mesh = CreateMesh(nodes, i);

      MeshRenderer mr = go.AddComponent<MeshRenderer>();
      mr.material = GetPathMaterial(whex.GetTerrainType());

      TerrainPathElement tpe = go.AddComponent<TerrainPathElement>();
      // The back-reference lets code that finds a piece reach the path that owns it.
      tpe._path = this;

      _elements.Add(tpe);
    }
  }

  /// <summary>
  /// Destroys exactly the pieces recorded by UpdateGeometry, then empties the list.
  /// </summary>
  public override void DestroyGeometry()
  {
    foreach (TerrainPathElement element in _elements)
    {
      Destroy(element.gameObject);
    }

    _elements.Clear();
  }
}

/// <summary>
/// A component placed on each piece to mark the path it belongs to.
/// </summary>
public class TerrainPathElement : MonoBehaviour
{
  public TerrainPath _path;
}
