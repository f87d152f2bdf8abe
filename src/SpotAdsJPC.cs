/*
 * Fills the credits text on enable by putting a team name in place of the "###" placeholder in a
 * localized string, and closes through the screen stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpotAdsJPC : MonoBehaviour
{

    [SerializeField] GameObject txtGarroNex;

    private void OnEnable()
    {
        txtGarroNex.GetComponent<Text>().setFormattedTextWithID("txtTeamName", new TextFormation("###", "Sample Studios"));
    }

    public void OnCloseButtonPressed()
    {
        if(InputController.canInput)
        {
            Singleton<StackManager>.Instance.OnBackButtonPressed(false);
            Singleton<AudioManager>.Instance.PlayButtonClickSound();
        }
    }
}
