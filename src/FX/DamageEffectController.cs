using UnityEngine;
using UnityEngine.UI;

namespace FX
{
	/// <summary>
	/// A number rising over a unit: damage (negative) or healing, with the units killed in brackets.
	/// </summary>
	public class DamageEffectController : MonoBehaviour
	{
		public const float LifeTime = 1.5f;
		public const float Speed = 0.5f;

		public static void Create(BattleUnitController unit, int value, int lives, Color color)
		{
			DamageEffectController effect = UnityHelper.CreateObject<DamageEffectController>(unit.transform, "damage");
			effect.transform.localPosition = Vector3.up;
			Text text = effect.gameObject.AddComponent<Text>();
			text.text = (value > 0 ? "+" : "") + value + (lives > 0 ? " (-" + lives + ")" : "");
			text.color = color;
			Destroy(effect.gameObject, LifeTime);
		}

		void Update()
		{
			transform.localPosition += Vector3.up * Speed * Time.deltaTime;
		}
	}
}
