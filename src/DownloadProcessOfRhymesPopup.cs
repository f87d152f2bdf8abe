/*
 * Progress popup for a rhymes pack download. From Start until it is disabled, it rewrites the
 * percentage label every 0.25 s from RhymesAssetBundleManager.downloadingProgress, and its close
 * button steps back through StackManager after a 0.4 s animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadProcessOfRhymesPopup : MonoBehaviour
{
    [SerializeField]
    private Text txt_percentage;
    private int percentageCount;
    // Use this for initialization
    void Start()
    {
        InvokeRepeating("DisplayDownloadingProgressTextForRhymesBundle", 0, 0.25f);
    }
    public void OnClose(GameObject currentItem)
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentItem.transform, 0);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("onBackClick", 0.4f);
        }
    }
    void onBackClick()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
    void OnDisable()
    {
        // Stops the polling so it does not keep writing the label after the popup is hidden.
        if (IsInvoking("DisplayDownloadingProgressTextForRhymesBundle"))
            CancelInvoke("DisplayDownloadingProgressTextForRhymesBundle");
    }
    void DisplayDownloadingProgressTextForRhymesBundle()
    {
        txt_percentage.text = percentageCount+"%";
        // Reads the manager's current value on each tick, e.g. 42 shows "42%".
        txt_percentage.text = Singleton<RhymesAssetBundleManager>.Instance.downloadingProgress + "%";
    }
}
