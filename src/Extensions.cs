/// <summary>
/// Parses a string into enum T by member name, optionally ignoring case; Enum.Parse throws when
/// nothing matches.
/// </summary>
public static class Extensions {
	public static T ToEnum<T>(this string value, bool ignoreCase) {
		return (T)System.Enum.Parse(typeof(T), value, ignoreCase);
	}
}
