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
		StopCoroutine("BalloonDisable");
		ParticleSystem.EmissionModule emission = base.transform.GetComponent<ParticleSystem>().emission;
		emission.enabled = true;
		ParticleSystem.EmissionModule emission2 = base.transform.Find("balloon-orange").GetComponent<ParticleSystem>().emission;
		emission2.enabled = true;
		ParticleSystem.EmissionModule emission3 = base.transform.Find("balloon-violet").GetComponent<ParticleSystem>().emission;
		emission3.enabled = true;
		ParticleSystem.EmissionModule emission4 = base.transform.Find("balloon-yellow").GetComponent<ParticleSystem>().emission;
		emission4.enabled = true;
	}
}
