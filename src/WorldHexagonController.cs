/*
 * Represents one world map tile. Its terrain type and style pick a material from the owning
 * WorldMapController, and its neighbours decide the shore and domain border meshes it shows. It
 * keeps a per-player visibility bitmask, the player whose domain covers it, and an optional
 * guarding army, and CanPassThrough checks all three. _worldMap must be set, by SetWorldMap or the
 * public field, before SetType, SetStyle, UpdateGeometry or Deserialize run, because each of them
 * reads it. Serialize and Deserialize round-trip type, style and visibility as attributes of a
 * "hexagon" element.
 */
using System;
using System.Xml;
using UnityEngine;
using FX;

public class WorldHexagonController : HexagonController
{
    /// <summary>
    /// Bitmask of the players who can see this hex. Bit n is for the player whose GetIndex() is n,
    /// so index 2 sets value 4. Bits are cast to byte, so only indices 0 to 7 fit.
    /// </summary>
    private int _visibility;
    private TerrainType _terrainType;
    private PlayerController _domainOwner;
    /// <summary>
    /// Neighbour bitmask the current domain border mesh was built from. Setting it to -1 forces a
    /// rebuild, because GetNeighbours only returns values of 0 or more.
    /// </summary>
    private int _domainFlags;
    private ArmyController _guardedBy;

    public Transform _paths;
    public GameObject _terrain;
    public MeshFilter _terrainShore;
    public MeshFilter _shore;
    public MeshFilter _domain;
    public WorldMapController _worldMap;

    /// <summary>
    /// Optional substitute neighbour. First is a neighbour direction index, and Second is the hex
    /// that FindNeighbour returns for that direction when called with ignoreProxy false.
    /// </summary>
    private Tuple<int, WorldHexagonController> _proxy = null;
	private string _style = string.Empty;

    public void SetProxy(int index, WorldHexagonController proxy)
    {
        this._proxy = new Tuple<int, WorldHexagonController>(index, proxy);
    }

    public ArmyController GuardedBy
    {
        get
        {
            return this._guardedBy;
        }
        set
        {
            this._guardedBy = value;
        }
    }

    public void SetWorldMap(WorldMapController map)
    {
        this._worldMap = map;
    }

    public WorldMapController GetWorldMap()
    {
        return this._worldMap;
    }

    public override bool IsWater()
    {
        return this._terrainType == TerrainType.WATER;
    }
	
	public override bool CanPassThrough(MovingUnitController unit = null, bool allowCombat = false)
    {
        if (this.IsWater())
        {
            bool canPass = false;
            GameObjectController basedBy = this.BasedBy;
			// Water is passable only for a unit with the MoveOnWater passive, or when the object
			// based here has a BridgeController or ShipController component; otherwise the method
			// returns false at once.
			if (unit && unit.HasPassive<MoveOnWater>())
            {
                canPass = true;
            }
			// if we have a bridge than it can be handle plain and air unitsl
            else if (basedBy && basedBy.GetComponent<BridgeController>() != null)
            {
                canPass = true;
            }
            else if (basedBy && basedBy.GetComponent<ShipController>() != null)
            {
                canPass = true;
            }

            if (!canPass)
            {
                return false;
            }
        }

        // we can't attack unseen units, they are unreachable for user
        if (unit && unit.GetOwner() && unit.GetOwner().IsHuman() && !this.IsVisible(unit.GetOwner()))
        {
            return false;
        }

        // if site is guarded than we can not pass but only attack the army
        if (!allowCombat && this._guardedBy && !this._guardedBy.IsDead())
        {
            return false;
        }
		
        // The base rules are reached only after the water, visibility and guard checks have all
        // passed.
        return base.CanPassThrough(unit, allowCombat);
    }

    /// <summary>
    /// Updates the terrain material depending on hexagon type and composition.
    /// </summary>
	private void UpdateTerrainMaterial()
    {
		// GetTerrainMaterial falls back to the plain type material when no material exists for
		// this style.
		Material material = this._worldMap.GetTerrainMaterial(this._terrainType, this._style);
        // Update mesh rendered material
        MeshRenderer renderer = this._terrain.GetComponent<MeshRenderer>();
        renderer.material = material;
    }
	
	public TerrainType GetTerrainType()
    {
        return this._terrainType;
    }

    public void SetType(TerrainType type)
    {
        this._terrainType = type;
        this.UpdateTerrainMaterial();

        // some object that are build in editor should be fixed a little
        this.transform.position = this.GetPosition();
        // Keeps the domain overlay at world height 0, whatever terrain offset GetPosition applied
        // to the hex above.
        this._domain.transform.position = new Vector3(this._domain.transform.position.x, 0.0f, this._domain.transform.position.z);
    }
	
	public void SetStyle(string style)
    {
		this._style = style;
		this.UpdateTerrainMaterial();
    }

    public void UpdateGeometry()
    {
        // Bit i is set when neighbour i matches the condition. Shores appear only on land facing
        // water; for example, a land hex with water at directions 0 and 3 gets 1 + 8 = 9. Grass
        // shores appear only on grass facing any other type.
        int shoreFlags = this._worldMap.GetNeighbours(this, (hexagon, neighbour) => { return !hexagon.IsWater() && neighbour.IsWater(); });
        int grassShoreFlags = this._worldMap.GetNeighbours(this, (hexagon, neighbour) => { return hexagon._terrainType == TerrainType.GRASS && neighbour._terrainType != TerrainType.GRASS; });

        // The integer Range excludes its upper bound, so rand is 0 or 1 and picks one of the first
        // two shore meshes.
        int rand = UnityEngine.Random.Range(0, 2);
        this._shore.mesh = MeshFactory.GetRoundMesh(this._worldMap._shores[rand], shoreFlags);
        this._terrainShore.mesh = MeshFactory.GetRoundMesh(this._worldMap._grassShore, grassShoreFlags);
    }

