namespace PostFX
{
	/// <summary>
	/// Blurs the scene behind a modal window.
	/// </summary>
	public class BlurEffect : Effect
	{
	}
}
