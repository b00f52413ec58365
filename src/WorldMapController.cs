/*
 * Owns the grid of WorldHexagonController tiles, three child containers for paths, resources and
 * places, and the terrain materials loaded in Awake. It provides brush painting, neighbour bitmask
 * queries that hexes use for shore and domain meshes, per-player visibility and domain spreading,
 * trigger checks on movement, and per-round refreshes of ships and visitable places.
 * Deserialization loads the grid, paths, places, resources and triggers, and only then rebuilds
 * all shore geometry and the water texture, so every neighbour's type is final first. Awake must
 * run before anything uses the cached containers or materials.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Xml;
using System.Collections.Generic;

public class WorldMapController : MapController
{
    public GameObject _worldMapHexagon;
	public List<Mesh> _shores;
	public List<Mesh> _domains;
    public Mesh _grassShore;

    #region drawing
    // cached references to different fixed places
    private Transform _paths;

    /// <summary>
    /// Keyed by material asset name, such as a lower-case terrain type name optionally followed by
    /// "_" and a style. GetTerrainMaterial looks materials up here.
    /// </summary>
    private Dictionary<string, Material> _terrainMaterials = new Dictionary<string, Material>();
    #endregion
	
	#region map configuration
    private Transform _resources;
    private Transform _places;

	public List<Trigger> _triggers;

    protected string _name;
	
	public GameController Game
    {
        get
        {
            // Null when the map has no parent or the parent has no GameController.
            return this.transform.parent != null ? this.transform.parent.GetComponent<GameController>() : null;
        }
    }

    public Transform GetResources()
    {
        return this._resources;
    }
	#endregion
	
	#region public
    public override void Awake()
    {
        this._name = string.Empty;
        base.Awake();
        //cached references setup
        this._paths = this.transform.Find("paths");
        this._resources = this.transform.Find("resources");
        this._places = this.transform.Find("places");

        // Loads every Material asset in that Resources folder. A later asset with the same name
        // overwrites an earlier one.
        List<Material> terrainMaterials = Resources.LoadAll("worldMap/terrains", typeof(Material)).Cast<Material>().ToList();
        foreach (Material material in terrainMaterials)
        {
            this._terrainMaterials[material.name] = material;
        }
    }

    /// <summary>
    /// Generates world map hexagon field.
    /// </summary>
    public override void Generate(int width, int height)
    {
        // Each new hex gets its map reference before SetType, since SetType reads the map for its
        // material. Every generated tile starts as water.
        Action<WorldHexagonController> initCallback = (worldHex) => {
            worldHex.SetWorldMap(this);
            worldHex.SetType(TerrainType.WATER);
        };

        this.GenerateHexagonGrid<WorldHexagonController>(this._worldMapHexagon, width, height, 0.5f, initCallback);
    }
    #endregion

    #region private
    /// <summary>
    /// Clears worlp map; removes all the map children, resources and other stuff.
    /// </summary>
    public override void Clear()
    {
        UnityHelper.DestroyChildren(this._paths);
        UnityHelper.DestroyChildren(this._resources);
        UnityHelper.DestroyChildren(this._places);

        base.Clear();
    }

    public int GetNeighbours(WorldHexagonController wHC, Func<WorldHexagonController, WorldHexagonController, bool> func)
    {
        int result = 0;
        // The bit for a direction is 2^index, so index 3 gives 8. The byte cast limits this to 8
        // directions. Missing neighbours at the grid edge leave their bit clear.
        for (int index = 0; index < NumNeighbours; ++index)
        {
            WorldHexagonController neighbour = wHC.FindNeighbour(index) as WorldHexagonController;
            if (!neighbour)
            {
                continue;
            }
            if (func(wHC, neighbour))
            {
                UnityHelper.SetFlag(ref result, (byte)Mathf.Pow(2, index));
            }
        }

        return result;
    }

    /// <summary>
    /// Draws on the world map. Changes give hexagon type and updates its parameters.
    /// </summary>
    public virtual void PaintTerrain(TerrainType type, int brushSize, Vector3 worldPosition)
    {
        GameObject hexagonObject = this.GetHexagonObject(worldPosition);
        if (!hexagonObject)
        {
            // mouse is somewhere far from map
            return;
        }

        WorldHexagonController whc = hexagonObject.GetComponent<WorldHexagonController>();
        // All types are set before any geometry is rebuilt, and the ring just outside the brush is
        // rebuilt too, as its shores face the painted tiles.
        this.ForHexesAround<WorldHexagonController>(whc, brushSize, (hex) => { hex.SetType(type); return false; });
        this.ForHexesAround<WorldHexagonController>(whc, brushSize + 1, (hex) => { hex.UpdateGeometry(); return false; });
    }

    public void AddResource(GameObjectController resource)
    {
        resource.transform.SetParent(this._resources);
    }

    public void AddPlace(PlaceController place)
    {
        place.transform.SetParent(this._places);
    }
	
	public void NewRound()
    {
        // Only children with a ShipController are refreshed; other resources are left alone.
        foreach (Transform child in this._resources)
        {
            ShipController ship = child.GetComponent<ShipController>();
            if (ship)
            {
                ship.Refresh();
            }
        }

        foreach (Transform child in this._places)
        {
            VisitablePlaceController place = child.GetComponent<VisitablePlaceController>();
            if (place != null)
            {
                place.NewRound();
            }
        }
    }

    public virtual void SetVisibility(PlayerController player, HexagonController hexagon, int distance, bool doUpdate = false)
    {
        // Reveals every hex within distance, including objects based on it. This method only ever
        // sets visibility to true; it never hides.
        this.ForHexesAround(hexagon, distance, (hex) =>
        {
            WorldHexagonController hexagon2 = hex.GetComponent<WorldHexagonController>();
            hexagon2.SetVisibility(player, true, doUpdate, true);
            return false;
        });
    }

    public void UpdateVisibility(PlayerController player)
    {
        for (int i = 0; i < this._width; i++)
        {
            for (int j = 0; j < this._height; j++)
            {
                // Each hex's UpdateVisibility also refreshes its neighbours' domains, so a border
                // may be recomputed several times in one pass.
                WorldHexagonController hexagon = this._grid[i, j].GetComponent<WorldHexagonController>();
                hexagon.UpdateVisibility(player);
            }
        }
    }

    public void HideVisibility()
    {
        // In debug mode every hex stays shown.
        if (Game._debugMode)
        {
            return;
        }

        for (int i = 0; i < this._width; i++)
        {
            for (int j = 0; j < this._height; j++)
            {
                WorldHexagonController hexagon = this._grid[i, j].GetComponent<WorldHexagonController>();
                hexagon.SetVisible(false);
            }
        }
    }

    public void SetDomain(PlayerController player, WorldHexagonController hexagon, int distance)
    {
        if (distance < 0)
        {
            return;
        }

        this.ForHexesAround(hexagon, distance, (hex) =>
        {
            // Each hex keeps its current owner unless this player is strictly closer, so
            // overlapping domains split by distance.
            hex.SetDomain(player);
            return false;
        });
    }
	
	public bool CheckTriggersOnMove(WorldHexagonController whc)
    {
        if (this._triggers == null)
        {
            return false;
        }

        foreach (Trigger trigger in this._triggers)
        {
            // Only the first matching trigger runs per call. The method returns right after
            // removing a one-shot trigger, so the loop never continues over the changed list.
            if (trigger.Check(whc))
            {
                trigger.Execute(Game);

                if (!trigger.IsRepetitive)
                {
                    this._triggers.Remove(trigger);
                }

                return true;
            }
        }

        return false;
    }

    public Material GetTerrainMaterial(TerrainType type, string style)
    {
        string mainMaterialName = type.ToString().ToLower();
        // For example, type SAND with style "desert" looks up "sand_desert" and falls back to
        // "sand" if that is absent. An empty style uses the plain name directly.
        string materialName = style != string.Empty ? mainMaterialName + "_" + style : mainMaterialName;

        if (this._terrainMaterials.ContainsKey(materialName))
        {
            return this._terrainMaterials[materialName];
        }
        return this._terrainMaterials[mainMaterialName];
    }

    private void UpdateGeometry()
    {
        for (int i = 0; i < this._width; i++)
        {
            for (int j = 0; j < this._height; j++)
            {
                this._grid[i, j].GetComponent<WorldHexagonController>().UpdateGeometry();
            }
        }
    }

    public void UpdateWaterTexture()
    {
        // One pixel per hex; bilinear filtering blends the colours between neighbouring tiles.
        Texture2D texture = new Texture2D(this._width, this._height, TextureFormat.ARGB32, false) {
            filterMode = FilterMode.Bilinear,
            wrapMode = TextureWrapMode.Clamp
        };

        for (int i = 0; i < texture.width; i++)
        {
            for (int j = 0; j < texture.height; j++)
            {
                // True marks a tile that is land or water touching land; such
                // tiles are drawn black, open water red.
                bool nearLand = false;
                for (int atIndex = 0; atIndex < NumNeighbours; ++atIndex)
                {
                    WorldHexagonController cur = this._grid[i, j].GetComponent<WorldHexagonController>();
                    WorldHexagonController at = this._grid[i, j].FindNeighbour(atIndex) as WorldHexagonController;

                    // A land tile is marked whatever its neighbours are. Null neighbours at the
                    // grid edge never mark a water tile.
                    if (!cur.IsWater())
                    {
                        nearLand = true;
                    }
                    else if (at && !at.IsWater())
                    {
                        nearLand = true;
                        break;
                    }
                }

                texture.SetPixel(i, j, nearLand ? Color.black : Color.red);
            }
        }

        texture.Apply();
        Material material = this._terrainMaterials[TerrainType.WATER.ToString().ToLower()];
        material.mainTexture = texture;
        // Sets the texture tiling from the grid size. For example, a 28 by 28 map gives 27 × 0.866
        // ≈ 23.38 by 27 × 0.75 = 20.25.
        material.SetTextureScale("_MainTex", new Vector2(this._width * 0.866f - 0.866f, this._height * 0.75f - 0.75f));
    }
	
	protected virtual GameObject GetTerrainPathPointPrefab()
	{
		// Returns null here, so paths are deserialized with a null point prefab unless a subclass
		// overrides this.
		return null;
	}
    #endregion

    #region serialize/deserialize
    protected override void SerializeMap(XmlWriter writer)
    {
        writer.WriteAttributeString("name", this._name);
        
        this.SerializePlaces(writer);
        this.SerializeResources(writer);
        this.SerializePaths(writer);
        // The base content is written after places, resources and paths. Reading looks these up by
        // element name, so their order does not matter when loading.
        base.SerializeMap(writer);
    }

    private void SerializePlaces(XmlWriter writer)
    {
        writer.WriteStartElement("places");
        foreach (Transform child in this._places)
        {
			GameObjectController controller = child.GetComponent<GameObjectController>();
			controller.Serialize(writer);
        }
        writer.WriteEndElement();
    }

    private void SerializeResources(XmlWriter writer)
    {
        writer.WriteStartElement("resources");
        foreach (Transform child in this._resources)
        {
            GameObjectController controller = child.GetComponent<GameObjectController>();
            controller.Serialize(writer);
        }
        writer.WriteEndElement();
    }

    private void SerializePaths(XmlWriter writer)
    {
        writer.WriteStartElement("paths");
        foreach (Transform child in this._paths)
        {
            TerrainPath path = child.GetComponent<TerrainPath>();
            path.Serialize(writer);
        }
        writer.WriteEndElement();
    }
	
	protected override void DeserializeMap(XmlNode node)
    {
        this._name = XmlHelper.GetAttr(node, "name");

        // The grid is read from its own "grid" child element. Geometry and the water texture wait
        // until everything is loaded.
        base.DeserializeMap(node.SelectSingleNode("grid"));
        this.DeserializePaths(node.SelectSingleNode("paths"));
        this.DeserializePlaces(node.SelectSingleNode("places"));
        this.DeserializeResources(node.SelectSingleNode("resources"));
		
		this.DeserializeTriggers(node.SelectSingleNode("triggers"));

        // Shore flags depend on neighbour types, so they are rebuilt only after the whole grid has
        // its final terrain.
        this.UpdateGeometry();
        this.UpdateWaterTexture();
    }

    private void DeserializePaths(XmlNode node)
    {
        // editor cross-compatibility
        if (node == null)
        {
            return;
        }

        foreach (XmlNode child in node.ChildNodes)
        {
            GameObject go = UnityHelper.CreateObject(this._paths, "path");
            TerrainPath path = go.AddComponent<TerrainPath>();

            GameObject prefab = this.GetTerrainPathPointPrefab();
            path.Deserialize(child, this, prefab);
            // Loaded paths start inactive.
            path.gameObject.SetActive(false);
        }
    }

    private void DeserializePlaces(XmlNode node)
    {
        // editor cross-compatibility
        if (node == null)
        {
            return;
        }
        foreach (XmlNode child in node.ChildNodes)
        {
            string name = XmlHelper.GetAttr(child, "name");
            
			// The prefab is chosen by the element's name attribute under worldMap/places.
			GameObject go = UnityHelper.CreatePrefab("worldMap/places/" + name, this._places, name);
            PlaceController place = go.GetComponent<PlaceController>();

            place.Deserialize(child, this);
            this.AddPlace(place);
        }
    }

    private void DeserializeResources(XmlNode node)
    {
        // editor cross-compatibility
        if (node == null)
        {
            return;
        }

        foreach (XmlNode child in node.ChildNodes)
        {
            string name = XmlHelper.GetAttr(child, "name");
            GameObject go = UnityHelper.CreatePrefab("worldMap/resources/" + name, this._resources, name);
          
            GameObjectController controller = go.GetComponent<GameObjectController>();
            controller.Deserialize(child, this);
            this.AddResource(controller);
        }
    }
	
	private void DeserializeTriggers(XmlNode node)
    {
        // editor cross-compatibility
        if (node == null)
        {
            return;
        }

        // A fresh list replaces any earlier triggers. A missing triggers element leaves the
        // previous list untouched.
        this._triggers = new List<Trigger>();
        foreach (XmlNode child in node.ChildNodes)
        {
            this._triggers.Add(Trigger.Create(child));
        }
    }
    #endregion
}
