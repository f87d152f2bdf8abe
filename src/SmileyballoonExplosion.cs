/*
 * Pops a smiley balloon the first time the pointer enters it. It stops the balloon's tweens,
 * disables its Button, shows the particle, fades the face and fires the Animator trigger named by
 * _smileAnimName. It then asks the spawner for a sound and destroys the balloon 2 s later. A
 * balloon that is never entered is destroyed 30 s after Start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SmileyballoonExplosion : MonoBehaviour, IPointerEnterHandler
{
    [HideInInspector] public string _smileAnimName;
    /// <summary>
    /// This is cleared on the first entry, so later entries do nothing.
    /// </summary>
    bool _isDrag = true;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("Destroyobject", 30F);
    }

    public void onballoonClick()
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_isDrag)
        {
            _isDrag = false;
            transform.DOKill();
            transform.GetComponent<Button>().interactable = false;
            SpawnedParticle();
            StopCoroutine("Destroyobject");
            StartCoroutine("Destroyobject", 2f);
            // The sprite's name must parse as an integer for SmileyballoonSpawner.PlayClip.
            SmileyballoonSpawner.Instance.PlayClip(transform.Find("Image").GetComponent<Image>().sprite.name);
        }
    }

    void SpawnedParticle()
    {
        transform.Find("Smiley_Particle").gameObject.SetActive(true);
        transform.Find("Image").GetComponent<Image>().DOFade(0, 0.3f);
        GameObject anim = transform.Find("Smiley_Animation/smileys_laugh").gameObject;
        anim.GetComponent<Image>().enabled = true;
        anim.GetComponent<Animator>().enabled = true;
        anim.GetComponent<Animator>().SetTrigger(_smileAnimName);
    }

    IEnumerator Destroyobject(float Delay = 0F)
    {
        yield return new WaitForSeconds(Delay);
        Destroy(gameObject);
    }
}
