/// <summary>
/// Holds a summed gold total across AddGold calls, plus a single artifact that each AddArtifact
/// call replaces.
/// </summary>
public class Reward
{
    private Artifact _artifact;
    private int _gold;

    public void AddGold(int value)
    {
        _gold += value;
    }

    public void AddArtifact(Artifact artifact)
    {
        _artifact = artifact;
    }

    public int GetGold()
    {
        return _gold;
    }
    public Artifact GetArtifact()
    {
        return _artifact;
    }
}
