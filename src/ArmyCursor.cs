/*
 * Draws a progress ring under an army that shows how much of its move allowance is left, with tick
 * sectors dividing the ring by move. Create spawns the prefab under the army, sets the fill colour
 * on the material and stores the army. From then on, Update feeds the remaining-moves fraction
 * into the material's progress every frame.
 */
using UnityEngine;

public class ArmyCursor : ProgressBarCursor
{
    private ArmyController _army;
    private Transform _sectors;
    public Color _fillColor;

    public static ArmyCursor Create(ArmyController army)
    {
        GameObject o = UnityHelper.CreatePrefab("worldMap/armies/armyCursorPrefab", army.transform);
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;
        ArmyCursor cursor = o.GetComponent<ArmyCursor>();
        cursor.Initialize();
        cursor._material.SetColor("_fillColor", cursor._fillColor);
        cursor._army = army;
        return cursor;
    }

    private void UpdateSectors()
    {
        // One tick fewer than the max moves, because N moves need N-1 dividers. For example, max 4
        // gives 3 ticks in steps of 220/4=55 degrees, rotated to -5, 50 and 105 degrees.
        int maxMoves = _army.GetMaxMoves() - 1;
        if (_sectors.childCount != maxMoves)
        {
            foreach (Transform child in _sectors)
            {
                Destroy(child.gameObject);
            }
            float interval = 220f / (maxMoves + 1);
            for (int i = 0; i < maxMoves; i++)
            {
                GameObject o = UnityHelper.CreatePrefab("worldMap/cursorSectorPrefab", _sectors);
                o.transform.localPosition = Vector3.zero;
                o.transform.localRotation = Quaternion.Euler(0f, (i + 1) * interval - 60f, 0f);
            }
        }
    }

    void Update()
    {
        if (!_army)
        {
            return;
        }
        // This is the fraction of moves left: 2 of 4 gives 0.5. When SomeActive is false, the ring
        // reads 0.
        float moves = _army.SomeActive() ? (float)_army.Moves / _army.GetMaxMoves() : 0f;
        _material.SetFloat("_progress", moves);
    }
}
