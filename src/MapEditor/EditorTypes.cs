/*
 * Map editor enums: the editing mode, the UI element state, the map kind and the placeable object
 * category.
 */
namespace MapEditor {
    public enum EditorType
    {
        TERRAIN, PLAYERS, RESOURCES
    }

    public enum UIState
    {
        NONE, SELECTED, HOVER
    }

    public enum MapType
    {
        WORLD,
        BATTLE
    }

    public enum ObjectType
    {
        CITIES, ARMIES, MINES, PLACES, ENVIRONMENT, RESOURCES
    }
}
