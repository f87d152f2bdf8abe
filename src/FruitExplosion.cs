/*
 * Launches a fruit upward with physics tuned to the user's speed level and, when a pointer first
 * enters it, splits it into pieces that fly apart. Popping hides the shadow, turns on splash
 * particles, freezes the whole fruit's body and pushes each named child piece sideways before
 * gravity pulls it down. The object destroys itself after 15 seconds, or 4 seconds after a pop.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FruitExplosion : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler
{
	[SerializeField]
	private GameObject[] array_ParticleObject;

	[SerializeField]
	private GameObject Shadow_Image;

	[SerializeField]
	private GameObject SplashParticle;

	private float InitMassValue;

	private float InitGravityValue;

	private float delay = 15f;

	private bool _isDrag = true;

	/// <summary>
	/// Faster levels use lighter fruit that falls harder. Levels other than 1–3 leave both values
	/// at zero.
	/// </summary>
	private void CheckForSpeed()
	{
		int userSpeed = Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("BalloonModeSpeed");
		if (userSpeed == 3)
		{
			InitMassValue = 0.75f;
			InitGravityValue = 1.85f;
		}
		else if (userSpeed == 2)
		{
			InitMassValue = 1f;
			InitGravityValue = 1.12f;
		}
		else if (userSpeed == 1)
		{
			InitMassValue = 1.5f;
			InitGravityValue = 0.5f;
		}
	}

	private void Start()
	{
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		CheckForSpeed();
		if (body != null)
		{
			body.gravityScale = InitGravityValue;
			body.mass = InitMassValue;
			// Integer Range excludes the upper bound, so the upward impulse is 18 or 19 and the
			// torque −25 to 29.
			body.AddForce(base.transform.up * UnityEngine.Random.Range(18, 20), ForceMode2D.Impulse);
			body.AddTorque(UnityEngine.Random.Range(-25, 30));
		}
		StartCoroutine("DestroyObject");
	}

	public void OnclickGameobject()
	{
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (_isDrag)
		{
			_isDrag = false;
			Shadow_Image.SetActive(false);
			base.transform.GetComponent<Button>().interactable = false;
			FruitSpawner.Instance.PlayClip();
			for (int i = 0; i < array_ParticleObject.Length; i++)
			{
				array_ParticleObject[i].SetActive(true);
			}
			SplashParticle.SetActive(true);
			base.transform.GetComponent<Rigidbody2D>().simulated = false;
			// Only children whose names contain this object's name are treated as pieces. "_L",
			// "_M" and "_R" push them left, slightly right and right, each with a random vertical
			// part.
			foreach (Transform item in base.transform)
			{
				if (!item.name.Contains(base.gameObject.name))
				{
					continue;
				}
				Rigidbody2D body = item.GetComponent<Rigidbody2D>();
				if (body != null)
				{
					if (item.name.Contains("_L"))
					{
						body.AddForce(new Vector2(UnityEngine.Random.Range(-100f, 0f), UnityEngine.Random.Range(-25f, 30f)), ForceMode2D.Impulse);
					}
					else if (item.name.Contains("_M"))
					{
						body.AddForce(new Vector2(UnityEngine.Random.Range(0f, 30f), UnityEngine.Random.Range(-25f, 30f)), ForceMode2D.Impulse);
					}
					else if (item.name.Contains("_R"))
					{
						body.AddForce(new Vector2(UnityEngine.Random.Range(30f, 100f), UnityEngine.Random.Range(-25f, 30f)), ForceMode2D.Impulse);
					}
					body.AddTorque(UnityEngine.Random.Range(-30, 30));
					// Each piece is simulated at once and, after 0.15 s, falls with gravity scale
					// 4.5.
					StartCoroutine(OnExplode(body));
				}
			}
			// Set before restarting because WaitForSeconds reads delay when the coroutine begins.
			// The running 15-second wait is stopped by name first.
			delay = 4f;
			StopCoroutine("DestroyObject");
			StartCoroutine("DestroyObject");
		}
	}

	private IEnumerator OnExplode(Rigidbody2D Explode)
	{
		Explode.simulated = true;
		yield return new WaitForSeconds(0.15f);
		Explode.gravityScale = 4.5f;
	}

	private IEnumerator DestroyObject()
	{
		yield return new WaitForSeconds(delay);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
