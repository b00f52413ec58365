namespace FX
{
	/// <summary>
	/// An effect that plays until whoever added it removes it.
	/// </summary>
	public class SimpleEffect : Effect
	{
		protected override void Start()
		{
			Play(true);
		}
	}
}
