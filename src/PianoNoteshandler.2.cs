/*
 * Gives piano keys touch feedback. Touching or sliding onto a key shrinks its child
 * "Image_colorImage" and spawns a pooled "key_flash" particle parented to the key; leaving the key
 * or releasing it scales the image back. Only pointer enter raises the static OnNotesClick event,
 * so listeners hear about a finger sliding across keys as well as a fresh touch.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class PianoNoteshandler : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public static event Action OnNotesClick;
    [SerializeField] private AudioClip NotesSound;
    /// <summary>
    /// Pressed size, slightly narrower and shorter with depth untouched; the 0.1 s tweens move
    /// between this and Vector3.one.
    /// </summary>
    Vector3 ColorImageScale = new Vector3(0.95f, 0.9f, 1f);

    public void OnPointerDown(PointerEventData eventData)
    {
        this.transform.Find("Image_colorImage").GetComponent<RectTransform>().DOScale(ColorImageScale, 0.1f);
        spawnKeySplashParticle();
    }

    void spawnKeySplashParticle()
    {
        Transform thisObj = ParticleSpawner.ParticlePool.Spawn("key_flash");
        thisObj.SetParent(this.transform);
        thisObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        thisObj.gameObject.SetActive(true);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        this.transform.Find("Image_colorImage").GetComponent<RectTransform>().DOScale(ColorImageScale, 0.1f);
        spawnKeySplashParticle();

        OnNotesClick?.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.transform.Find("Image_colorImage").GetComponent<RectTransform>().DOScale(Vector3.one, 0.1f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        this.transform.Find("Image_colorImage").GetComponent<RectTransform>().DOScale(Vector3.one, 0.1f);
    }
}
