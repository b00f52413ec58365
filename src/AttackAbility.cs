/*
 * Base rules for unit attacks: range, attack value, damage and the hover preview. A hit's damage
 * runs GetAttackDamage → CalcDamage → CalcBaseDamage → GetAttack, and subclasses can override
 * CalcBaseDamage, GetAttack, CalcNumAttacks and CreateAttackAction. Ranged damage is halved for
 * each obstacle between shooter and target, judged by BlocksRanged, unless the shot comes from
 * high ground or from a unit with GuidedArrows. Highlight uses the same damage code to fill the
 * attack preview, so the preview matches a real hit. XML can set the animation and damage type
 * through LoadAttribute.
 */
using UnityEngine;
using System.Xml;


public abstract class AttackAbility : UnitAbility
{
	protected string _animationName = "Attack";
    /// <summary>
    /// Any range above 1 makes the attack ranged.
    /// </summary>
    protected int _range = 1;
    protected DamageType _damageType = DamageType.Meele;
    
    protected AttackAbility()
    {
        
    }

    public bool IsRanged()
    {
        return _range > 1;
    }

    public override int GetRange(GameObjectController unit)
    {
        BattleHexagonController hex = null;
        if (unit != null && unit.Hex != null)
        {
            hex = unit.Hex.GetComponent<BattleHexagonController>();
        }
        // Only ranged attacks get the hex bonus. Range 5 on a hex with bonus 2 gives 7, while a
        // range-1 melee attack stays 1 on any hex. A unit with no hex, or a hex without
        // BattleHexagonController, gets no bonus.
        return _range + ((IsRanged() && hex) ? hex.GetRangeBonus() : 0); 
    }

    public bool IsInRange(MovingUnitController unit, HexagonController hex)
    {
        if (unit == null || hex == null)
            return false;
        float dist = MapController.FlyDistance(unit.Hex, hex);
        // GetRange uses the attacker's current hex, so its bonus depends on where the attacker
        // stands.
        return dist <= GetRange(unit);
    }

    public bool IsInRange(MovingUnitController unit, TargetController target)
    {
        return IsInRange(unit, (target != null) ? target.Hex : null);
    }

    public bool CanAttack(BattleUnitController unit, TargetController tgt, HexagonController hex)
    {
        // Range is checked to hex, not to tgt's own hex. A null unit makes IsInRange false, so
        // unit.CanAttack is never reached.
        return (tgt != null) && IsInRange(unit, hex) && unit.CanAttack();
    }

	// MAIN INTERFACE ------------------------------- 

    public override SelectionFlag GetSelectionFlag()
    {
        return SelectionFlag.EnemyOrEmpty;
    }

    public virtual int GetAttack(UnitStats attacker, UnitStats target, bool isCounter)
    {
		int attack = attacker.MeeleAttack();
        // Passive bonuses need a target, so a null target gives the bare melee attack.
        if (target != null)
        {
            foreach (PassiveAbility pa in attacker.Passives)
            {
                AttackBonusPassive abp = pa as AttackBonusPassive;
                if (abp != null)
                {
                    // Every AttackBonusPassive adds its bonus; other passives are skipped.
                    attack += abp.CalcBonusAttack(attacker, target, isCounter);
                }
            }
        }
		return attack;
    }

    public static bool BlocksRanged(HexagonController hex, bool isFirst)
    {
        // Terrain that blocks shots does not count on the first hex after the shooter.
        if (hex.BlocksRangedAttacks() && !isFirst)
        {
            return true;
        }
        
        GameObjectController occupant = hex.OccupiedBy;

        if (occupant)
        {            
            // An occupant with no TargetController counts as alive, so plain obstacles block.
            bool alive = occupant.GetComponent<TargetController>() == null || !occupant.GetComponent<TargetController>().IsDead();
            // On the first hex only a fortification blocks; any other live occupant there is shot
            // past.
            bool ignoreOccupant = isFirst && occupant.GetComponent<FortificationController>() == null;
            
            if (alive && !ignoreOccupant)
            {                
                return true;
            }
        }

        return false;
    }

	// STATIC CONTINUOUS -----------------------------------

	public static bool ShootingFromHigherGround(Path path)
	{
		if (path == null || path._type != Path.PathType.RANGED)
			return false;

		var hex = path._path[0].GetComponent<BattleHexagonController>();
		// Higher ground means the path's first hex gives a range bonus above 2; only ranged paths
		// qualify.
		return (hex != null && hex.GetRangeBonus() > 2);
	}

    // VIRTUAL ------------------------

