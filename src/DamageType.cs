/// <summary>
/// Damage kinds, each given its own bit so that values can be combined.
/// </summary>
public enum DamageType
{
    Meele = (1 << 0),
    Ranged = (1 << 1),
    Magic = (1 << 2),
}
