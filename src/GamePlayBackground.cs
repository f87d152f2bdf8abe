/*
 * Gives gameplay a per-mode background. Each enable clears active children, loads the prefab
 * chosen by GameUIController.GamePlayBG from Resources, stretches it over this object and hides it
 * in PianoMode; each disable destroys it.
 */
using UnityEngine;

public class GamePlayBackground : MonoBehaviour
{
    private GameObject Main_GamePlay_Background;

    private void OnEnable()
    {
        foreach (Transform child in this.transform)
        {
            if (child.gameObject.activeSelf)
            {
                // Destroy takes effect at the end of the frame, and inactive children are kept.
                Destroy(child.gameObject);
            }
        }

        Main_GamePlay_Background = StackManager.Instance.SpawnPrefabFromResources("Prefabs/GamePlayBackground/Background-" + GameUIController.Instance.GamePlayBG);
        Main_GamePlay_Background.transform.SetParent(this.transform);
        ResetRectTransform(Main_GamePlay_Background);
        if (GameUIController.Instance.gameModeName == "PianoMode")
        {
            // This check comes after ResetRectTransform, which activates the object.
            Main_GamePlay_Background.SetActive(false);
        }
    }

    private void OnDisable()
    {
        if (Main_GamePlay_Background != null)
        {
            Destroy(Main_GamePlay_Background);
        }
        Main_GamePlay_Background = null;
    }

    void ResetRectTransform(GameObject thisObject)
    {
        RectTransform RT = thisObject.GetComponent<RectTransform>();
        RT.anchoredPosition3D = Vector3.zero;
        // Zero offsets make the rect match its anchor area exactly.
        RT.offsetMax = Vector2.zero;
        RT.offsetMin = Vector2.zero;
        RT.transform.localScale = Vector3.one;
        thisObject.SetActive(true);
    }
    void SoundChangeEventFire()
    {
        GamePlayUI.Instance.onMusicChangeCalled();
    }
}
