/*
 * Animates one piece of a UI drum kit and plays its sound on pointer input. A press chooses its
 * reaction from the name of the object under the pointer. The drum centre squashes and springs
 * back and spawns a ring particle. A cymbal restarts its DOTween animation and spawns a particle.
 * A pedal dims, stretches and moves down. Every press over any hit object plays this piece's clip.
 * Releasing or leaving a pedal restores its colour, scale and position.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DrumHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    [SerializeField] Transform Ring_particleObj;
    [SerializeField] AudioClip thisInstru_Sound;

    RectTransform thisRect;
    Transform ParticleObj;
    AudioSource thisAudioSource;

    /// <summary>
    /// On a press the Img-Center net shrinks to 90% and the whole drum to 97%, each over 0.1 s,
    /// then each returns to full size over another 0.1 s.
    /// </summary>
    float Press_DrumNetScale = 0.9f;
    float Press_DrumScale = 0.97f;
    Color Press_PedalColor = new Color(0.8f, 0.8f, 0.8f, 1f);

    // Use this for initialization
    void Start()
    {
        thisRect = GetComponent<RectTransform>();
        // The AudioSource can sit on this object or on a parent, because GetComponentInParent
        // checks this object first.
        thisAudioSource = GetComponentInParent<AudioSource>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter != null)
        {
            if (eventData.pointerEnter.name.Equals("Img-Center"))
            {
                thisRect.DOScale(Press_DrumScale, 0.1f).OnComplete(() =>
                {
                    thisRect.DOScale(1f, 0.1f);
                });

                transform.Find("Img-Center").DOScale(Press_DrumNetScale, 0.1f).OnComplete(() =>
                {
                    transform.Find("Img-Center").DOScale(1f, 0.1f);
                });

                SpawnParticle();
            }
            else if (eventData.pointerEnter.name.Contains("Cymbal"))
            {
                if (GetComponent<DOTweenAnimation>() != null)
                {
                    GetComponent<DOTweenAnimation>().DORestartById("CymbalAnim");
                }
                SpawnParticle();
            }
            else if (eventData.pointerEnter.name.Contains("PedalStep"))
            {
                GetComponent<Image>().color = Press_PedalColor;
                thisRect.DOScaleY(1.1f, 0.1f);
                // The pressed pedal's anchored Y is 78, and OnPointerUp and OnPointerExit return
                // it to 81.
                thisRect.DOAnchorPosY(78, 0.1f);
            }
            thisAudioSource.PlayOneShot(thisInstru_Sound);
        }
    }

    void SpawnParticle()
    {
        // Each particle is parented to this piece at anchored position (0, 15, -1), and
        // ParticleObj keeps only the latest one.
        ParticleObj = Instantiate(Ring_particleObj, transform.position, transform.rotation, transform);
        ParticleObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 15, -1);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // This tests this object's own name rather than the hit object's name, so only pieces
        // whose names contain Pedal are reset.
        if (thisRect.name.Contains("Pedal"))
        {
            GetComponent<Image>().color = Color.white;
            thisRect.DOScaleY(1f, 0.1f);
            thisRect.DOAnchorPosY(81, 0.1f);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (thisRect.name.Contains("Pedal"))
        {
            GetComponent<Image>().color = Color.white;
            thisRect.DOScaleY(1f, 0.1f);
            thisRect.DOAnchorPosY(81, 0.1f);
        }
    }
}
