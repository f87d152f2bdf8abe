/*
 * Returns a balloon particle effect to its pool after 8 s. On disable it turns emission back on
 * for itself and its orange, violet and yellow children, the emitters EnableBalloonParticle
 * switches off by the same names, so a reused instance emits again.
 */
using System.Collections;
using UnityEngine;

public class EnableBalloonTestParticle : MonoBehaviour
{
	private void OnEnable()
	{
		StartCoroutine("BalloonDisable");
	}

	private IEnumerator BalloonDisable()
	{
		yield return new WaitForSeconds(8f);
		GetComponent<ParticleDespawner>().onParticleDespawner();
	}

	private void OnDisable()
	{
		// Cancels the 8 s timer if the object is disabled early.
		StopCoroutine("BalloonDisable");
		ParticleSystem.EmissionModule emission = base.transform.GetComponent<ParticleSystem>().emission;
		emission.enabled = true;
		ParticleSystem.EmissionModule orangeEmission = base.transform.Find("balloon-orange").GetComponent<ParticleSystem>().emission;
		orangeEmission.enabled = true;
		ParticleSystem.EmissionModule violetEmission = base.transform.Find("balloon-violet").GetComponent<ParticleSystem>().emission;
		violetEmission.enabled = true;
		ParticleSystem.EmissionModule yellowEmission = base.transform.Find("balloon-yellow").GetComponent<ParticleSystem>().emission;
		yellowEmission.enabled = true;
	}
}
