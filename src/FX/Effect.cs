using UnityEngine;

namespace FX
{
	/// <summary>
	/// A one-shot visual effect on a unit, from the prefab "fx/name/typePrefab". It removes itself
	/// after _lifeTime; Destroy releases it earlier, letting it fade for FadeTime.
	/// </summary>
	public class Effect : MonoBehaviour
	{
		public const float FadeTime = 0.5f;

		public float _lifeTime = 2f;

		public static Effect Create(MovingUnitController unit, string name, string type)
		{
			return Create<Effect>(unit, name, type);
		}

		protected static T Create<T>(MovingUnitController unit, string name, string type) where T : Effect
		{
			GameObject go = UnityHelper.CreatePrefab("fx/" + name + "/" + type + "Prefab", unit.transform);
			go.transform.localPosition = Vector3.zero;
			T effect = go.GetComponent<T>();
			return effect != null ? effect : go.AddComponent<T>();
		}

		protected virtual void Start()
		{
			Destroy(gameObject, _lifeTime);
		}

		public void Destroy()
		{
			Play(false);
			Destroy(gameObject, FadeTime);
		}

		protected void Play(bool play)
		{
			foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
			{
				if (play)
				{
					particles.Play();
				}
				else
				{
					particles.Stop();
				}
			}
		}
	}
}
