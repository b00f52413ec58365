/// <summary>
/// Terrain kinds counted from 0; NONE is -1 and TERRAINS_COUNT equals five.
/// </summary>
public enum TerrainType : int
{
    NONE = -1,
    WATER,
    SAND,
    GRASS,
    MARSCH,
    SNOW,
    TERRAINS_COUNT//Посчитанно автоматически
}
