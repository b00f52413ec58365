/// <summary>
/// The selected unit's path as the field shows it. Nothing is drawn; it keeps the path on show.
/// </summary>
public class PathController
{
    public Path _path;

    public void ShowPath(MovingUnitController unit, Path path)
    {
        _path = path;
    }

    public void HidePath()
    {
        _path = null;
    }
}
