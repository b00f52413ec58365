/*
 * Stops the smoke emitter and keeps the object for half a second so trailing particles can settle.
 */
using UnityEngine;

public class ParticlesProjectile : ProjectileController {

	protected override void Destroy() {
		Transform smoke = transform.Find("smoke");
		smoke.GetComponent<ParticleSystem>().Stop();
		UnityEngine.Object.Destroy(gameObject, 0.5f);
		// Removing the component at once stops Update from firing OnHit again.
		UnityEngine.Object.Destroy(this);
	}
}
