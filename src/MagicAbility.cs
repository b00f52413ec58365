/*
 * Base class for spells cast by a battle unit or by the player. Load reads mana cost, level,
 * effect name and circle from attributes, then child elements through LoadAttribute. DoAction
 * checks and pays the cost, runs DoEffect, then hands over to Ability.DoAction. DoEffect plays the
 * named effect and calls the subclass's OnEffectCallback when that effect signals, or at once if
 * there is no effect. Subclasses supply their effect in OnEffectCallback and their targeting in
 * GetSelectionFlag and Highlight.
 */
using UnityEngine;
using System.Xml;


public class MagicAbility : Ability
{

    public int ManaCost
    {
        get
        {
            return _manaCost;
        }
        set
        {
            _manaCost = value;
        }
    }
    public int         Level { get { return _level; }}    

	public enum Circle
	{
		Magic,
		Light,
		Dark
	}

	protected Circle _circle;
    public Circle GetCircle() { return _circle; }

    protected int _manaCost = 10;
    protected int _level = 1;

    protected string _effectName = string.Empty;

    public MagicAbility()
    {
       
    }
   
	// MAIN INTERFACE -----------------------------

    public override void Load(XmlNode node)
    {
        base.Load(node);

        // The current values, 10 mana and level 1, are passed along as the defaults.
        _manaCost = XmlHelper.GetAttrInt(node, "manaCost", _manaCost);
        _level = XmlHelper.GetAttrInt(node, "level", _level);

        _effectName = XmlHelper.GetAttr(node, "effectName", _effectName);

        var circle = XmlHelper.GetAttr(node, "circle");
        // The first letter is upper-cased to match the enum, so "dark" parses as Dark; with no
        // attribute the circle is Magic.
        _circle = (circle != null) ? (Circle)System.Enum.Parse(typeof(Circle), UnityHelper.MakeUpperFirstChar(circle)) : Circle.Magic;
    }
    
    protected override void LoadAttribute(XmlNode node)
    {
        switch (node.Name)
        {
            case "info":
                _info = node.InnerText;
                break;
            default:
                base.LoadAttribute(node);
                break;
        }
    }

    protected virtual void OnEffectCallback(GameObject selection, GameUIController ui)
    {

    }

    public bool CanCast(PlayerController player, BattleUnitController castingUnit)
    {
        if (castingUnit)
        {
            // A casting unit needs an action point left and enough mana of its own; with no unit,
            // the player's pool decides.
            return castingUnit.GetActionPoints() > 0 && castingUnit._stats.GetMana() >= ManaCost;
        }
        else
        {
            return player.CanCastSpell(ManaCost);
        }
    }

    public void DoEffect(GameObject selection, GameUIController ui, GameUIController.EventHandler onEffect)
    {
        if (_effectName != string.Empty)
        {            
            // The callback waits until the effect's animation raises its "Action" event, so the
            // spell's result lands on that frame.
            var effect = EffectAction.Create(_effectName, selection.transform, onEffect);
            ui.SetAction(effect);
        }
        else
        {
            onEffect();
        }
    }

    public void DoEffect(GameObject selection, GameUIController ui)
    {
        // Wraps the virtual callback so DoEffect can call it later with the same selection and ui.
        GameUIController.EventHandler onEffect = delegate
        {
            OnEffectCallback(selection, ui);
        };
    
        DoEffect(selection, ui, onEffect);
    }

	// SUPERCLASS INTERFACE -----------------------------

	public override AbilityReturn DoAction(GameObject selection, GameUIController ui)
    {
        // A selected object that is not a battle unit counts as no unit, so the player pays.
        var unit = ui.SelectedUnit() ? (ui.SelectedUnit() as BattleUnitController) : null;
        if (!CanCast(ui.CurrentPlayer(), unit))
        {
            return AbilityReturn.Failed;
        }

        if (unit)
        {
            // A casting unit pays the mana, is exhausted as if it had attacked, plays its cast
            // animation and turns to face the target.
            unit._stats.DecreaseMana(ManaCost);
            unit.ExhaustByAttack();
            unit.PlayAbility();

            unit.TurnToDirection(selection);
        }
        else
        {
            ui.CurrentPlayer().CastSpell(ManaCost);
        }

        DoEffect(selection, ui);

        // Runs right after the effect is started, which may still be playing.
        return base.DoAction(selection, ui);
    }

	/// <summary>
	/// Does nothing, so subclasses that call base must do their own highlighting.
	/// </summary>
	public override void Highlight(GameUIController ui)
	{}

}
