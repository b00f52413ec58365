/*
 * A one-shot map event read from XML. Create takes the name attribute and passes each child node
 * to LoadAttribute, which fills the target position, the player name, the text and an optional
 * summon node. Check passes when the hex's occupant belongs to that player and lies within _radius
 * of the target hex. Execute shows the text and, when a summon node exists, builds an army prefab
 * from it and gives the army to the independents.
 */
using System.Xml;

using UnityEngine;

public class Trigger
{
  /// <summary>
  /// Title of the trigger.
  /// </summary>
  private string _name = "Empty";

  /// <summary>
  /// Text shown on activation.
  /// </summary>
  private string _text;

  /// <summary>
  /// Trigger party name
  /// </summary>
  private string _playerToActivate;

  /// <summary>
  /// Position of activation.
  /// </summary>
  private int _x = -1;
  /// <summary>
  /// A coordinate of -1 means no position was loaded, and Check then always fails.
  /// </summary>
  private int _y = -1;
  /// <summary>
  /// No XML entry sets the radius, so it stays 1.
  /// </summary>
  private int _radius = 1;

  /// <summary>
  /// Object to create on activation.
  /// </summary>
  private XmlNode _summonNode;

  /// <summary>
  /// All triggers are non-repetitive with such method
  /// </summary>
  public bool IsRepetitive
  {
    get
    {
      return(false);
    }
  }

  /// <summary>
  /// Check the specified hex.
  /// </summary>
  /// <param name="hex">Hex.</param>
  public bool Check(WorldHexagonController hex)
  {
    if (_x < 0 || _y < 0 || hex.OccupiedBy == null)
    {
      return(false);
    }

    HexagonController th = hex.GetMap().GetHex(_x, _y);

    // For example, an occupant on a hex neighbouring the target is at distance 1 and passes.
    if (MapController.FlyDistance(hex, th) > _radius)
    {
      return(false);
    }

    OwnedObjectController owned = hex.OccupiedBy != null ? hex.OccupiedBy.GetComponent<OwnedObjectController>() : null;

    // The owner is matched by its object name against the player string from the XML.
    return(owned != null ? owned.GetOwner().name == _playerToActivate : false);
  }

  public void Execute(GameController game)
  {
    Modals.Open(EventWindow.Create("New Event", _text));

    if (_summonNode != null)
    {
      string prefabName = "worldMap/armies/" + XmlHelper.GetAttr(_summonNode, "name", null);
      GameObject go = UnityHelper.CreatePrefab(prefabName);

      GameObjectController goc = go.GetComponent<GameObjectController>();
      OwnedObjectController owned = go.GetComponent<OwnedObjectController>();

      // The summon node also holds the army's own serialized state, which is applied before the
      // owner is set.
      goc.Deserialize(_summonNode, game._ui._playground);

      if (owned)
      {
        owned.SetOwner(game.GetIndependents());
      }
    }
  }

  /// <summary>
  /// Child nodes with other names are ignored, and missing attributes keep the current values.
  /// </summary>
  protected virtual void LoadAttribute(XmlNode node)
  {
    switch (node.Name)
    {
      case "playerNearPosition":
        _playerToActivate = XmlHelper.GetAttr(node, "player", _playerToActivate);
        _x = XmlHelper.GetAttrInt(node, "x", _x);
        _y = XmlHelper.GetAttrInt(node, "y", _y);
        break;
      case "text":
        _text = node.InnerText;
        break;
      case "summon":
        // The node is stored as it is and read only in Execute.
        _summonNode = node;
        break;
    }
  }

  public static Trigger Create(XmlNode node)
  {
    Trigger result = new Trigger();

    result._name = XmlHelper.GetAttr(node, "name", result._name);

    foreach (XmlNode description in node)
    {
      result.LoadAttribute(description);
    }

    return(result);
  }
}
