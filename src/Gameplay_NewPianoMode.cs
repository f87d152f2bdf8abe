/*
 * Switches between instrument tabs. The chosen tab button gets the Selected sprite, and 0.7
 * seconds later the previous panel is hidden and the panel and background sprites paired with that
 * button in MainTabBtnSelect are shown. Start applies the button assigned in the Inspector, clicks
 * arrive through OnInstrumentBtnClick, and PlayClipAudio lets other code play one-shot clips on
 * this object's AudioSource.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs one tab button with its panel and the header and background sprites shown while that tab
/// is selected.
/// </summary>
[System.Serializable]
public class InstrumentSelection
{
    public Button btn_Tab;
    public GameObject PanelContain;
    public Sprite Img_HeaderBG;
    public Sprite Img_BG;
}

public class Gameplay_NewPianoMode : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to run Awake is stored; later instances leave it unchanged.
    /// </summary>
    public static Gameplay_NewPianoMode Instance;

    [SerializeField] AudioSource audioSource;

    [SerializeField] Sprite Selected, Deselected;

    [SerializeField] Button Btn_CurrentInstrument = null;
    [SerializeField] GameObject Contain_CurrentInstrument = null;

    [SerializeField] Image BG_Obj;
    [SerializeField] Image BG_Obj2;
    [SerializeField] Image BGHeader_Obj;

    [SerializeField] List<InstrumentSelection> MainTabBtnSelect = null;

    IEnumerator coroutine;

    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        GamePlayUI.Instance.EnableCloseButton();
        coroutine = ManageInstrument(Btn_CurrentInstrument);
        StartCoroutine(coroutine);
    }

    /// <summary>
    /// The previous current button is reset to Deselected before being replaced; at Start both are
    /// the same button, so it ends up Selected.
    /// </summary>
    IEnumerator ManageInstrument(Button btnObj)
    {
        if (btnObj != null)
        {
            Btn_CurrentInstrument.GetComponent<Image>().sprite = Deselected;
        }
        Btn_CurrentInstrument = btnObj;
        Btn_CurrentInstrument.GetComponent<Image>().sprite = Selected;

        yield return new WaitForSeconds(0.7f);

        Contain_CurrentInstrument.SetActive(false);
        // Matches by button reference; if no entry matches, the old panel stays hidden and the
        // background sprites are left as they were.
        InstrumentSelection findObj = MainTabBtnSelect.Find(o => o.btn_Tab == Btn_CurrentInstrument);

        if (findObj != null)
        {
            Contain_CurrentInstrument = findObj.PanelContain;
            Contain_CurrentInstrument.SetActive(true);
            BG_Obj.sprite = findObj.Img_BG;
            BG_Obj2.sprite = findObj.Img_BG;
            BGHeader_Obj.sprite = findObj.Img_HeaderBG;
        }
    }

    public void OnInstrumentBtnClick(Button InstrumentBtn)
    {
        // Ignores clicks while InputController blocks input and clicks on a button whose
        // GameObject name equals the current button's name.
        if(InputController.canInput && InstrumentBtn.gameObject.name != Btn_CurrentInstrument.name)
        {
            AudioManager.Instance.PlayButtonClickSound();
            CommonAnimationController.Instance.Object_Scale_Animation(InstrumentBtn.transform, 0);

            if (Btn_CurrentInstrument != null)
            {
                GameUIController.Instance.ShowBalloonAnimation(false);
                coroutine = ManageInstrument(InstrumentBtn);
                StartCoroutine(coroutine);
            }
        }
    }

    public void PlayClipAudio(AudioClip clip, float delay = 0f)
    {
        StartCoroutine(PlayClip(clip, delay));
    }

    IEnumerator PlayClip(AudioClip clip, float delay = 0f)
    {
        // PlayOneShot does not use the source's clip field; clearing it does not affect this clip.
        audioSource.clip = null;
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
            audioSource.PlayOneShot(clip);
        }
        else
        {
            audioSource.PlayOneShot(clip);
        }

    }
}
