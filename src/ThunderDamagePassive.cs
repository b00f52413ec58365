/*
 * After a successful hit, deals 8 magic damage, with no source unit, to each unit owned by another
 * player in the hexes the map yields within radius 1 of the struck enemy, showing a thunder effect
 * on each.
 */
using UnityEngine;

public class ThunderDamagePassive : OnHitPassive {

    public ThunderDamagePassive () {
    }

    protected override void OnSuccess(BattleUnitController self, BattleUnitController enemy, int damage) {

        HexagonController startHex = enemy.Hex;

        startHex.GetMap().ForHexesAround<HexagonController>(startHex, 1, delegate (HexagonController hex) {
            BattleUnitController victim = Ability.GetOccupyingObject<BattleUnitController>(hex.gameObject);
            if (victim != null && victim.GetOwner() != self.GetOwner()) {

                FX.Effect effect = FX.Effect.Create(victim, "thunderDamage", "effect");
                effect.Destroy();

                EventController.OnDamage(null, victim, 8, DamageType.Magic);
            }

            return false;
        });

        base.OnSuccess(self, enemy, damage);
    }

}
