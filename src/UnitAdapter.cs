/*
 * Sits on a unit's model, a child of the object holding BattleUnitController, and relays events
 * raised by the model to that unit. OnEvent sends attack, shot and ability events to the unit's
 * attack callback, and OnCreateEffect plays a named effect at a body part listed in _parts.
 */
using System;

using UnityEngine;

public class UnitAdapter : MonoBehaviour {

    [Serializable]
    public struct BodyPart {
        public string _name;
        public Transform _transform;
    }

    public BodyPart[] _parts;

    /// <summary>
    /// Linear search that returns the first part with a matching name, or null if none matches.
    /// </summary>
    public Transform GetBodyPart (string partName) {
        foreach (BodyPart part in _parts) {
            if (part._name == partName) {
                return part._transform;
            }
        }
        return null;
    }

    private void CreateEffect (BattleUnitController unit, string effectName, Transform bodyPart) {
        FX.Effect effect = FX.Effect.Create(unit, effectName, "effect");
        // Parenting to the body part and resetting the local transform places the effect exactly
        // on that part, at its orientation and scale.
        effect.transform.SetParent(bodyPart);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localRotation = Quaternion.identity;
        effect.transform.localScale = Vector3.one;

        effect.Destroy();
    }

    public void OnEvent(string eventName) {
        Transform parent = transform.parent;
        BattleUnitController unit = parent.GetComponent<BattleUnitController>();

        // The three recognised names all trigger the same callback; any other name does nothing.
        if (eventName == "AttackLanded") {
            unit.OnAttackCallback();
        } else if (eventName == "ShotProjectile") {
            unit.OnAttackCallback();
        } else if (eventName == "Ability") {
            unit.OnAttackCallback();
        }
    }

    public void OnCreateEffect(string effectName) {
        Transform parent = transform.parent;
        BattleUnitController unit = parent.GetComponent<BattleUnitController>();
        
        if (effectName == "Slash") {
            Transform bodyPart = GetBodyPart("Slash");

            // No effect is made when the model lists no Slash part.
            if (bodyPart) {
                CreateEffect(unit, "slash", bodyPart);
            }
        }
    }
}
