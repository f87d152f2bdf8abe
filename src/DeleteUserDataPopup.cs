/*
 * Confirms deleting one profile. Start fills the message with the name of the row set by
 * AddEditUserPopUp. On Yes, the profile's stored data is deleted by name, the row is destroyed,
 * and the popup closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteUserDataPopup : MonoBehaviour
{
    [HideInInspector]
    public GameObject ObjToDelete;
    [SerializeField]
    private GameObject ObjText;

    void Start()
    {       
        ObjText.GetComponent<Text>().setFormattedTextWithID("txtDeleteProfileConfirm",new TextFormation("###",ObjToDelete.name));
    }

    public void OnYesBtnClick()
    {
        // The row is destroyed immediately, so it no longer matches name lookups in the list.
        if (ObjToDelete != null)
        {
            Singleton<MultiUserController>.Instance.OnDeleteXml(ObjToDelete.name);
            DestroyImmediate(ObjToDelete.gameObject);
            OnCloseBtnClick();
        }
        ObjToDelete = null;
    }

    void OnDisable()
    {
        ObjToDelete = null;
    }
    public void OnNoBtnClick()
    {
        OnCloseBtnClick();
    }
    public void OnCloseBtnClick()
    {
        if (InputController.canInput)
        {
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
            Singleton<StackManager>.Instance.OnBackButtonPressed(false);
        }
    }
}
