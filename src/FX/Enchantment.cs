namespace FX
{
	/// <summary>
	/// A lasting effect on a unit, from "fx/name/enchantmentPrefab", kept until Destroy; it pauses
	/// while the unit moves.
	/// </summary>
	public class Enchantment : Effect
	{
		public static Enchantment Create(MovingUnitController unit, string name)
		{
			return Create<Enchantment>(unit, name, "enchantment");
		}

		protected override void Start()
		{
		}

		public void OnStartMoving()
		{
			Play(false);
		}

		public void OnEndMoving()
		{
			Play(true);
		}
	}
}
