/*
 * Returns a particle object to ParticleSpawner's pool after Delay seconds, or earlier when
 * GameUIController raises onParticleDespawner. The flag makes the return happen only once per
 * enable.
 */
using System.Collections;
using UnityEngine;

public class ParticleDespawner : MonoBehaviour
{
	[SerializeField]
	private float Delay;

	[SerializeField]
	private bool isAutomaticDespawner = true;

	private bool isTransformDespawn;

	private void OnEnable()
	{
		isTransformDespawn = false;
		GameUIController.onParticleDespawner += onParticleDespawner;
		// Without automatic despawn, the object stays out until the event fires or code calls
		// onParticleDespawner directly, as EnableBalloonTestParticle does after 8 s.
		if (isAutomaticDespawner)
		{
			StopCoroutine("DespawnObject");
			StartCoroutine("DespawnObject");
		}
	}

	private void OnDisable()
	{
		GameUIController.onParticleDespawner -= onParticleDespawner;
	}

	public void onParticleDespawner()
	{
		if (!isTransformDespawn)
		{
			isTransformDespawn = true;
			StopCoroutine("DespawnObject");
			ParticleSpawner.ParticlePool.Despawn(base.transform, Delay);
			base.transform.SetParent(ParticleSpawner.PartiplePoolRoot);
		}
	}

	private IEnumerator DespawnObject()
	{
		yield return new WaitForSeconds(Delay);
		onParticleDespawner();
	}
}
