/*
 * Makes a UI image act as a xylophone bar. Pointer down or enter shrinks and darkens the bar;
 * entering also spawns a particle tinted particle_Color and raises OnBarsTab with a digit from the
 * bar's name. Exit runs playAnimation, which restores the bar and keeps _isAnimationStart set for
 * 0.2 seconds so presses and entries in that window are ignored.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class XylophoneBarHandler : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] Transform ParticleObj = null;
    [SerializeField] Color particle_Color;
    Transform PaticleColorObj = null;

    RectTransform thisRect;
    Image thisBarImage;

    Vector3 Press_btnScale = new Vector3(0.95f, 0.95f, 0.95f), Release_btnScale = new Vector3(1f, 1f, 1f);
    Color Press_BarsColor = new Color(0.65f, 0.65f, 0.65f, 1f), Release_BarsColor = new Color(1f, 1f, 1f, 1f);
    int soundClipNum = 0;
    bool _isAnimationStart = false;

    public static event Action<int> OnBarsTab;

    void Start()
    {
        thisRect = GetComponent<RectTransform>();
        thisBarImage = GetComponent<Image>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!_isAnimationStart)
        {
            thisRect.DOScale(Press_btnScale, 0.15f);
            thisBarImage.color = Press_BarsColor;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!_isAnimationStart)
        {
            thisRect.DOScale(Press_btnScale, 0.15f);
            thisBarImage.color = Press_BarsColor;

            // Reads the character at index 14 of this bar's own name as the sound index; the name
            // needs at least 15 characters with a digit there.
            soundClipNum = int.Parse(transform.name.Substring(14, 1));

            PaticleColorObj = Instantiate(ParticleObj, transform.position, transform.rotation, transform);
            // The particle prefab must have a ParticleSystem on its root.
            PaticleColorObj.GetComponent<ParticleSystem>().startColor = particle_Color;

            OnBarsTab?.Invoke(soundClipNum);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!_isAnimationStart) StartCoroutine(playAnimation());
    }

    /// <summary>
    /// Scale returns over 0.15 seconds, then color, and input unlocks 0.05 seconds later.
    /// </summary>
    IEnumerator playAnimation()
    {
        _isAnimationStart = true;

        thisRect.DOScale(Release_btnScale, 0.15f);
        yield return new WaitForSeconds(0.15f);
        thisBarImage.color = Release_BarsColor;

        yield return new WaitForSeconds(0.05f);
        _isAnimationStart = false;
    }
}
