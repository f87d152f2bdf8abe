/*
 * Confirms deletion of one downloaded rhymes pack picked on the delete list. RhymesDeletePopup
 * spawns this popup and only then sets ObjToDelete to the chosen row, so OnEnable has already
 * loaded the saved comma-separated enabled ids. A yes click hides the row, drops its id from the
 * enabled set and deletes the bundle. OnDisable writes the remaining ids back to PlayerPrefs, so
 * the removal is saved only when this popup is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeleteRhymesDataPopup : MonoBehaviour
{
    [HideInInspector]
    public Transform ObjToDelete;
    /// <summary>
    /// Enabled pack ids as boxed ints; the Contains check in OnEnable keeps duplicates out.
    /// </summary>
    ArrayList enableRhymes = new ArrayList();
    void OnEnable()
    {
        string _toggledata = PlayerPrefs.GetString("UserEnableRhymesBundleIdToPlay", "1");
        string[] _toggle = _toggledata.Split(',');
        if (_toggle.Length > 0)
        {
            for (int i = 0; i < _toggle.Length; i++)
            {
                // Empty entries are skipped, so a saved empty string loads nothing; a non-numeric
                // entry makes int.Parse throw.
                if (_toggle[i] != string.Empty && _toggle[i] != null && !enableRhymes.Contains(int.Parse(_toggle[i])))
                {
                    enableRhymes.Add(int.Parse(_toggle[i]));
                }
            }
        }
       
    }
    void OnDisable()
    {
        ObjToDelete = null;
        string toggledata = string.Empty;
        // Joins the ids with commas, e.g. 1, 4, 7 becomes "1,4,7"; an empty set saves an empty
        // string.
        for (int i = 0; i < enableRhymes.Count; i++)
        {
            if (i == 0)
                toggledata = string.Empty+enableRhymes[i];
            else
                toggledata = toggledata + "," + enableRhymes[i];

        }
        PlayerPrefs.SetString("UserEnableRhymesBundleIdToPlay", toggledata);
    }
    public void OnYesBtnClick(GameObject currentItem)
    {
        if(ObjToDelete!=null)
        {
            ObjToDelete.gameObject.SetActive(false);
            // Row names have the form "Rhymes_<id>", so the id is the part after the underscore,
            // e.g. "Rhymes_7" gives 7.
            enableRhymes.Remove(int.Parse(ObjToDelete.transform.name.Split('_')[1]));
            Singleton<RhymesAssetBundleManager>.Instance.deleteRhymesBundle(int.Parse(ObjToDelete.transform.name.Split('_')[1]));
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentItem.transform, 0);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Invoke("onBackClick",0.4f);
        }
        // Runs whether or not a row was set; at 0.2 s it reports the enabled count, before the 0.4
        // s close.
        Invoke("rhymesDeleteCountSend",0.2f);
        ObjToDelete = null ;
    }
    void rhymesDeleteCountSend()
    {
        Singleton<RhymesDeletePopup>.Instance.onShowNoRhymesMessage(enableRhymes.Count);
    }

    public void OnNoBtnClick(GameObject currentItem)
    {
        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
        Singleton<CommonAnimationController>.Instance.Object_Scale_Animation(currentItem.transform, 0);
        Singleton<AudioManager>.Instance.PlayButtonClickSound();
        Invoke("onBackClick", 0.4f);
    }

    public void OnCloseBtnClick(GameObject currentItem)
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
}
