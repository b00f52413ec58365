/*
 * A placeholder that turns into a real army. Decompose gives its child army the model and a random
 * unit list by level, detaches that army, and destroys the placeholder at once. The freed army
 * object is returned through the out parameter.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomArmyController : ArmyController
{
    public int _level;
    public ArmyController _army;

    public void Decompose(out GameObject army)
    {
        ModelObjectController model = _army.GetComponent<ModelObjectController>();
        model.SetModel(_army.transform.Find("model").gameObject);

        _army.SetUnits(GetRandomUnits());

        _army.transform.SetParent(null);
        army = _army.gameObject;
        // Cleared before DestroyImmediate, so the destroyed placeholder no longer holds the
        // detached army.
        _army = null;
        DestroyImmediate(gameObject);
    }

    private List<UnitStats> GetRandomUnits()
    {
        // Six slots, with null as an empty place; higher levels swap in stronger random units. Any
        // level other than 1, 2 or 3 gives an empty list.
        List<UnitStats> list = new List<UnitStats>();
        if (_level == 1)
        {
            list.Add(null);
            list.Add(UnitStats.Create("random", "randomLevel1"));
            list.Add(UnitStats.Create("random", "randomLevel1"));
            list.Add(UnitStats.Create("random", "randomLevel1"));
            list.Add(null);
            list.Add(null);
        } else if (_level == 2)
        {
            list.Add(null);
            list.Add(UnitStats.Create("random", "randomLevel1"));
            list.Add(UnitStats.Create("random", "randomLevel2"));
            list.Add(UnitStats.Create("random", "randomLevel2"));
            list.Add(UnitStats.Create("random", "randomLevel1"));
            list.Add(null);
        } else if (_level == 3)
        {
            list.Add(null);
            list.Add(UnitStats.Create("random", "randomLevel2"));
            list.Add(UnitStats.Create("random", "randomLevel3"));
            list.Add(UnitStats.Create("random", "random"));
            list.Add(UnitStats.Create("random", "randomLevel1"));
            list.Add(null);
        }
        return list;
    }
}
