/*
 * Pops an animal balloon the first time a pointer enters it: the rising tweens stop, the image
 * squashes, a colour-matched particle burst is spawned and the image fades, then the object is
 * destroyed two seconds later. A 30-second self-destruct started in Start removes balloons that
 * are never touched, and a pop replaces it with the shorter timer. The spawner writes the
 * balloon's sprite name into particleNumber, and that name picks the burst colour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnimalBalloonExplosion : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler
{
	[HideInInspector]
	public string particleNumber;

	/// <summary>
	/// One-shot guard, cleared on the first pointer entry so later entries do nothing.
	/// </summary>
	private bool _isDrag = true;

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
		if (_isDrag)
		{
			_isDrag = false;
			// Stops the rise and sway tweens on this transform. The punches below target the child
			// Image transform, so they are not killed.
			base.transform.DOKill();
			base.transform.Find("Image").DOPunchScale(new Vector3(-0.2f, -0.2f, 0.2f), 0.1f).OnComplete(delegate
			{
				SpawnedParticle(particleNumber);
				base.transform.GetComponent<Button>().interactable = false;
				base.transform.Find("Image").DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.2f).OnComplete(delegate
				{
					// String-based stop and start are needed because the 30-second timer was
					// started by name. The object now disappears 2 s after the second punch
					// completes.
					StopCoroutine("Destroyobject");
					StartCoroutine("Destroyobject", 2f);
				});
			});
			// The pop sound plays at once, before either punch finishes.
			AnimalballoonSpawner.Instance.PlayClip();
		}
	}

	private void SpawnedParticle(string particleNumber)
	{
		Transform particle;
		// Names must match the sprite names exactly, including case. Any other name falls back to
		// the pink regular balloon burst.
		switch (particleNumber)
		{
		case "Bee_Balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-yellow");
			break;
		case "Cat_Balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-orange");
			break;
		case "Dog_Balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-brown");
			break;
		case "Frob_Balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-green");
			break;
		case "Geraffe_Balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-orange");
			break;
		case "Lion_Balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-orange");
			break;
		case "Monkey_Balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-brown");
			break;
		case "Panda_Balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-white");
			break;
		case "Penguin_balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-white");
			break;
		case "Rabbit_Balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-pink");
			break;
		case "Tiger_Balloon":
			particle = ParticleSpawner.ParticlePool.Spawn("animal_balloon blast-yellow");
			break;
		default:
			particle = ParticleSpawner.ParticlePool.Spawn("balloon blast-pink");
			break;
		}
		// Parenting to the balloon and zeroing the anchored position centres the burst on it.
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
