/*
 * Builds and owns a rectangular grid of hexagon objects laid out in rows, with odd rows shifted
 * half a hex, and answers lookups by grid index or by world position. Grid indices are converted
 * to cube coordinates for distances, rotation and area walks. Pathfinding runs A* over
 * neighbouring hexes, or for ranged paths a straight interpolated line. Both return hex objects
 * from start to end, and the public FindPath and FindRoad wrap them in a Path. Awake must find the
 * grid folder and a grid must be generated before lookups, highlighting or serialization touch
 * _grid.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class MapController : MonoBehaviour {

    /// <summary>
    /// Per-hex A* record: fromVertex is the predecessor used to rebuild the path, costFromStart the
    /// steps taken so far, and costToEnd the straight hex distance to the target.
    /// </summary>
    private class ProcessedVertex {
        public HexagonController fromVertex;
        public float costFromStart;
        public float costToEnd;
        /// <summary>
        /// Passed from predecessor to successor; a link holding true is also replaced by a route
        /// holding false.
        /// </summary>
        public bool changedWaterGround;
        public bool closed; //added to the final path

        public ProcessedVertex(HexagonController from, float costFrom, float costTo, bool changedWaterGround) {
            fromVertex = from;
            costFromStart = costFrom;
            costToEnd = costTo;
            closed = false;
            this.changedWaterGround = changedWaterGround;
        }

        /// <summary>
        /// This total orders the open list in SortIn; e.g. 3 steps taken plus 4 remaining gives 7.
        /// </summary>
        public float cost() {
            return costFromStart + costToEnd;
        }

        public void setCosts(float costFrom, float costTo) {
            costFromStart = costFrom;
            costToEnd = costTo;
        }
    }

    public MeshFilter _rangeHighlightController;
    private HexagonController _highlightedHex;
    private HexagonController _highlightedRangeHex;
    private int _highlightedDist;
    private int _highlightedRangeDist;

    /// <summary>
    /// Indexed [x, y], with x the column within a row and y the row; filled by GenerateHexagonGrid
    /// and bounds-checked by GetHex(int, int).
    /// </summary>
    protected HexagonController[,] _grid;
    /// <summary>
    /// Distance from a hex centre to a corner (vertex 0 lies this far above the centre);
    /// FindNearestChild also searches only within twice this value.
    /// </summary>
    protected float _radius;
    protected float _gridOffsetX;   //distance between two adjacent hexes in a horizontal row
    protected float _gridOffsetY;   //distance between two adjacent rows of hexes
    protected int _width;
    protected int _height;
    private Transform _gridFolder;

    public int GetWidth() {
        return _width;
    }

    public int GetHeight() {
        return _height;
    }

    public virtual int HexMoveCost() {
        return 1;
    }

    /// <summary>
    /// Must run before either GenerateHexagonGrid overload, which create every hex under the folder
    /// found here.
    /// </summary>
    public virtual void Awake() {
        _gridFolder = transform.Find("grid");
    }

    /// <summary>
    /// Sets the spacing, then creates one prefab per cell column by column, places it on the local
    /// X/Z plane, gives it its grid index and this map, and hands its T component to action before
    /// storing it. With radius 1, columns are about 1.732 apart and rows 1.5 apart, the spacing of
    /// pointy-top hexes.
    /// </summary>
    public void GenerateHexagonGrid<T>(GameObject prefab, int width, int height, float radius, Action<T> action) where T : HexagonController {
        _radius = radius;
        _gridOffsetX = _radius * Mathf.Sqrt(3.0f);
        _gridOffsetY = _radius * 1.5f;
        _width = width;
        _height = height;
        _grid = new HexagonController[_width, _height];
        for (int x = 0; x < width; x += 1) {
            for (int y = 0; y < height; y += 1) {
                Vector2 hexPosition = GetHexagonPosition(x, y);
                GameObject hex = UnityHelper.CreatePrefab(prefab, _gridFolder);
                hex.transform.localPosition = new Vector3(hexPosition.x, 0, hexPosition.y);
                var hexController = hex.GetComponent<HexagonController>();
                hexController.SetGridPosition(x, y);
                hexController.SetMap(this);
                action(hexController.GetComponent<T>());
                _grid[x, y] = hexController;
            }
        }
    }

    /// <summary>
    /// Same as the generic overload, without the per-hex callback.
    /// </summary>
    protected void GenerateHexagonGrid(GameObject prefab, int width, int height, float radius) {
        _radius = radius;
        _gridOffsetX = _radius * Mathf.Sqrt(3.0f);
        _gridOffsetY = _radius * 1.5f;
        _width = width;
        _height = height;
        _grid = new HexagonController[_width, _height];
        for (int x = 0; x < width; x += 1) {
            for (int y = 0; y < height; y += 1) {
                Vector2 hexPosition = GetHexagonPosition(x, y);
                GameObject hex = UnityHelper.CreatePrefab(prefab, _gridFolder);
                hex.transform.localPosition = new Vector3(hexPosition.x, 0, hexPosition.y);
                var hexController = hex.GetComponent<HexagonController>();
                hexController.SetGridPosition(x, y);
                hexController.SetMap(this);
                _grid[x, y] = hexController;
            }
        }
    }

    /// <summary>
    /// Does nothing here; Deserialize relies on an override to build the grid before DeserializeMap
    /// writes into it.
    /// </summary>
    public virtual void Generate(int width, int height) { }

    /*
     * Experimental
     */
    public void ForHexesAround<T>(T center, int distance, Func<T, bool> func) where T : HexagonController {
        // Visits every cube offset whose components are each within distance and sum to zero,
        // which is every hex within that many steps, the centre included: 7 for distance 1, 19 for
        // distance 2. Offsets off the grid give a null hex and are skipped, and func's return
        // value is ignored.
        int3 coord = OffsetToCube(center.GetX(), center.GetY());
        for (int dx = -distance; dx <= distance; dx += 1) {
            // These bounds keep dz = -dx - dy within distance; e.g. distance 2 and dx = 2 allow dy
            // from -2 to 0.
            int beginY = Mathf.Max(-distance, -dx - distance);
            int endY = Mathf.Min(distance, -dx + distance);
            for (int dy = beginY; dy <= endY; dy += 1) {
                int dz = -dx - dy;
                int2 offsetCoord = CubeToOffset(coord + new int3(dx, dy, dz));
                HexagonController hex = GetHex(offsetCoord);
                if(hex != null) {
                    func(hex.GetComponent<T>());
                }
            }
        }
    }

    /// <summary>
    /// Scans the direct children one by one; only children closer than two radii qualify, so a
    /// point off the grid yields null.
    /// </summary>
    private GameObject FindNearestChild(Vector3 worldPosition, Transform node) {
        float minDist = _radius * 2;
        GameObject ret = null;
        foreach (Transform t in node) {
            float distance = Vector3.Distance(worldPosition, t.transform.position);
            if (distance < minDist) {
                ret = t.gameObject;
                minDist = distance;
            }
        }
        return ret;
    }

    public virtual void Clear() {
        UnityHelper.DestroyChildren(_gridFolder);
    }

    /// <summary>
    /// The centre lies on the grid folder's local X/Z plane, with Vector2.y becoming local z. Odd
    /// rows shift half a column right; with radius 1, (2, 1) gives (4.33, 1.5) and (2, 2) gives
    /// (3.46, 3.0).
    /// </summary>
    public Vector2 GetHexagonPosition(int x, int y) {
        Vector2 ret = new Vector2(0, 0);
        if (y % 2 == 1) {
            ret.x = (x + .5f) * _gridOffsetX;
            ret.y = y * _gridOffsetY;
        } else {
            ret.x = x * _gridOffsetX;
            ret.y = y * _gridOffsetY;
        }
        return ret;
    }

    /// <summary>
    /// Corners run clockwise from the top with Vector2.y pointing up: 0 is the top, 1 and 2 are on
    /// the right, 3 is the bottom, and 4 and 5 are on the left. l is half the column spacing,
    /// r·√3/2, and any other index returns the centre.
    /// </summary>
    public Vector2 GetHexagonVertexPosition(int x, int y, int vertex) {
        //takes radius ie. distance between a center point in a hexagon to its top edge

        float r = _radius;
        float l = .5f * _gridOffsetX;
        Vector2 v = GetHexagonPosition(x, y);
        if (vertex == 0) {
            return new Vector2(v.x, v.y + r);
        }
        if (vertex == 1) {
            return new Vector2(v.x + l, v.y + .5f * r);
        }
        if (vertex == 2) {
            return new Vector2(v.x + l, v.y - .5f * r);
        }
        if (vertex == 3) {
            return new Vector2(v.x, v.y - r);
        }
        if (vertex == 4) {
            return new Vector2(v.x - l, v.y - .5f * r);
        }
        if (vertex == 5) {
            return new Vector2(v.x - l, v.y + .5f * r);
        }
        return v;
    }

    /// <summary>
    /// Casts the screen ray against the world y = 0 plane; a miss returns Vector3.zero, which looks
    /// the same as a real hit at the origin.
    /// </summary>
    public static Vector3 GetWorldPosition(Camera camera, Vector3 position) {
        Ray ray = camera.ScreenPointToRay(position);
        Plane plane = new Plane(Vector3.up, Vector3.zero);
        float distance;
        if (plane.Raycast(ray, out distance)) {
            return ray.GetPoint(distance);
        }

        return Vector3.zero;
    }

    public GameObject GetHexagonObject(Vector3 worldPosition) {
        return FindNearestChild(worldPosition, _gridFolder);
    }

    /// <summary>
    /// Unity's object truth test turns a null from FindNearestChild into a null result.
    /// </summary>
    public HexagonController GetHex(Vector3 worldPosition) { 
        GameObject nearest = GetHexagonObject(worldPosition);
        return nearest ? nearest.GetComponent<HexagonController>() : null;
    }

    /// <summary>
    /// Out-of-range indices return null instead of throwing, which lets area walks probe past the
    /// edges.
    /// </summary>
    public HexagonController GetHex(int x, int y) {
        if (x < 0 || x >= _width || y < 0 || y >= _height) {
            return null;
        }
        return _grid[x, y];
    }

    public HexagonController GetHex(int2 coord) {
        return GetHex(coord.x, coord.y);
    }

    public GameObject GetHexagonObject(int x, int y) { 
        HexagonController h = GetHex(x, y);
        return h != null ? h.gameObject : null;
    }

    public GameObject GetOccupant(int x, int y) {
        HexagonController h = GetHex(x, y);
        return (h != null && h.OccupiedBy != null) ? h.OccupiedBy.gameObject : null;
    }

    public GameObject GetResident(int x, int y) {
        HexagonController h = GetHex(x, y);
        return (h != null && h.BasedBy != null) ? h.BasedBy.gameObject : null;
    }

    public int NumNeighbours {
        get {
            return 6;
        }
    }

    /// <summary>
    /// Touches every cell, so _grid must be fully populated.
    /// </summary>
    public void ResetHighlight() {
        for (int x = 0; x < _width; x += 1) {
            for (int y = 0; y < _height; y += 1) {
                _grid[x, y].ResetHighlight();
            }
        }
    }

    /// <summary>
    /// The cached pair skips the full reset when the same hex and distance repeat; a null hex or a
    /// distance of 0 or less only clears.
    /// </summary>
    public void HighlightHexes(HexagonController hex, int distance) {
        if (hex == _highlightedHex && distance == _highlightedDist) {
            return;
        }
        ResetHighlight();
        if (hex != null && distance > 0) {
            hex.Highlight(distance);
        }

        _highlightedHex = hex;
        _highlightedDist = distance;
    }

    /// <summary>
    /// A null hex or a distance of 1 or less leaves the mesh empty, so a ring is built only from
    /// distance 2 up; without an assigned filter nothing is cached.
    /// </summary>
    public void HighlightRange(HexagonController hex, int distance) {
        if (_rangeHighlightController == null) {
            return;
        }
        if (hex == _highlightedRangeHex && distance == _highlightedRangeDist) {
            return;
        }
        _rangeHighlightController.mesh = null;
        if (hex != null && distance > 1) {
            Mesh mesh = MeshFactory.CreateHexRing(this, hex._gridPositionX, hex._gridPositionY, distance);
            _rangeHighlightController.mesh = mesh;
        }
        _highlightedRangeHex = hex;
        _highlightedRangeDist = distance;
    }

    /// <summary>
    /// Cube coordinates sum to zero; y &amp; 1 keeps the row parity right for negative rows too.
    /// Example: (3, 3) gives x = 3 - 1 = 2, z = 3, y = -5.
    /// </summary>
    public static int3 OffsetToCube(int x, int y) {
        //https://www.redblobgames.com/grids/hexagons/
        int3 ret = new int3(x - (y - (y & 1)) / 2, 0, y);
        ret.y = -ret.x - ret.z;
        return ret;
    }

    /// <summary>
    /// Inverse of OffsetToCube, and cube y is not read: (2, -5, 3) returns (3, 3).
    /// </summary>
    public static int2 CubeToOffset(int3 coord) {
        //https://www.redblobgames.com/grids/hexagons/
        return new int2(coord.x + (coord.z - (coord.z & 1)) / 2, coord.z);
    }

    /// <summary>
    /// Applies angle / 60 sixty-degree steps with truncation, so 150 gives 2 steps and angles below
    /// 60 give none; one step maps (1, -1, 0) to (1, 0, -1).
    /// </summary>
    public static int3 RotateCubeRight(int3 coord, int angle) {
        for (int num = angle / 60, i = 0; i < num; i += 1) { 
            coord = new int3(-coord.y, -coord.z, -coord.x);
        }
        return coord;
    }

    /// <summary>
    /// The distance is the largest of the three cube differences; e.g. (0, 0, 0) to (2, -5, 3) is
    /// 5.
    /// </summary>
    public static float FlyDistance(int3 from, int3 to) {
        //distance between hexes assuming no obstacles in between
        return Mathf.Max(Mathf.Abs(from.x - to.x), Mathf.Max(Mathf.Abs(from.y - to.y), Mathf.Abs(from.z - to.z)));
    }

    /// <summary>
    /// A missing hex yields 1e10, far above any real distance.
    /// </summary>
    public static float FlyDistance(HexagonController from, HexagonController to) {
        if(from == null || to == null) {
            return 1e10f;
        }
        int3 fromCube = OffsetToCube(from.GetX(), from.GetY());
        int3 toCube = OffsetToCube(to.GetX(), to.GetY());
        return FlyDistance(fromCube, toCube);
    }

    /// <summary>
    /// Binary-search insertion that keeps arr ordered from highest to lowest cost(), so the
    /// cheapest hex sits at the end. Example: for costs [9, 7, 4] and a new cost of 6, p = 1 sets a
    /// = 1 and p = 2 sets b = 2, so 6 goes in at index 2. A hex already in arr is inserted again,
    /// and the older copy is later skipped as closed.
    /// </summary>
    private void SortIn(HexagonController newHex, List<HexagonController> arr, ProcessedVertex[,] verts) {
        int a = -1;
        int b = arr.Count;
        while (b - a > 1) {
            int p = (b + a) / 2;
            HexagonController hex = arr[p];
            float cost = verts[hex.GetX(), hex.GetY()].cost();
            float newCost = verts[newHex.GetX(), newHex.GetY()].cost();
            if (cost == newCost) {
                a = p;
                break;
            }
            if (cost < newCost) {
                b = p;
            }
            else {
                a = p;
            }
        }
        arr.Insert(a + 1, newHex);
    }

    //https://www.redblobgames.com/pathfinding/a-star/introduction.html
    //https://www.raywenderlich.com/3016-introduction-to-a-pathfinding
    private List<GameObject> FindPathAStar(HexagonController start, HexagonController end, MovingUnitController unit = null, bool allowCombat = false) {
        // A* where every step costs 1 and FlyDistance is the estimate. The end hex is exempt from
        // the pass-through test. The result is null if the open list empties before the end is
        // popped, and just [start] when start equals end.
        if(start == null || end == null) {
            return null;
        }
        List<HexagonController> arr = new List<HexagonController>();
        //closed hexes pathCam be added to output path, Hold position of already processed hexes and condition
        ProcessedVertex[,] proc = new ProcessedVertex[_width, _height];
        // The start's null predecessor is what ends the walk back below.
        proc[start.GetX(), start.GetY()] = new ProcessedVertex(null, 0, FlyDistance(start, end), false);
        arr.Add(start);
        bool cannotEnd = !end.CanEndOn(unit);
        HexagonController curr = null;
        // A null unit counts as not flying.
        bool isFlying = unit != null && unit.GetMovementType() == UnitStats.Movement.FLYING;
        while (curr != end) {
            if (arr.Count == 0) {
                //possibly an aoTarget out of reach
                return null;
            }
            // Pops the lowest total cost from the end of arr; stale duplicates of hexes already
            // expanded are dropped by the closed check.
            curr = arr[arr.Count - 1];
            arr.RemoveAt(arr.Count - 1);
            var currStats = proc[curr.GetX(), curr.GetY()];
            if(currStats.closed) {
                continue;
            }
            for (int i = 0; i < NumNeighbours; i += 1) {
                //Can consider to move all distance calculation for subNeighbours and distance for nodes between start and end out of this loop, speeding up, but too much compute power waste
                float pathToNeighbour = currStats.costFromStart + 1f;   //1f is the distance between hexes or rather move cost
                HexagonController neighbour = curr.FindNeighbour(i, false);
                if (neighbour == null) {
                    continue;
                }
                bool waterGroundSwitch = false;

                if (currStats.changedWaterGround && waterGroundSwitch) {
                    //Warning, this might make destination unreachable
                    continue;
                }
                // Walkers cannot step between altitude levels more than one apart, e.g. 1 and 3.
                if (!isFlying && Math.Abs(curr.GetAltitudeLevel() - neighbour.GetAltitudeLevel()) > 1) {
                    //cannot pass high cliff if not flying
                    continue;
                }
                if (neighbour != end && !neighbour.CanPassThrough(unit, allowCombat)) {
                    continue;
                }
                // When the unit cannot stop on the end, the hex it arrives from must pass
                // CanEndOn(null), unless that hex is the start.
                if (end == neighbour && curr != start && cannotEnd && !curr.CanEndOn(null)) { //Can probably instead end in neighbourhood if end.CanEndOn, but with correct distance and won't work with my functional approach
                    continue;
                }

                ProcessedVertex link = proc[neighbour.GetX(), neighbour.GetY()];
                bool chWaterGround = currStats.changedWaterGround || waterGroundSwitch;
                if (link == null) {
                    // A first-seen neighbour starts at cost 1e30, so the first real route always
                    // wins the comparison below.
                    proc[neighbour.GetX(), neighbour.GetY()] = link = new ProcessedVertex(curr, 1e30f, FlyDistance(neighbour, end), chWaterGround);
                }
                if (link.closed) {
                    continue;
                }
                // Relaxes the link when this route is shorter, or when it clears a true
                // changedWaterGround flag even at a higher cost, and requeues the hex at its new
                // cost.
                if (pathToNeighbour < link.costFromStart || (link.changedWaterGround && !chWaterGround)) {
                    link.fromVertex = curr;
                    link.costFromStart = pathToNeighbour;
                    link.changedWaterGround = chWaterGround;
                    SortIn(neighbour, arr, proc);
                }
            }
            // The end hex is also expanded before the loop condition stops the search.
            currStats.closed = true;
        }
        List<GameObject> path = new List<GameObject>();
        // Walks predecessors back to the start and keeps it, as FindPathLine does: a hex never
        // equals the start's GameObject, and the start's null fromVertex ends the loop.
        while (curr != null && curr != start.gameObject) {
            path.Add(curr.gameObject);
            curr = proc[curr.GetX(), curr.GetY()].fromVertex;
        }
        path.Reverse(); 
        return path;
    }

    /// <summary>
    /// Samples CubeLerp at dist - 1 evenly spaced points and maps each one back to a hex, adding
    /// start and end directly; obstacles and the unit are not checked. A distance of 3 samples at
    /// 1/3 and 2/3, giving four hexes.
    /// </summary>
    private List<GameObject> FindPathLine(HexagonController start, HexagonController end, GameObjectController unit = null) {
        if (start == null || end == null) {
            return null;
        }
        int3 startCube = OffsetToCube(start.GetX(), start.GetY());
        int3 endCube = OffsetToCube(end.GetX(), end.GetY());
        int dist = (int)FlyDistance(startCube, endCube);
        float step = 1f / dist;
        List<GameObject> ret = new List<GameObject>();
        ret.Add(start.gameObject);
        for(int i = 1; i < dist; i += 1) {
            int2 coord = CubeToOffset(int3.CubeLerp(startCube, endCube, i * step));
            ret.Add(GetHexagonObject(coord.x, coord.y));
        }
        ret.Add(end.gameObject);
        return ret;
    }

    /// <summary>
    /// Searches with no unit and with combat allowed, so CanPassThrough and CanEndOn are asked
    /// about a null unit.
    /// </summary>
    public Path FindRoad(HexagonController from, HexagonController to) {
        List<GameObject> path = FindPathAStar(from, to, allowCombat: true);
        return path != null ? new Path(Path.PathType.MOVE, path) : null;
    }

    /// <summary>
    /// RANGED gets the straight line; every other type gets the A* route for no unit, without
    /// combat.
    /// </summary>
    public Path FindPath(HexagonController from, HexagonController to, Path.PathType type = Path.PathType.MOVE) {
        if (from == null || to == null) {
            return null;
        }
        List<GameObject> path = type != Path.PathType.RANGED ? FindPathAStar(from, to) : FindPathLine(from, to);
        if(path == null) {
            return null;
        }
        Path ret = new Path();
        ret._type = type;
        ret.SetPath(path);
        return ret;
    }

    /// <summary>
    /// Searches first without combat and searches again with combat only when that fails,
    /// allowCombat is set and the type is not RANGED. A target without a HexagonController makes
    /// both searches return null.
    /// </summary>
    public Path FindPath(MovingUnitController unit, GameObject to, Path.PathType type, bool allowCombat = false) {
        if (unit == null || to == null) {
            return null;
        }
        List<GameObject> path = (type != Path.PathType.RANGED) ? FindPathAStar(unit.Hex, to.GetComponent<HexagonController>(), unit, false) : FindPathLine(unit.Hex, to.GetComponent<HexagonController>(), unit);
        if (path == null && allowCombat && type != Path.PathType.RANGED) {
            path = FindPathAStar(unit.Hex, to.GetComponent<HexagonController>(), unit, true);
        }
        return (path != null) ? new Path(type, path) : null;
    }

    /// <summary>
    /// Each hex writes its own element, column by column, inside a grid element.
    /// </summary>
    protected virtual void SerializeMap(XmlWriter writer) {
        writer.WriteStartElement("grid");
        for (int x = 0; x < _width; x += 1) {
            for (int y = 0; y < _height; y += 1) {
                HexagonController hex = _grid[x, y].GetComponent<HexagonController>();
                hex.Serialize(writer);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The size is stored so Deserialize can rebuild a grid of matching size before restoring the
    /// hexes.
    /// </summary>
    public void Serialize(XmlWriter writer) {
        writer.WriteStartElement("map");
        writer.WriteAttributeString("width", _width.ToString());
        writer.WriteAttributeString("height", _height.ToString());
        SerializeMap(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each child is matched to a cell by its x and y attributes, which default to 0; coordinates
    /// outside the grid throw an index exception.
    /// </summary>
    protected virtual void DeserializeMap(XmlNode node) {
        if(node == null) {
            return;
        }
        foreach (XmlNode hex in node.ChildNodes) {
            int x = XmlHelper.GetAttrInt(hex, "x", 0);
            int y = XmlHelper.GetAttrInt(hex, "y", 0);
            HexagonController hexCtrl = _grid[x, y].GetComponent<HexagonController>();    
            hexCtrl.Deserialize(hex);
        }
    }

    /// <summary>
    /// Missing size attributes fall back to 20 by 20; Generate must build the grid before
    /// DeserializeMap writes into it.
    /// </summary>
    public void Deserialize(XmlNode node) {
        int width = XmlHelper.GetAttrInt(node, "width", 20);
        int height = XmlHelper.GetAttrInt(node, "height", 20);
        Generate(width, height);
        DeserializeMap(node);
    }
}
