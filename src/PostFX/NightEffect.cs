namespace PostFX
{
	/// <summary>
	/// Darkens the scene at night.
	/// </summary>
	public class NightEffect : Effect
	{
	}
}
