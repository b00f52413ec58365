using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Base of every object standing on a map hex. Static objects (towns, places, resources,
/// obstacles) are the hex's base; the others (units) occupy it.
/// </summary>
public class GameObjectController : MonoBehaviour
{
    /// <summary>
    /// Selecting any hex this object stands on selects its own hex instead.
    /// </summary>
    public bool _blockedRedirect;
    /// <summary>
    /// Height steps this object adds to its hex's altitude level.
    /// </summary>
    public int _altitudeLevel;
    /// <summary>
    /// Parts of a multi-hex object; each is placed on the hex under it when this object is placed.
    /// </summary>
    public List<GameObjectProxy> _proxies = new List<GameObjectProxy>();

    protected HexagonController _hex;

    public virtual HexagonController Hex
    {
        get { return _hex; }
    }

    public GameObject GetField()
    {
        return Hex ? Hex.gameObject : null;
    }

    public List<GameObjectProxy> GetProxies()
    {
        return _proxies;
    }

    public virtual bool IsStaticObject()
    {
        return true;
    }

    public virtual bool Blocks(HexagonController hex)
    {
        return false;
    }

    public virtual bool BlocksRanged(HexagonController hex)
    {
        return false;
    }

    public virtual bool CanBeJoinedBy(GameObjectController obj)
    {
        return false;
    }

    public virtual bool CanPassThrough(MovingUnitController unit)
    {
        return false;
    }

    public virtual float GetAltitude()
    {
        return 0f;
    }

    public int GetAltitudeLevel()
    {
        return _altitudeLevel;
    }

    /// <summary>
    /// Called when visitor arrives on this object's hex; true stops the visitor's move there.
    /// </summary>
    public virtual bool OnMovedOn(GameObjectController visitor)
    {
        return false;
    }

    GameObjectController Master()
    {
        GameObjectProxy proxy = this as GameObjectProxy;
        return proxy != null ? proxy._master : this;
    }

    /// <summary>
    /// Leaves the current hex and takes hexagon (null only leaves), moving onto its position. Unless
    /// ignoreMovingOn, the hex's base is then visited. Returns true when another object was replaced
    /// on the hex or the visit stops the move.
    /// </summary>
    public virtual bool SetField(GameObject hexagon, bool ignoreMovingOn = false)
    {
        HexagonController hex = hexagon ? hexagon.GetComponent<HexagonController>() : null;
        GameObjectController master = Master();
        bool isStatic = IsStaticObject();
        if (_hex)
        {
            if (_hex.OccupiedBy == this)
            {
                _hex.OccupiedBy = null;
            }
            if (isStatic && _hex.BasedBy == master)
            {
                _hex.BasedBy = null;
            }
        }
        _hex = hex;

        bool replaced = false;
        if (hex)
        {
            if (isStatic)
            {
                replaced = hex.BasedBy && hex.BasedBy != master;
                hex.BasedBy = this;
            }
            else
            {
                replaced = hex.OccupiedBy && hex.OccupiedBy != this;
                hex.OccupiedBy = this;
            }
            transform.position = hex.GetPosition();
        }

        foreach (GameObjectProxy proxy in _proxies)
        {
            proxy._master = this;
            HexagonController part = hex ? hex.GetMap().GetHex(proxy.transform.position) : null;
            proxy.SetField(part ? part.gameObject : null, true);
        }

        if (hex && !ignoreMovingOn && hex.BasedBy && hex.BasedBy != master)
        {
            replaced |= hex.BasedBy.OnMovedOn(this);
        }
        return replaced;
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// A multi-hex object seen on one of its hexes is seen on all of them; a single hex has been
    /// set by its caller.
    /// </summary>
    public void SetVisibility(PlayerController player, bool visible, bool update)
    {
        GameObjectController master = Master();
        if (master._proxies.Count == 0)
        {
            return;
        }
        List<HexagonController> hexes = master._proxies.ConvertAll(proxy => proxy.Hex);
        hexes.Add(master.Hex);
        foreach (HexagonController h in hexes)
        {
            WorldHexagonController hex = h as WorldHexagonController;
            if (hex)
            {
                hex.SetVisibility(player, visible, update, false);
            }
        }
    }

    /// <summary>
    /// Writes the attributes name, x, y and rotation (in whole degrees); subclasses open the element
    /// and add theirs.
    /// </summary>
    public virtual void Serialize(XmlWriter writer)
    {
        writer.WriteAttributeString("name", name);
        writer.WriteAttributeString("x", (Hex ? Hex.GetX() : -1).ToString());
        writer.WriteAttributeString("y", (Hex ? Hex.GetY() : -1).ToString());
        writer.WriteAttributeString("rotation", Mathf.Round(Facing().eulerAngles.y).ToString());
    }

    /// <summary>
    /// The turn that "rotation" keeps: the object's own.
    /// </summary>
    protected virtual Quaternion Facing()
    {
        return transform.localRotation;
    }

    /// <summary>
    /// Reads what Serialize writes and puts the object on its hex without visiting it.
    /// </summary>
    public virtual void Deserialize(XmlNode node, MapController map)
    {
        name = XmlHelper.GetAttr(node, "name", name);
        transform.localRotation = Quaternion.AngleAxis(XmlHelper.GetAttrFloat(node, "rotation", 0f), Vector3.up);
        HexagonController hex = DeserializeHex(node, map);
        SetField(hex ? hex.gameObject : null, true);
    }

    /// <summary>
    /// The hex named by the node's x and y attributes; null when missing or off the map.
    /// </summary>
    protected static HexagonController DeserializeHex(XmlNode node, MapController map)
    {
        return map.GetHex(XmlHelper.GetAttrInt(node, "x", -1), XmlHelper.GetAttrInt(node, "y", -1));
    }
}
