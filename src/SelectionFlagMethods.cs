/// <summary>
/// Contains is true only when every bit of flag is set in group.
/// </summary>
public static class SelectionFlagMethods
{
	public static bool Contains( this SelectionFlag group, SelectionFlag flag ) { return ( group & flag ) == flag; }
}
