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
		Transform balloon_text = base.transform.parent.Find("balloon-test");
		ParticleSystem.EmissionModule subemitorvalue = balloon_text.GetComponent<ParticleSystem>().emission;
		subemitorvalue.enabled = false;
		ParticleSystem.EmissionModule subemitorvalue2 = balloon_text.Find("balloon-orange").GetComponent<ParticleSystem>().emission;
		subemitorvalue2.enabled = false;
		ParticleSystem.EmissionModule subemitorvalue3 = balloon_text.Find("balloon-violet").GetComponent<ParticleSystem>().emission;
		subemitorvalue3.enabled = false;
		ParticleSystem.EmissionModule subemitorvalue4 = balloon_text.Find("balloon-yellow").GetComponent<ParticleSystem>().emission;
		subemitorvalue4.enabled = false;
		yield return new WaitForSeconds(1f);
		base.transform.Find("balloon").gameObject.SetActive(true);
	}

	private void OnDisable()
	{
		StopCoroutine("BalloonEnable");
	}
}
