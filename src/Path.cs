/*
 * Holds the hex objects of a route and its kind, and derives movement figures from each hex's
 * MoveCost and a unit's moves.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ordered list of hex objects; index 0 is the start hex, since both the A* result and the line
/// include the start itself.
/// </summary>
public class Path {

    public List<GameObject> _path = null;
    public PathType _type = PathType.MOVE;
    public Path() { }

    public Path(PathType type, List<GameObject> path) {
        _type = type;
        _path = path;
    }

    /// <summary>
    /// Copies the list so this path can be trimmed without changing the parent; the hex objects are
    /// shared.
    /// </summary>
    public Path(Path parent) {
        _type = parent._type;
        _path = new List<GameObject>();
        foreach (var o in parent._path) {
            _path.Add(o);
        }
    }

    public void SetPath(List<GameObject> path) {
        _path = path;
    }

    public GameObject Last() {
        return _path.Count > 0 ? _path[_path.Count - 1] : null;
    }

    public void RemoveLast() {
        _path.RemoveAt(_path.Count - 1);
    }

    public HexagonController Get(int index) {
        if(index < 0 || index >= _path.Count) {
            return null;
        }
        return _path[index].GetComponent<HexagonController>();
    }

    public int GetLength() {
        return _path.Count;
    }

    public enum PathType {
        MOVE,
        MEELE,
        RANGED,
        ATTACK,
        NONE
    }

    /// <summary>
    /// Sums MoveCost over every hex but the last, or the last two for MEELE; a 4-hex MOVE path sums
    /// indices 0 to 2, the start included.
    /// </summary>
    public int GetMoveCost() {
        int cost = 0;
        for (int i = 0; i < GetLength() - ((_type == PathType.MEELE) ? 2 : 1); i++) {
            cost += Get(i).MoveCost();
        }
        return cost;
    }

    public void Clear() {
        _path.Clear();
    }

    /// <summary>
    /// Walks on while the remaining moves exceed the current hex's cost, stopping at the last hex
    /// at most: 3 moves over costs 1, 1, 1, 1 stop at index 2.
    /// </summary>
    public HexagonController GetLastToday(MovingUnitController unit) {
        if(GetLength() == 0) {
            return null;
        }
        int index = 0;
        HexagonController hex = Get(index);
        int actualMovement = unit.Moves;
        while (actualMovement > hex.MoveCost() && index < GetLength() - 1) {

            actualMovement -= hex.MoveCost();
            index += 1;
            hex = Get(index);
        }
        return hex;
    }

    /// <summary>
    /// Returns 100 when the unit has no moves per turn; otherwise it counts the turns after this
    /// one. A cost of 7 with 2 moves left and 3 per turn gives 5, then 2, then -1, so 2 turns.
    /// </summary>
    public int CalcNumTurns(MovingUnitController unit) {
        if(unit.GetMaxMoves() < 1) {
            return 100;
        }
        int actualMovement = unit.Moves;
        int turns = 0;
        int cost = GetMoveCost();
        cost -= actualMovement;
        while (cost > 0) {
            turns += 1;
            cost -= unit.GetMaxMoves();
        }
        return turns;
    }
}
