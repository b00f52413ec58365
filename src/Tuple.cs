/// <summary>
/// A pair with named parts; it shadows System.Tuple in the game's files.
/// </summary>
public class Tuple<T1, T2>
{
	public T1 First;
	public T2 Second;

	public Tuple(T1 first, T2 second)
	{
		First = first;
		Second = second;
	}
}
