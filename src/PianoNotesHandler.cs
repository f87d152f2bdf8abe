/*
 * Makes a UI image act as a piano key. Pointer down or enter lowers the key and darkens it and its
 * parent image, while exit or up raises and brightens both again. Only entering the key spawns a
 * particle and raises OnBtnPlay with this key's ClipNum, which a listener such as Piano_Play uses
 * to pick the sound.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PianoNotesHandler : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    /// <summary>
    /// Index of this key's sound, sent to OnBtnPlay listeners.
    /// </summary>
    [SerializeField] int ClipNum = 0;

    [SerializeField] Transform Particle_BtnPress = null;
    [SerializeField] Color particle_Color;
    Transform Particle_ColorObj = null;

    RectTransform thisRect;
    Image thisBtnColor;
    Image thisBtnBottomColor;
    /// <summary>
    /// Anchored Y of the key while pressed and while released; each move tweens over 0.1 seconds.
    /// </summary>
    float Press_BtnPosY = 132, Release_BtnPosY = 153;
    Color Press_btnColor = new Color(0.7f, 0.7f, 0.7f, 1f);
    Color Press_btnParentColor = new Color(0.6f, 0.6f, 0.6f, 1f);
    Color Release_btnColor = new Color(1f, 1f, 1f, 1f);

    public static event Action<int> OnBtnPlay;

    void Start()
    {
        thisRect = GetComponent<RectTransform>();
        thisBtnColor = GetComponent<Image>();
        // The parent's image is tinted too, so the key must sit under a parent that has an Image.
        thisBtnBottomColor = transform.parent.GetComponent<Image>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        thisRect.DOAnchorPosY(Press_BtnPosY, 0.1f);
        thisBtnColor.color = Press_btnColor;
        thisBtnBottomColor.color = Press_btnParentColor;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        thisRect.DOAnchorPosY(Press_BtnPosY, 0.1f);
        thisBtnColor.color = Press_btnColor;
        thisBtnBottomColor.color = Press_btnParentColor;

        // The particle is parented to the key and placed at local z -1; the last spawned one is
        // kept in Particle_ColorObj.
        Particle_ColorObj = Instantiate(Particle_BtnPress, transform.position, transform.rotation, transform);
        Particle_ColorObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, -1f);

        OnBtnPlay?.Invoke(ClipNum);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        thisRect.DOAnchorPosY(Release_BtnPosY, 0.1f);
        thisBtnColor.color = Release_btnColor;
        thisBtnBottomColor.color = Release_btnColor;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        thisRect.DOAnchorPosY(Release_BtnPosY, 0.1f);
        thisBtnColor.color = Release_btnColor;
        thisBtnBottomColor.color = Release_btnColor;
    }
}
