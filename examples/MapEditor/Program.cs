// The map editor's parts as a library: the caller's part of an editor, and no more. It builds the
// editor's objects in code (as examples/Host builds its scenes), edits a world map and a battle
// map through the game's public calls, and prints what it did.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using MapEditor;
using UnityEngine;

public static class EditorExample
{
    public static WorldMapController World;
    public static EditorBattleMap Battle;
    public static BoundingBoxController Box;

    public static void Main()
    {
        Start();
        Console.WriteLine(NewWorld(8, 6));
        Console.WriteLine(Paint(TerrainType.GRASS, 1, World.GetHex(3, 2).transform.position));
        Console.WriteLine(Paint(TerrainType.SNOW, 1, new Vector3(50, 0, 50)));
        GameObject rock = PlaceEnvironment("rock", 3, 2, 75f);
        Console.WriteLine(Describe(rock));
        Console.WriteLine(Describe(AddPlace("wellPrefab", 2, 2).gameObject));
        Console.WriteLine(Describe(AddResource("goldPrefab", 4, 2).gameObject));
        Console.WriteLine(Describe(AddRoad(2, 1, 3, 3)));
        Console.WriteLine(Select(rock));
        string xml = Save();
        Console.WriteLine("saved: " + string.Join(", ", new[] { "hexagon", "environment", "place", "resource", "path", "point" }
            .Select(e => Count(xml, e) + " " + e)));
        Console.WriteLine(Load(xml));
        Console.WriteLine(NewBattle());
        Console.WriteLine(MoveDragger(4, 2, 4, 5));
        Console.WriteLine(PaintGround(2, Battle.GetHex(7, 10).transform.position));
    }

