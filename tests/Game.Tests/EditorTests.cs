/*
 * Drives the map editor through EditorExample, on a fresh 8x6 water world that the constructor
 * builds for each test. Tile and Types read that shared world back between editing calls.
 * AssertShoresAsReadBack writes the map to XML and loads it again. Shores must come out of that
 * round trip just as painting built them.
 */
using System.Collections.Generic;
using System.Linq;
using MapEditor;
using UnityEngine;
using Xunit;

/// <summary>The map editor's parts, through the calls of examples/MapEditor.</summary>
public class EditorTests : GameTest
{
    public EditorTests()
    {
        EditorExample.Start();
        // 8x6 gives 48 hexes, the count that the load report's 41 water plus 7 grass adds up to.
        EditorExample.NewWorld(8, 6);
    }

    static WorldHexagonController Tile(int x, int y)
    {
        return (WorldHexagonController)EditorExample.World.GetHex(x, y);
    }

    static string Types()
    {
        // Joins the terrain numbers of all hexes in Hexes order, so two calls compare every hex at
        // once.
        return string.Concat(EditorExample.Hexes().Select(h => (int)h.GetTerrainType()));
    }

    /// <summary>Asserts that each hex's shore sides are those of the map written to XML and read back.</summary>
    static void AssertShoresAsReadBack()
    {
        // A hex with no shore mesh adds an empty entry, so each hex keeps its place in the joined
        // string.
        System.Func<string> shores = () => string.Join(" ", EditorExample.Hexes().Select(h => h._shore.mesh ? string.Concat(h._shore.mesh.vertices) : ""));
        string painted = shores();
        EditorExample.Load(EditorExample.Save());
        Assert.Equal(painted, shores());
    }

    [Fact]
    public void PaintingSetsTheHexesWithinTheBrushOfTheNearestHex()
    {
        Assert.All(EditorExample.Hexes(), h => Assert.Equal(TerrainType.WATER, h.GetTerrainType()));
        // A shore piece of one triangle, so that each side drawn can be told.
        Mesh side = new Mesh { vertices = new[] { Vector3.zero, Vector3.forward, Vector3.right }, triangles = new[] { 0, 1, 2 } };
        EditorExample.World._shores = new List<Mesh> { side, side };
        // The point lies a little off the centre of (3,2), which is still the nearest hex. Radius
        // 1 covers that hex and its six neighbours, the seven grass hexes counted later.
        EditorExample.Paint(TerrainType.GRASS, 1, Tile(3, 2).transform.position + new Vector3(0.3f, 0f, 0.2f));
        Assert.All(EditorExample.Hexes(), h =>
        {
            bool inBrush = MapController.FlyDistance(h, Tile(3, 2)) <= 1;
            Assert.Equal(inBrush ? TerrainType.GRASS : TerrainType.WATER, h.GetTerrainType());
        });
        AssertShoresAsReadBack();

        string types = Types();
        // A point far off the map paints nothing, even with radius 2.
        EditorExample.Paint(TerrainType.SNOW, 2, new Vector3(50f, 0f, 50f));
        Assert.Equal(types, Types());

        // A lake in the island: the grass around it gets shores facing it.
        EditorExample.Paint(TerrainType.WATER, 0, Tile(3, 2).transform.position);
        AssertShoresAsReadBack();
    }

    [Fact]
    public void ObjectsStandOnTheirHexesAndTheBoxFramesTheSelectedOne()
    {
        EditorExample.Paint(TerrainType.GRASS, 1, Tile(3, 2).transform.position);
        // The 75 degree turn is snapped to 60; in the save test, 130 likewise reads back as 120.
        GameObject rock = EditorExample.PlaceEnvironment("rock", 3, 2, 75f);
        Assert.Same(Tile(3, 2).GetEnvironment(), rock.transform.parent);
        Assert.Equal(Tile(3, 2).GetPosition(), rock.transform.position);
        Assert.Equal(60f, rock.transform.eulerAngles.y, 2);
        Assert.True(Tile(3, 2).IsBlocked());

        PlaceController well = EditorExample.AddPlace("wellPrefab", 2, 2);
        GameObjectController gold = EditorExample.AddResource("goldPrefab", 4, 2);
        Assert.Equal(("places", "resources"), (well.transform.parent.name, gold.transform.parent.name));
        // Places and resources record themselves as BasedBy on their hex.
        Assert.Equal((well, gold), ((GameObjectController)Tile(2, 2).BasedBy, Tile(4, 2).BasedBy));

        EditorExample.Select(rock);
        Transform box = EditorExample.Box.transform;
        // The box centres 0.4 above the rock, and its corners sit at plus and minus 0.3, 0.4 and
        // 0.25 around that centre.
        Assert.Equal(rock.transform.position + new Vector3(0f, 0.4f, 0f), box.position);
        Assert.Equal(new Vector3(0.3f, 0.4f, 0.25f), box.Find("cornerRTB").localPosition);
        Assert.Equal(new Vector3(-0.3f, -0.4f, -0.25f), box.Find("cornerLBF").localPosition);
        Assert.All(box.Cast<Transform>(), c => Assert.True(c.gameObject.activeSelf));
        EditorExample.Select(well.gameObject);
        // Selecting a place hides every corner, so a place gets no frame.
        Assert.All(box.Cast<Transform>(), c => Assert.False(c.gameObject.activeSelf));
    }

