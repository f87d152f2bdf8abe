/*
 * Pops a regular balloon on pointer entry: it stops the balloon's tweens, disables its button,
 * spawns a colour-matched particle burst, fades the image and schedules destruction two seconds
 * later in place of the 30-second default. Unlike the animal version, there is no punch animation,
 * and pointers at or below screen y 35 are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BalloonExplosion : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler
{
	[HideInInspector]
	public string particleNumber;

	private bool _isDrag = true;

	/// <summary>
	/// Only its y of 35 pixels is used, as the minimum screen height a pointer must exceed to pop
	/// the balloon.
	/// </summary>
	private Vector2 _defaultVectorPostion = new Vector2(0f, 35f);

	private void Start()
	{
		StartCoroutine("Destroyobject", 30f);
	}

	public void onballoonClick()
	{
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Example: a pointer entering at y 20 returns early and leaves the balloon poppable later,
		// because the guard is cleared only after a pop is accepted.
		if (!(eventData.position.y > _defaultVectorPostion.y) || !_isDrag)
		{
			return;
		}
		_isDrag = false;
		base.transform.DOKill();
		base.transform.GetComponent<Button>().interactable = false;
		SpawnedParticle(particleNumber);
		// Stops the 30-second timer started by name in Start before starting the 2-second one.
		StopCoroutine("Destroyobject");
		StartCoroutine("Destroyobject", 2f);
		RegularBalloonSpawner.Instance.PlayClip();
	}

	private void SpawnedParticle(string particleNumber)
	{
		Transform particle;
		// Codes "01" to "10" select burst colours. Any other value, including an empty string,
		// falls back to pink.
		switch (particleNumber)
		{
		case "01":
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-pink");
			break;
		case "02":
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-orange");
			break;
		case "03":
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-red");
			break;
		case "04":
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-green");
			break;
		case "05":
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-aquaGreen");
			break;
		case "06":
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-blue");
			break;
		case "07":
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-yellow");
			break;
		case "08":
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-purple");
			break;
		case "09":
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-green");
			break;
		case "10":
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-orange");
			break;
		default:
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-pink");
			break;
		}
		particle.SetParent(base.transform);
		particle.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		particle.gameObject.SetActive(true);
		base.transform.Find("Image").GetComponent<Image>().DOFade(0f, 0.3f);
	}

	private IEnumerator Destroyobject(float Delay = 0f)
	{
		yield return new WaitForSeconds(Delay);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
