/*
 * Defines the base for game abilities: subclasses override its virtual members to set which
 * objects a player may pick, what the action does and which hexes light up. Create builds an
 * instance from an XML node by type name and then calls Load, which reads the name and hands each
 * child node to LoadAttribute. GetHex and GetOccupyingObject map a clicked object to its hex and
 * that hex's occupant, which SelectTarget passes to FitsSelection.
 */
using System;
using System.Xml;
using System.Reflection;

using UnityEngine;

public class Ability  {

    protected string _name = "Ability";
    protected string _info = string.Empty;
    
    public Ability () {
    }

    public virtual string Name {
        get {
            return _name;
        }
    }

    public virtual string GetInfo () {
        return _info;
    }

    public virtual bool VisibleInGui () {
        return true;
    }

    /// <summary>
    /// A unit stands in for the hex it stands on, so clicking either the unit or its field yields
    /// the same HexagonController.
    /// </summary>
    public static HexagonController GetHex (GameObject selection) {
        if (selection == null) {
            return null;
        }

        if (selection.GetComponent<GameObjectController>() != null) {
            selection = selection.GetComponent<GameObjectController>().GetField();
        }
        return selection.GetComponent<HexagonController>();
    }

    /// <summary>
    /// Returns null when the selection maps to no hex, when the hex is empty, or when the occupant
    /// lacks a T component.
    /// </summary>
    public static T GetOccupyingObject<T> (GameObject hexObj) where T : GameObjectController {
        HexagonController hex = GetHex(hexObj);
        GameObjectController occupying = hex != null ? hex.OccupiedBy : null;
        return occupying != null ? occupying.GetComponent<T>() : default(T);
    }

    public virtual SelectionFlag GetSelectionFlag () {
        return SelectionFlag.Any;
    }

    /// <summary>
    /// A null obj fits nothing.
    /// </summary>
    public bool FitsSelection (GameObject obj, GameUIController ui) {
        // An owned object passes only if the flag covers every case it falls into; for example,
        // the current player's own selected unit needs both SelectedUnit and PlayerUnit. A
        // non-owned object passes only if it is a hex and the flag includes EmptyField.
        SelectionFlag flag = GetSelectionFlag();
        OwnedObjectController owned = obj ? obj.GetComponent<OwnedObjectController>() : null;
        HexagonController hex = owned ? owned.Hex : (obj ? obj.GetComponent<HexagonController>() : null);

        if (owned) {
            if (owned.GetComponent<TownController>() != null && !SelectionFlagMethods.Contains(flag, SelectionFlag.Town)) {
                return false;
            }
            if (!SelectionFlagMethods.Contains(flag, SelectionFlag.SelectedUnit) && (ui.SelectedUnit() == owned)) {
                return false;
            }
            if (!SelectionFlagMethods.Contains(flag, SelectionFlag.PlayerUnit) && (ui.CurrentPlayer() == owned.GetOwner())) {
                return false;
            }
            if (!SelectionFlagMethods.Contains(flag, SelectionFlag.EnemyUnit) && (ui.CurrentPlayer() != owned.GetOwner())) {
                return false;
            }
            return true;
        } else {
            return hex != null && SelectionFlagMethods.Contains(flag, SelectionFlag.EmptyField);
        }
    }

    public virtual AbilityReturn SelectTarget(GameObject selection, GameUIController ui) {
        TargetController target = GetOccupyingObject<TargetController>(selection);
        // If the picked hex holds a TargetController, the occupant is tested rather than the
        // clicked object; otherwise the selection itself is tested.
        return FitsSelection(target ? target.gameObject : selection, ui) ? AbilityReturn.Ok : AbilityReturn.Nothing;
    }

    public virtual AbilityReturn DoAction (GameObject selection, GameUIController ui) {
        return AbilityReturn.CanDeselect;
    }

    public virtual void Highlight (GameUIController ui) {
        ui.HighlightNothing();
    }

    protected virtual void LoadAttribute (XmlNode node) {
        // Subclasses override this for the child elements they understand, so this base version is
        // reached only for unhandled elements.
        MonoBehaviour.print("Undefined ability attribute: " + node.Name);
    }

    public virtual void Load (XmlNode node) {
        // The default name is kept when the node has no name attribute.
        _name = XmlHelper.GetAttr(node, "name", _name);

        foreach (XmlNode child in node) {
            LoadAttribute(child);
        }
    }

    public static Ability Create (XmlNode node) {
        string type = XmlHelper.GetAttr(node, "type", null);
        if (type == null) {
            return null;
        }

        // With a null assembly name the type is looked up in the calling assembly, and it must
        // have a public parameterless constructor.
        Ability ability = (Ability)Activator.CreateInstance((string)null, type).Unwrap();

        ability.Load(node);
        return ability;
    }

}
