// The arena scene: the world map, its players and interface, and the battle's parts.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Arena()
    {
        GameObject game = Spawn(@"
arena: GameController
  Players:
  worldMap: WorldMapController _worldMapHexagon=@worldMap/worldHexagonPrefab _grassShore=@worldMap/meshes/grassShore
    grid:
    paths:
    resources:
    places:
    armySelectionCursor: active=false
  battleMap: BattleMapController _battleMapHexagon=@battleMap/battleHexagonPrefab active=false
    grid:
    rangeHighlightController: MeshFilter
  camera: CameraController Camera localPosition=(0,10,0)
  dayTime: DayTimeController Animator _graph=""Day Night:Night Day:Day""
", root =>
        {
            Link(root, "camera", "_mainCamera", "camera");
            WorldMapController map = root.transform.Find("worldMap").GetComponent<WorldMapController>();
            map._shores = new List<Mesh> { Resources.Load<Mesh>("worldMap/meshes/shore1"), Resources.Load<Mesh>("worldMap/meshes/shore2") };
            map._domains = new List<Mesh> { Resources.Load<Mesh>("worldMap/meshes/domain") };
        });
        GameObject canvas = Spawn(@"
Canvas: Canvas CanvasScaler
  worldUI: WorldUIController
    gameMenu: GameMenuController active=false
      saveTable: GameMenu.SaveGameTable
        items:
      loadTable: GameMenu.LoadGameTable active=false
        items:
      save: Button _onClickMethod=OnShowSave
        Text: Text text=保存游戏
      load: Button _onClickMethod=OnShowLoad
        Text: Text text=读取游戏
      quit: Button _onClickMethod=OnQuit
        Text: Text text=退出
      back: Button _onClickMethod=Hide
        Text: Text text=返回
    menuButton: Button
      Text: Text text=菜单
    armyPanel: ArmyPanelController Animator _graph=""Hidden Show:Shown Hide:Hidden""
      adapter: ArmyAdapter
        slot0: Image UnitSlot
        slot1: Image UnitSlot
        slot2: Image UnitSlot
        slot3: Image UnitSlot
        slot4: Image UnitSlot
        slot5: Image UnitSlot
      armyStats: ArmyStatsController
      splitBar: SplitBarController
        position0:
        position1:
        position2:
        position3:
        position4:
        position5:
        bar: ArmyPanel.SplitBar Animator _graph=""Hidden Show:Shown Hide:Hidden""
          back:
            fill: Image
          slider: Slider
      statsBlocker: Button active=false
      splitBlocker: Button active=false
    kingdomPanel: KingdomPanelController Animator _graph=""Shown Show:Shown Hide:Hidden"" active=false
      armies:
    townPanel: TownPanelController Animator _graph=""Hidden Show:Shown Hide:Hidden""
      name: Text
      units:
      upgrade: TownPanel.UpgradeButton
        button: Button Image _onClickMethod=OnUpgrade
          text: Text
        price: Text
        days: Text
      migrate: TownPanel.ConstructionButton
        button: Button Image _onClickMethod=OnMigrate
          text: Text text=迁移
        price: Text
        days: Text
      cancelButton: Button _onClickMethod=OnCancel
        Text: Text text=取消
    resourcesPanel: WorldResourcesPanel Animator _graph=""Hidden Show:Shown Hide:Hidden""
      gold: Text
      mana: Text
      manaMax: Text
      spellPower: Text
      goldMessages:
      manaMessages:
      goldButton: Button _onClickMethod=OnShowGoldIncome
        Text: Text text=金币收入
      manaButton: Button _onClickMethod=OnShowManaIncome
        Text: Text text=法力收入
      goldIncomeObject: Animator _graph=""Hidden Show:Shown Hide:Hidden""
        towns:
          value: Text
        mines:
          value: Text
        armies:
          value: Text
        sum: Text
      manaIncomeObject: Animator _graph=""Hidden Show:Shown Hide:Hidden""
        towns:
          value: Text
        mines:
          value: Text
    datePanel: DatePanelController
      text: Text
    turnPanel: TurnPanelController Animator _graph=""Hidden Show:Shown Hide:Hidden""
      text: Text
    directions: DirectionsController
      cursor: DirectionCursor
        arrow: Image
    endTurn: Button _onClickMethod=OnEndTurn
      Text: Text text=结束回合
  battleUI: BattleUIController active=false
    endTurn: Button _onClickMethod=OnEndTurn
      Text: Text text=结束回合
    spellsButton: Button
      Text: Text text=法术
    unitPanel: UnitPanelController Animator _graph=""Hidden Show:Shown Hide:Hidden""
      image: Image Button _onClickMethod=OnShowExtendedInfo
      count: Text
      bars:
        lives:
          bar: Image
          value: Text
          max: Text
        movement:
          bar: Image
          value: Text
          max: Text
      abilities:
      enchantments:
      cancel: Button _onClickMethod=OnCancelUnit
      actions:
        0:
          icon: Image
        1:
          icon: Image
    resourcesPanel: BattleResourcesPanel Animator _graph=""Hidden Show:Shown Hide:Hidden""
      mana: Text
      manaMax: Text
    spellBook: SpellBookController Animator _graph=""Hidden Show:Shown Hide:Hidden""
      book:
        items:
        prevPage: Button _onClickMethod=ShowPrevPage
        nextPage: Button _onClickMethod=ShowNextPage
    attackPreview: Text BattleUIController.AttackPreview active=false
  Modals: Modals
    inputBlocker: Image
", root =>
        {
            Link(root, "worldUI/gameMenu/saveTable", "_menu", "worldUI/gameMenu");
            Link(root, "worldUI/gameMenu/loadTable", "_menu", "worldUI/gameMenu");
            Link(root, "worldUI/armyPanel/armyStats", "_armyPanel", "worldUI/armyPanel");
            Link(root, "worldUI/armyPanel/armyStats", "_blocker", "worldUI/armyPanel/statsBlocker");
            Link(root, "worldUI/armyPanel/splitBar", "_armyPanel", "worldUI/armyPanel");
            Link(root, "worldUI/armyPanel/splitBar", "_blocker", "worldUI/armyPanel/splitBlocker");
            Transform g = game.transform;
            Set(root, "worldUI", g, "worldMap", "camera");
            Set(root, "battleUI", g, "battleMap", "camera");
            root.transform.Find("worldUI").GetComponent<WorldUIController>()._armySelectionCursor = g.Find("worldMap/armySelectionCursor").gameObject;
        });
        GameController controller = game.GetComponent<GameController>();
        controller._worldUI = canvas.transform.Find("worldUI").GetComponent<WorldUIController>();
        controller._battleUI = canvas.transform.Find("battleUI").GetComponent<BattleUIController>();
        controller._worldUI._game = controller;
        controller._battleUI._game = controller;
        // The persistent listeners that call across the tree.
        Transform ui = canvas.transform;
        ui.Find("worldUI/menuButton").GetComponent<Button>().onClick.AddListener(ui.Find("worldUI/gameMenu").GetComponent<GameMenuController>().Show);
        ui.Find("battleUI/spellsButton").GetComponent<Button>().onClick.AddListener(ui.Find("battleUI/spellBook").GetComponent<SpellBookController>().Show);
        SplitBarController split = ui.Find("worldUI/armyPanel/splitBar").GetComponent<SplitBarController>();
        split.GetComponentInChildren<Slider>(true).onValueChanged.AddListener(value => split.OnValueChange());
    }

    /// <summary>A screen's field and camera, in the game's tree.</summary>
    static void Set(GameObject root, string ui, Transform game, string playground, string camera)
    {
        GameUIController controller = root.transform.Find(ui).GetComponent<GameUIController>();
        controller._playground = game.Find(playground).GetComponent<MapController>();
        controller._camera = game.Find(camera).GetComponent<CameraController>();
    }
}
