using System;

using UnityEngine;

public class RegenerationPassive : PassiveAbility {

    private string _effectName = "heal";
    private int _livesPerRound = 3;

    public RegenerationPassive () {
    }

    /// <summary>
    /// Heals only a living, wounded unit; the amount scales with level, so level 2 restores 6 lives
    /// and the message says 6.
    /// </summary>
    public override void OnNewRound (BattleUnitController unit) {
        base.OnNewRound(unit);

        if (unit.IsDead() == false && unit.GetLives() < unit.GetMaxLives()) {
            TitleManager.CreateMessage(unit._stats.Title + " regenerate " + _livesPerRound * unit._stats.Level + " lives.",
                unit.GetOwner(), null);
            unit.Heal(_livesPerRound * unit._stats.Level);

            // The effect prefab is looked up by path built from the effect name and removed after
            // three seconds.
            GameObject effect = UnityHelper.CreatePrefab("fx/" + _effectName + "/effectPrefab", unit.transform, null);
            effect.AddComponent<FX.SimpleEffect>();
            UnityEngine.Object.Destroy(effect, 3.0f);
        }
    }
        
}
