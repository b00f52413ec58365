/// <summary>
/// Lists the two resource kinds used in the game: gold and mana.
/// </summary>
public enum ResourceType {
    GOLD,
    MANA
}
