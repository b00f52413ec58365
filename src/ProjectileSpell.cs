/*
 * Damage spell delivered by a projectile. The effect callback spawns the projectile over the
 * target, and the area damage from DamageSpellAbility is applied only when it hits.
 */
using UnityEngine;
using System.Xml;

public class ProjectileSpell : DamageSpellAbility
{
    private string _projectileName = "arrow";

    public ProjectileSpell()
    {
        
    }

    protected override void LoadAttribute(XmlNode node)
    {
        switch (node.Name)
        {
            case "projectile":
                _projectileName = node.InnerText;
                break;
            default:
                base.LoadAttribute(node);
                break;
        }
    }

    void FireProjectile(GameObject selection, GameUIController ui)
    {
        // For example, projectile "arrow" loads units/projectiles/arrow/arrowPrefab.
        var projectile = UnityHelper.CreatePrefab("units/projectiles/" + _projectileName + "/" + _projectileName + "Prefab", selection.transform);
        // Starts offset from the target in the target's local space and is steered back to it.
        projectile.transform.localPosition = new Vector3(3, 6, 0);
        var controller = projectile.GetComponent<ProjectileController>();
        controller.SetTarget(selection.transform);
        controller.OnHitAction = delegate
        {
            // The selection and ui captured here are used when the hit arrives later.
            CauseDamage(selection, ui);
        };        
    }

    protected override void OnEffectCallback(GameObject selection, GameUIController ui)
    {
        FireProjectile(selection, ui);
    }
}
