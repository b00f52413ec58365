/// <summary>
/// One extra hex of a multi-hex object: it is the base of that hex, and the hex answers with the
/// master object instead.
/// </summary>
public class GameObjectProxy : GameObjectController
{
    public GameObjectController _master;
}