    [Fact]
    public void ASavedMapReadsBackToTheSameHexes()
    {
        EditorExample.Paint(TerrainType.GRASS, 1, Tile(3, 2).transform.position);
        EditorExample.PlaceEnvironment("rock", 3, 2, 130f).transform.localScale = new Vector3(1.234f, 0.875f, 1.234f);
        EditorExample.AddPlace("wellPrefab", 2, 2);
        EditorExample.AddResource("goldPrefab", 4, 2);
        EditorExample.AddRoad(2, 1, 3, 3);
        string types = Types();
        string xml = EditorExample.Save();
        // Loading into a 3x3 world shows that the save restores its own 8x6 size.
        EditorExample.NewWorld(3, 3);

        // The report counts terrain first, then lists places, resources, paths and environment, in
        // that order.
        Assert.Equal("loaded: 41 WATER, 7 GRASS\n"
            + "wellPrefab under places on (2,2), turned 0\n"
            + "goldPrefab under resources on (4,2), turned 0\n"
            + "path through (2,1) (3,3)\n"
            + "rock under environment on (3,2), turned 120", EditorExample.Load(xml));
        Assert.Equal(types, Types());
        // Saving again yields the same text, so the round trip loses nothing, including the rock's
        // non-uniform scale.
        Assert.Equal(xml, EditorExample.Save());
        Assert.Equal(new Vector3(1.234f, 0.875f, 1.234f), Tile(3, 2).GetEnvironment().GetChild(0).localScale);
    }

    [Fact]
    public void TheBattleEditorLaysOutArmiesMovesADraggerAndPaintsTheGround()
    {
        // The battle map is 14 by 20, with six attackers on row 2 and six defenders on row 17,
        // both on columns 4 to 9.
        Assert.Equal("battle map 14x20: attackers on (4,2) (5,2) (6,2) (7,2) (8,2) (9,2), "
            + "defenders on (4,17) (5,17) (6,17) (7,17) (8,17) (9,17)", EditorExample.NewBattle());
        EditorBattleMap battle = EditorExample.Battle;
        GameObject dragger = battle.SelectUnit(battle.GetHex(4, 2));

        // Moving the dragger leaves nothing on (4,2) and puts the same object on (4,5), at that
        // hex's position.
        EditorExample.MoveDragger(4, 2, 4, 5);
        Assert.Null(battle.SelectUnit(battle.GetHex(4, 2)));
        Assert.Same(dragger, battle.SelectUnit(battle.GetHex(4, 5)));
        Assert.Equal(battle.GetHex(4, 5).transform.position, dragger.transform.position);

        EditorExample.PaintGround(2, battle.GetHex(7, 10).transform.position);
        // A radius-2 brush on the ground texture marks nine texels.
        Assert.Equal(9, EditorExample.PaintedTexels());
    }

    [Fact]
    public void FixingTheEnvironmentMovesEveryObjectToTheHexUnderIt()
    {
        EditorExample.NewBattle();
        EditorBattleMap battle = EditorExample.Battle;
        GameObject[] stones = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            stones[i] = new GameObject("stone");
            stones[i].AddComponent<EnvironmentController>()._isObstacle = true;
            // Both stones are filed under (3,3) and then moved over (6,6) and (6,7), so
            // FixEnvironment must go by position, not by the hex they were added to.
            battle.GetHex(3, 3).AddEnvironment(stones[i], false);
            stones[i].transform.position = battle.GetHex(6, 6 + i).transform.position;
        }

        battle.FixEnvironment();
        for (int i = 0; i < 2; i++)
        {
            Assert.Same(battle.GetHex(6, 6 + i).GetEnvironment(), stones[i].transform.parent);
            Assert.Same(battle.GetHex(6, 6 + i), stones[i].GetComponent<EnvironmentController>().Hex);
        }
        // Because they are obstacles, the moved stones block their new hexes.
        Assert.True(battle.GetHex(6, 7).IsBlocked());
    }
}
