/*
 * When enabled, waits 3 s and switches off emission on the sibling "balloon-test" particle system
 * and its orange, violet and yellow children. After 1 s more it activates this object's "balloon"
 * child.
 */
using System.Collections;
using UnityEngine;

public class EnableBalloonParticle : MonoBehaviour
{
	private void OnEnable()
	{
		StartCoroutine("BalloonEnable");
	}

	private IEnumerator BalloonEnable()
	{
		yield return new WaitForSeconds(3f);
		Transform balloonTest = base.transform.parent.Find("balloon-test");
		ParticleSystem.EmissionModule emission = balloonTest.GetComponent<ParticleSystem>().emission;
		emission.enabled = false;
		ParticleSystem.EmissionModule orangeEmission = balloonTest.Find("balloon-orange").GetComponent<ParticleSystem>().emission;
		orangeEmission.enabled = false;
		ParticleSystem.EmissionModule violetEmission = balloonTest.Find("balloon-violet").GetComponent<ParticleSystem>().emission;
		violetEmission.enabled = false;
		ParticleSystem.EmissionModule yellowEmission = balloonTest.Find("balloon-yellow").GetComponent<ParticleSystem>().emission;
		yellowEmission.enabled = false;
		yield return new WaitForSeconds(1f);
		base.transform.Find("balloon").gameObject.SetActive(true);
	}

	private void OnDisable()
	{
		// Stopping by name cancels a pending sequence, so disabling within the 4 s leaves the
		// emitters and the balloon child untouched.
		StopCoroutine("BalloonEnable");
	}
}