    public override Vector3 GetPosition()
    {
        Vector3 position = base.GetPosition();

        // some hexagons consist of several pieces, they need correction so they will have correct height
        if (this.IsWater())
        {
            position -= new Vector3(0.0f, 0.2f, 0.0f);
        }
        else if (this._terrainType == TerrainType.SAND)
        {
            position -= new Vector3(0.0f, 0.07f, 0.0f);
        }

        return position;
    }
	
	public PlayerController GetDomainOwner()
    {
        return this._domainOwner;
    }

    public void SetDomain(PlayerController player)
    {
        if (this._domainOwner == player)
        {
            return;
        }

        // An existing owner is replaced only when the new player is strictly closer by
        // GetDomainDistance; on a tie the current owner keeps the hex.
        if (this._domainOwner && player.GetDomainDistance(this.transform.position) >= this._domainOwner.GetDomainDistance(this.transform.position))
        {
            return;
        }

        // Independents do not own domain, so their claim clears the owner instead.
        this._domainOwner = player.IsIndependents() ? null : player;
        this._domainFlags = -1;
    }

    public void UpdateDomain(bool recursive)
    {
        // Hexes with no owner, or owned by independents, keep whatever border mesh they already
        // have.
        if (!this._domainOwner || this._domainOwner.IsIndependents())
        {
            return;
        }

        int flags = this._worldMap.GetNeighbours(this, (hexagon, neighbour) =>
        {
            // A hidden neighbour counts as a border, so the domain edge is drawn along the edge of
            // the fog.
            if (!neighbour.gameObject.activeSelf)
            {
                return true;
            }

            return hexagon.GetDomainOwner() != neighbour.GetDomainOwner();
        });

        if (recursive)
        {
            // Neighbours within radius 1 refresh without recursing further. This happens before
            // the unchanged-flags early return, so they update even when this hex's own border
            // stays the same.
            this._worldMap.ForHexesAround<WorldHexagonController>(this, 1, (hex) =>
            {
                hex.UpdateDomain(false);
                return false;
            });
        }

        if (this._domainFlags == flags)
        {
            return;
        }

        this._domainFlags = flags;
        this._domain.mesh = DomainFactory.Create(this._worldMap._domains, this._domainFlags);
        MeshRenderer renderer = this._domain.GetComponent<MeshRenderer>();
        // The border is tinted with the owner's colour each time the mesh is rebuilt.
        renderer.material.SetColor("_color", this._domainOwner.GetColor());
    }

    public bool IsVisible(PlayerController player)
    {
        return UnityHelper.HasFlag(this._visibility, (byte)(1 << player.GetIndex()));
    }

    public void SetVisibility(PlayerController player, bool visible, bool update, bool recursive)
    {
        byte bit = (byte)(1 << player.GetIndex());
        if (visible)
        {
            UnityHelper.SetFlag(ref this._visibility, bit);
        }
        else
        {
            UnityHelper.ClearFlag(ref this._visibility, bit);
        }

        if (update)
        {
            this.UpdateVisibility(player);
        }

        if (recursive && this._basedBy)
        {
            this._basedBy.SetVisibility(player, visible, update);
        }
    }

    public void UpdateVisibility(PlayerController player)
    {
        // Captured so the popup effect plays only when the hex goes from hidden to shown.
        bool wasActive = this.gameObject.activeSelf;

        // Only human players change whether the hex is shown. For other players the call just
        // refreshes domain borders.
        if (player.IsHuman())
        {
            if (UnityHelper.HasFlag(this._visibility, (byte)(1 << player.GetIndex())))
            {
                this.SetVisible(true);
            }
            else if (this._worldMap.Game && this._worldMap.Game._debugMode)
            {
                this.SetVisible(true);
            }
            else
            {
                this.SetVisible(false);
            }
        }

        this.UpdateDomain(true);

        if (!wasActive && this.gameObject.activeSelf)
        {
            IntervalEffect.Create<PopupEffect>(this.gameObject);
        }
    }

    public override HexagonController FindNeighbour(int index, bool ignoreProxy = true)
    {
        // The proxy is used only when ignoreProxy is false; the default true always gives the
        // plain grid neighbour.
        if (!ignoreProxy && this._proxy != null && index == this._proxy.First)
        {
            return this._proxy.Second;
        }
        return base.FindNeighbour(index, ignoreProxy);
    }


    public override void Serialize(XmlWriter writer)
    {
        writer.WriteStartElement("hexagon");
        writer.WriteAttributeString("type", ((int)this._terrainType).ToString());
		writer.WriteAttributeString("style", this._style);
        writer.WriteAttributeString("visibility", this._visibility.ToString());
        base.Serialize(writer);
        writer.WriteEndElement();
    }
	
	protected override string GetBaseFolder()
    {
        return "worldMap";
    }

    public override void Deserialize(XmlNode node)
    {
		// The style is read before SetType, so the material that SetType picks already uses the
		// loaded style.
		this._style = XmlHelper.GetAttr(node, "style");
        this.SetType((TerrainType)XmlHelper.GetAttrInt(node, "type"));
        this._visibility = XmlHelper.GetAttrInt(node, "visibility");
        base.Deserialize(node);
    }
}