    /// <summary>Builds the editor's objects: a world map, a battle editor map, a bounding box.</summary>
    public static void Start()
    {
        GameObject dragger = PrefabReader.Read(new[] { "dragger: MapEditor.DraggerController" }, null);
        GameObject template = PrefabReader.Read(@"
editor:
  worldMap: WorldMapController _worldMapHexagon=@worldMap/worldHexagonPrefab _grassShore=@worldMap/meshes/grassShore
    grid:
    paths:
    resources:
    places:
  battleMap: MapEditor.EditorBattleMap _battleMapHexagon=@battleMap/battleHexagonPrefab
    grid:
    armies: MapEditor.ArmiesLayoutController
      attackers:
      defenders:
    ground: MeshRenderer
  boundingBox: MapEditor.BoundingBoxController
    cornerLBF:
    cornerRBF:
    cornerLTF:
    cornerRTF:
    cornerLBB:
    cornerRBB:
    cornerLTB:
    cornerRTB:
".Split('\n'), null);
        WorldMapController map = template.transform.Find("worldMap").GetComponent<WorldMapController>();
        map._shores = new List<Mesh> { Resources.Load<Mesh>("worldMap/meshes/shore1"), Resources.Load<Mesh>("worldMap/meshes/shore2") };
        map._domains = new List<Mesh> { Resources.Load<Mesh>("worldMap/meshes/domain") };
        template.transform.Find("battleMap/armies").GetComponent<ArmiesLayoutController>()._unitPrefab = dragger;
        GameObject editor = UnityEngine.Object.Instantiate(template);
        World = editor.transform.Find("worldMap").GetComponent<WorldMapController>();
        Battle = editor.transform.Find("battleMap").GetComponent<EditorBattleMap>();
        Box = editor.transform.Find("boundingBox").GetComponent<BoundingBoxController>();
        PlayerLoop.Step();
    }

    /// <summary>A blank world map: the old one is cleared, the new one is all water.</summary>
    public static string NewWorld(int width, int height)
    {
        World.Clear();
        PlayerLoop.Step();
        World.Generate(width, height);
        return string.Format("new world map {0}x{1}: {2}", width, height, Terrains());
    }

    /// <summary>Paints the hexes within the brush of the hex nearest to a point on the ground.</summary>
    public static string Paint(TerrainType type, int brush, Vector3 position)
    {
        World.PaintTerrain(type, brush, position);
        return string.Format("painted {0}, brush {1}, at {2}: {3}; geometry built on {4} hexes",
            type, brush, position, Terrains(), Hexes().Count(h => h._shore.mesh != null));
    }

    /// <summary>An environment object on a hex, turned to the hex's sides when EditorHelper says so.</summary>
    public static GameObject PlaceEnvironment(string name, int x, int y, float angle)
    {
        GameObject environment = UnityHelper.CreatePrefab("worldMap/environment/" + name);
        HexagonController hex = World.GetHex(x, y);
        environment.transform.position = hex.transform.position + new Vector3(0.1f, 0f, 0.1f);
        if (EditorHelper.NeedHexAlign(environment))
        {
            angle = Mathf.Round(angle / 60f) * 60f;
        }
        environment.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
        hex.AddEnvironment(environment);
        return environment;
    }

    public static PlaceController AddPlace(string name, int x, int y)
    {
        PlaceController place = UnityHelper.CreatePrefab("worldMap/places/" + name).GetComponent<PlaceController>();
        World.AddPlace(place);
        place.SetField(World.GetHexagonObject(x, y), true);
        return place;
    }

    public static GameObjectController AddResource(string name, int x, int y)
    {
        GameObjectController resource = UnityHelper.CreatePrefab("worldMap/resources/" + name).GetComponent<GameObjectController>();
        World.AddResource(resource);
        resource.SetField(World.GetHexagonObject(x, y), true);
        return resource;
    }

    /// <summary>A path through control points on two hexes.</summary>
    public static GameObject AddRoad(int x1, int y1, int x2, int y2)
    {
        GameObject road = UnityHelper.CreateObject(World.transform.Find("paths"), "path");
        foreach (HexagonController hex in new[] { World.GetHex(x1, y1), World.GetHex(x2, y2) })
        {
            UnityHelper.CreateObject<PathControlPoint>(road.transform, "point")._hexagon = hex;
        }
        road.AddComponent<TerrainPath>();
        return road;
    }

    /// <summary>Frames the selected object's box collider with the bounding box.</summary>
    public static string Select(GameObject target)
    {
        Box.SetTarget(target);
        Box.Refresh();
        return string.Format("selected {0}: box at {1}, corner {2}", target.name, Box.transform.position, Box.transform.Find("cornerRTB").localPosition);
    }

    public static string Save()
    {
        StringWriter text = new StringWriter();
        using (XmlWriter writer = XmlWriter.Create(text))
        {
            World.Serialize(writer);
        }
        return text.ToString();
    }

    /// <summary>Clears the map and reads it back from the XML.</summary>
    public static string Load(string xml)
    {
        World.Clear();
        PlayerLoop.Step();
        XmlDocument document = new XmlDocument();
        document.LoadXml(xml);
        World.Deserialize(document.SelectSingleNode("map"));
        List<string> lines = new List<string> { "loaded: " + Terrains() };
        foreach (string folder in new[] { "places", "resources", "paths" })
        {
            lines.AddRange(World.transform.Find(folder).Cast<Transform>().Select(t => Describe(t.gameObject)));
        }
        lines.AddRange(Hexes().SelectMany(h => h.GetEnvironment().Cast<Transform>()).Select(t => Describe(t.gameObject)));
        return string.Join("\n", lines);
    }

    /// <summary>A battle editor map with both armies laid out.</summary>
    public static string NewBattle()
    {
        Battle.Generate(BattleMapController.Width, BattleMapController.Height);
        Battle.LayoutArmies();
        return "battle map " + Battle.GetWidth() + "x" + Battle.GetHeight() + ": " + string.Join(", ",
            Battle.transform.Find("armies").Cast<Transform>().Select(army => army.name + " on " + string.Join(" ",
                army.Cast<Transform>().Select(d => Coords(d.GetComponent<DraggerController>().GetHexagon())))));
    }

    /// <summary>Picks the dragger on one hex and moves it to another.</summary>
    public static string MoveDragger(int x, int y, int toX, int toY)
    {
        GameObject dragger = Battle.SelectUnit(Battle.GetHex(x, y));
        dragger.GetComponent<DraggerController>().SetHexagon(Battle.GetHexagonObject(toX, toY));
        return "dragger moved from (" + x + "," + y + ") to " + Coords(dragger.GetComponent<DraggerController>().GetHexagon())
            + "; on (" + x + "," + y + ") now: " + (Battle.SelectUnit(Battle.GetHex(x, y)) ? "a dragger" : "none");
    }

    public static string PaintGround(int brush, Vector3 position)
    {
        Battle.PaintTerrain(TerrainType.GRASS, brush, position);
        return "ground painted, brush " + brush + ", at " + position + ": " + PaintedTexels() + " texels";
    }

    public static int PaintedTexels()
    {
        Texture2D ground = (Texture2D)Battle.transform.Find("ground").GetComponent<MeshRenderer>().material.mainTexture;
        int count = 0;
        for (int x = 0; x < ground.width; x++)
            for (int y = 0; y < ground.height; y++)
                if (ground.GetPixel(x, y) != Color.black) count++;
        return count;
    }

    public static IEnumerable<WorldHexagonController> Hexes()
    {
        for (int x = 0; x < World.GetWidth(); x++)
            for (int y = 0; y < World.GetHeight(); y++)
                yield return (WorldHexagonController)World.GetHex(x, y);
    }

    static string Terrains()
    {
        return string.Join(", ", Hexes().GroupBy(h => h.GetTerrainType()).Select(g => g.Count() + " " + g.Key));
    }

    static int Count(string xml, string element)
    {
        XmlDocument document = new XmlDocument();
        document.LoadXml(xml);
        return document.GetElementsByTagName(element).Count;
    }

    static string Coords(GameObject hex)
    {
        HexagonController h = hex.GetComponent<HexagonController>();
        return "(" + h.GetX() + "," + h.GetY() + ")";
    }

    static string Describe(GameObject o)
    {
        if (o.GetComponent<MapPath>())
            return "path through " + string.Join(" ", o.GetComponentsInChildren<PathControlPoint>(true).Select(p => Coords(p._hexagon.gameObject)));
        return string.Format("{0} under {1} on {2}, turned {3:0}", o.name, o.transform.parent.name,
            Coords(o.GetComponent<GameObjectController>().GetField()), o.transform.eulerAngles.y);
    }
}