    protected virtual int CalcBaseDamage(UnitStats attacker, UnitStats tg, Path path)
    {
        // Counterattacks pass no path, which also skips the obstacle penalty below.
        bool isCounter = path == null;

        // Magic damage is reduced by resistance and every other type by defense. For example,
        // attack 10 against defense 4 leaves 6.
        float damage = GetAttack(attacker, tg, isCounter) - ((_damageType == DamageType.Magic) ? tg.Resistence() : tg.Defense());

        if (path != null && path._type == Path.PathType.RANGED && 
            !ShootingFromHigherGround(path) && !attacker.HasPassive<GuidedArrows>())
        {            
            // Index 0 and the last index are skipped, so only hexes between the two ends can halve
            // damage. With two blockers, 6 becomes 1.5, which the cast cuts to 1.
            for (int i = 1; i < path.GetLength() - 1; i++)
            {
                if (BlocksRanged(GetHex(path._path[i]), i == 1))
                {                    
                    damage *= 0.5f;
                }
            }
        }
        return (int)damage;
    }

    int CalcDamage(UnitStats attacker, UnitStats tg, Path path)
    {
        int damage = CalcBaseDamage(attacker, tg, path);

        // Damage is at least 1 per creature before multiplying by stack size. A base of -2 becomes
        // 1, and 15 attackers deal 15 before the target's own adjustment.
        if (damage < 1)
        {
            damage = 1;
        }

        damage *= attacker.GetCount();
        damage = tg.CalcRealDamage(damage, _damageType);

        return damage;
    }

    // CONTINUOUS INTERFACE ----------------------------------------------------

    public int GetAttackDamage(UnitStats attacker, UnitStats tg, Path path)
    {
        // A roll above the block chance means the hit lands; a chance of 0 always hits.
        var hits = UnityEngine.Random.Range(0, 1.0f) > tg.BlockChance();
        return hits ? CalcDamage(attacker, tg, path) : 0;
    }

    public virtual int CalcNumAttacks(BattleUnitController attacker, int additionalExhaust = 0)
    {
        // Extra exhaustion, such as the move cost of a melee approach, lowers the number of
        // actions left.
        return attacker.GetActionPoints(additionalExhaust);
    }

    public virtual IAction CreateAttackAction(BattleUnitController attacker, BattleUnitController target, Path origPath)
    {
        // Returns null here; subclasses that really attack supply the action.
        return null;
    }

	public override void Highlight(GameUIController ui)
	{
		base.Highlight(ui);

        var battleUI = ui as BattleUIController;

        var unit = (ui.SelectedUnit() as BattleUnitController);
        if (unit == null)
            return;

        Path path = ui.SelectedUnit().SelectedPath;
		HexagonController hex = ui.GetAbilityTarget();

		BattleUnitController tg = GetOccupyingObject<BattleUnitController>((hex) ? hex.gameObject : null);
		if (tg != null && path != null && path._type != Path.PathType.NONE)
		{
            int moveCost = path.GetMoveCost();
            // Only melee paths spend movement before striking, so only they pass the move cost as
            // extra exhaustion.
            int numAttacks = CalcNumAttacks(unit, (path._type == Path.PathType.MEELE) ? path.GetMoveCost() : 0);
            // A melee target out of reach this turn is previewed with zero attacks, but damage per
            // hit is still shown.
            if (path._type == Path.PathType.MEELE && moveCost > unit.Moves)
            {
                numAttacks = 0;
            }

            if (unit.HasPassive<DoubleStrike>())
            {
                // DoubleStrike doubles the strikes: 2 actions show as 4 attacks.
                numAttacks *= 2;
            }

            int dmg = CalcDamage(unit._stats, tg._stats, path);
            battleUI._attackPreview.Show(tg, numAttacks, dmg, unit._stats.GetAttackType());
		}
		else
		{
            battleUI._attackPreview.Hide();
		}
	}

    // OPERATOR INTERFACE ------------------------------------------

    protected override void LoadAttribute(XmlNode node)
    {
        switch (node.Name)
        {
            case "animation":
                _animationName = node.InnerText;
                break;
            case "damageType":
                // Enum.Parse is case-sensitive and throws on a name that is not in DamageType.
                _damageType = (DamageType)System.Enum.Parse(typeof(DamageType), node.InnerText);
                break;
            default:
                base.LoadAttribute(node);
                break;
        }
    }

    public static Ability Create(string name)
    {
        // Finds the ability element whose name attribute equals name and builds the ability type
        // it describes.
        var node = XmlHelper.LoadXml("spells/AttacksList", "ability[@name='" + name + "']");
        return Ability.Create(node);
    }

}
