/*
 * Makes a UI image act as a trumpet valve button. Pointer down or enter squashes the button, moves
 * it to anchored Y 15 and darkens it; entering also spawns a particle and raises OnNotesClick with
 * a number read from the parent's name. Exit runs playAnimation, which restores the button and
 * keeps _isAnimationStart set for 0.25 seconds so presses and entries in that window are ignored.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TrumpetBtnHandler : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] GameObject Press_Particle = null;

    RectTransform thisRect;
    Image thisButtonImage;

    /// <summary>
    /// Pressed scale widens X to 1.05 and shrinks Y to 0.9.
    /// </summary>
    Vector3 Press_btnScale = new Vector3(1.05f, 0.9f, 1f), Release_btnScale = new Vector3(1f, 1f, 1f);
    Color Press_btnColor = new Color(0.65f, 0.65f, 0.65f, 1f), Release_btnColor = new Color(1f, 1f, 1f, 1f);
    int soundClipNum = 0;
    bool _isAnimationStart = false;

    public static event Action<int> OnNotesClick;

    void Start()
    {
        thisRect = GetComponent<RectTransform>();
        thisButtonImage = GetComponent<Image>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!_isAnimationStart)
        {
            thisRect.DOScale(Press_btnScale, 0.15f);
            thisRect.DOAnchorPosY(15f, 0.15f);
            thisButtonImage.color = Press_btnColor;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!_isAnimationStart)
        {
            thisRect.DOScale(Press_btnScale, 0.15f);
            thisRect.DOAnchorPosY(15f, 0.15f);
            thisButtonImage.color = Press_btnColor;

            // Reads the character at index 5 of the parent of the entered object's name; if it is
            // 2, sound number 2 is sent. The name must have at least 6 characters and a digit
            // there.
            string number = eventData.pointerEnter.transform.parent.name.Substring(5, 1);
            soundClipNum = int.Parse(number);

            Instantiate(Press_Particle, transform.position, transform.rotation, transform);

            OnNotesClick?.Invoke(soundClipNum);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!_isAnimationStart) StartCoroutine(playAnimation());
    }

    /// <summary>
    /// The button rises to anchored Y 35 and regains scale over 0.15 seconds; color returns after
    /// that, and input unlocks 0.1 seconds later.
    /// </summary>
    IEnumerator playAnimation()
    {
        _isAnimationStart = true;

        thisRect.DOAnchorPosY(35, 0.15f);
        thisRect.DOScale(Release_btnScale, 0.15f);
        yield return new WaitForSeconds(0.15f);
        thisButtonImage.color = Release_btnColor;

        yield return new WaitForSeconds(0.1f);
        _isAnimationStart = false;
    }
}
