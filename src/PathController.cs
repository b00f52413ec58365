using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The selected unit's path as the field shows it. On the world map a wooden pin numbered with the
/// turn stands where each turn's moves run out and at the path's end.
/// </summary>
public class PathController
{
    public Path _path;

    List<WoodenPinController> _pins = new List<WoodenPinController>();
    GameObject _start;
    int _length;
    int _moves;

    /// <summary>
    /// Called each frame; the pins are set anew only when the path, its start or the moves change.
    /// </summary>
    public void ShowPath(MovingUnitController unit, Path path)
    {
        bool pinned = path != null && path.GetLength() > 0 && unit is ArmyController;
        if (path == _path && (!pinned || path._path[0] == _start && path.GetLength() == _length && unit.Moves == _moves))
        {
            return;
        }
        HidePath();
        _path = path;
        if (!pinned)
        {
            return;
        }
        _start = path._path[0];
        _length = path.GetLength();
        _moves = unit.Moves;
        // A step costs the hex left; a turn ends on the hex where the moves can't pay for the next.
        int moves = unit.Moves;
        int turn = 1;
        for (int i = 1; i < path.GetLength(); i++)
        {
            int cost = path.Get(i - 1).MoveCost();
            if (moves < cost)
            {
                if (i > 1)
                {
                    AddPin(path.Get(i - 1), turn);
                }
                turn++;
                moves = unit.GetMaxMoves();
            }
            moves -= cost;
        }
        AddPin(path.Get(path.GetLength() - 1), turn);
    }

    void AddPin(HexagonController hex, int turn)
    {
        _pins.Add(WoodenPinController.Create(hex.transform, hex.GetPosition(), turn));
    }

    public void HidePath()
    {
        _path = null;
        foreach (WoodenPinController pin in _pins)
        {
            if (pin)
            {
                Object.Destroy(pin.gameObject);
            }
        }
        _pins.Clear();
    }
}
