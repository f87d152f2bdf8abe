/*
 * Shows one random picture with its localized name. Items are drawn from a private copy of the
 * category manager's list so nothing repeats until every item has been shown, and then the copy is
 * refilled. Each next request runs a coroutine that covers the screen, swaps the picture partway
 * through the TV-signal transition, waits for GamePlayUI to report that the TV animation is over,
 * and then starts the spine animation. A sound-testing build instead steps through the items by
 * GamePlayUI's shared index, with wraparound, and keeps every item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Gameplay_PictureMode : MonoBehaviour
{
    [SerializeField] private GameObject Animation_Mask;
    [SerializeField] private Image PictureImg;
    [SerializeField] private Text ItemName;
    [SerializeField] private List<DisplayPhotoDetails> lstOfitemsShownInGameplay = new List<DisplayPhotoDetails>();
    
    void Start()
    {
        // Must run before LoadData, which copies the list this fills.
        ObjectsCategoriesManager.Instance.LoadItemListInItemList();
        if (GameUIController.Instance.isAPKforSoundTesting)
        {
            GameUIController.Instance.CurrentIndexForSounds = 0;
            this.transform.Find("NextButton").gameObject.SetActive(true);
            this.transform.Find("PrevoiusButton").gameObject.SetActive(true);
        }

        LoadData();
        // Keeps the screen awake during play; OnDisable restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void OnEnable()
    {
        GamePlayUI.OnNextClickedEvent += OnNextClickedEvent;
    }

    private void OnDisable()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        GamePlayUI.OnNextClickedEvent -= OnNextClickedEvent;
    }

    void LoadData()
    {
        // ToList makes a new list, so RemoveAt below never shrinks the manager's own list.
        lstOfitemsShownInGameplay = ObjectsCategoriesManager.Instance.lstOfObject.ToList();
        SpawnRandomPicture();
    }

    void SpawnRandomPicture()
    {
        PictureImg.gameObject.SetActive(false);
        if (lstOfitemsShownInGameplay != null && lstOfitemsShownInGameplay.Count > 0)
        {
            // The integer overload excludes the upper bound, so with 5 items this yields 0 to 4.
            int randIndex = UnityEngine.Random.Range(0, lstOfitemsShownInGameplay.Count);
            if (Debug.isDebugBuild)
            {
                randIndex = 0;
            }

            if (GameUIController.Instance.isAPKforSoundTesting)
            {
                // Wraps the shared index that the prev/next buttons move: with 5 items, -1 becomes
                // 4 and 5 becomes 0.
                if (GameUIController.Instance.CurrentIndexForSounds < 0) { 
                    GameUIController.Instance.CurrentIndexForSounds = lstOfitemsShownInGameplay.Count - 1;
                }
                else if (GameUIController.Instance.CurrentIndexForSounds > lstOfitemsShownInGameplay.Count - 1)
                {
                    GameUIController.Instance.CurrentIndexForSounds = 0;
                }

                randIndex = GameUIController.Instance.CurrentIndexForSounds;
            }

            string pictureName = lstOfitemsShownInGameplay[randIndex].PhotoName;
            GamePlayUI.Instance.currentScreenItem = lstOfitemsShownInGameplay[randIndex].PhotoName;
            GamePlayUI.Instance.currentScreenBundle = lstOfitemsShownInGameplay[randIndex].PhotoBundle;
            PictureImg.sprite = PhotoAssetBundleManager.Instance.getSpriteFromDownloadAsset(pictureName, GamePlayUI.Instance.currentScreenBundle);
            PictureImg.gameObject.SetActive(true);
            PictureImg.SetNativeSize();
            ItemName.text = LocaleManager.Instance.GetTextFromID(pictureName);

            if (!GameUIController.Instance.isAPKforSoundTesting)
            {
                // Removing the shown item stops repeats; once the copy is empty, the else branch
                // refills it and picks again, unless the manager's list is empty too.
                lstOfitemsShownInGameplay.RemoveAt(randIndex);
            }

            GamePlayUI.Instance.EnableCloseButton();
        }
        else if (ObjectsCategoriesManager.Instance.lstOfObject.Count > 0)
        {
            LoadData();
        }
    }

    public void EnableNextAndReplayButton()
    {
        // Start and stop both use the method name, which lets StopCoroutine find and end a running
        // transition before restarting it; its pending picture swap is cancelled with it.
        StopCoroutine("StartAnimationForChangeSprite");
        CancelInvoke("SpawnRandomPicture");
        StartCoroutine("StartAnimationForChangeSprite");
    }

    void OnNextClickedEvent()
    {
        StartCoroutine("StartAnimationForChangeSprite");
    }

    IEnumerator StartAnimationForChangeSprite()
    {
        Animation_Mask.SetActive(true);
        ItemName.text = string.Empty;
        // The swap is scheduled 0.6 s into the transition, so it happens while the mask covers the
        // screen.
        Invoke("SpawnRandomPicture", 0.6f);
        StartCoroutine(GamePlaySounds.Instance.PlayClip(GamePlaySounds.Instance.TvSignal));
        yield return new UnityEngine.WaitUntil(() => GamePlayUI.Instance.isTvAnimationOver == true);

        yield return new UnityEngine.WaitForSeconds(1f);
        PictureModeRepeatationManager.Instance.onNextButtonStartSpineAnimation();
        Animation_Mask.SetActive(false);
    }
}
