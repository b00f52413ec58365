using System.Collections.Generic;

/// <summary>
/// The one place game events go through: damage, moves by teleport or creation, ownership changes
/// and finished town constructions are carried out here.
/// </summary>
public static class EventController
{
    /// <summary>
    /// The damage is final (already reduced by the target). Zero means the attack was blocked.
    /// Between battle units the attacker's passives then see a hit and the target's a being hit;
    /// a null attacker (a spell) raises neither.
    /// </summary>
    public static void OnDamage(MovingUnitController attacker, TargetController target, int damage, DamageType type)
    {
        if (damage > 0)
        {
            target.Damage(damage);
        }
        else
        {
            target.PlayBlock();
        }

        BattleUnitController source = attacker as BattleUnitController;
        BattleUnitController victim = target as BattleUnitController;
        if (source == null || victim == null)
        {
            return;
        }
        // Copied because passives may remove themselves while handling the event.
        foreach (PassiveAbility passive in new List<PassiveAbility>(source.GetPassives()))
        {
            passive.OnHit(source, victim, damage, type);
        }
        foreach (PassiveAbility passive in new List<PassiveAbility>(victim.GetPassives()))
        {
            passive.OnHitted(source, victim, damage, type);
        }
    }

    /// <summary>
    /// The previous owner is told what it lost, by the town's or the place's title.
    /// </summary>
    public static void OnOwnerShipChanged(OwnedObjectController obj, PlayerController oldOwner, PlayerController newOwner)
    {
        if (oldOwner && newOwner)
        {
            TownController town = obj as TownController;
            PlaceInfo info = obj.GetComponent<PlaceInfo>();
            string what = town != null ? town.GetName() : info != null ? info._title : obj.name;
            oldOwner.AddNews(newOwner.name + " took " + what + ".", newOwner, obj.transform);
        }
    }

    public static void OnTownUpgrade(TownController town, Town.Upgrade upgrade)
    {
        town.Upgrade();
    }

    public static void OnTownMigrate(TownController town, Town.Migration migration)
    {
        town.Migrate();
    }

    /// <summary>
    /// Puts a unit straight onto a hex (a new army, a teleport), not walking there.
    /// </summary>
    public static void OnUnitMoved(MovingUnitController unit, HexagonController hex, bool ignoreMovingOn)
    {
        unit.SetField(hex.gameObject, ignoreMovingOn);
    }

    /// <summary>
    /// The town has already made the unit; nothing else reacts to it.
    /// </summary>
    public static void OnUnitProduced(TownController town, Town.Unit unit)
    {
    }
}
