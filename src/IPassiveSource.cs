/// <summary>
/// Something that supplies a passive ability priority through GetPriority.
/// </summary>
public interface IPassiveSource
{
    PassiveAbility.Priority GetPriority();
}
