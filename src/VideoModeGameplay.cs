/*
 * Plays downloaded clips in the order given by a comma-separated id list, starting at the clicked
 * video's id and wrapping to the start after the last one. Awake preloads the first clip and its
 * name, then LoadData advances the index, so the index points one past the clip loaded or playing.
 * Shortly before each clip ends, the next clip is preloaded and the shared repetition manager
 * starts its transition animation. The next-click coroutine then plays the preloaded clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoModeGameplay : MonoBehaviour
{
    [SerializeField] private GameObject Animation_Mask;
    [SerializeField] private VideoPlayer thisVideoplayer;
    [SerializeField] private Text ItemName;
    private VideoClip currentVideoClipToPlay;
    private int currentPlayIndex;

    private List<int> lstVideoPlayorder = new List<int>();
    private void Awake()
    {
        currentVideoClipToPlay = null;
        fillListVideoPlayorder();
        preLoadClipForPlay();
        LoadData();
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    void fillListVideoPlayorder()
    {
        // Example: "4,7,2" becomes [4, 7, 2], and with clicked id 7 the start index is 1.
        lstVideoPlayorder = VideoAssetBundleManager.Instance.gameplayVideoSequenceList.Split(',').Select(int.Parse).ToList();
        currentPlayIndex = lstVideoPlayorder.FindIndex(f => f == VideoAssetBundleManager.Instance.gameplayVideoClickId);
    }

    private void OnEnable()
    {
        thisVideoplayer.loopPointReached += OnVideoPlayFinished;
        GamePlayUI.OnNextClickedEvent += OnNextClickedEvent;
        GamePlayUI.OnGameStartEvent += OnGameStartEvent;
    }

    private void OnDisable()
    {
        thisVideoplayer.loopPointReached -= OnVideoPlayFinished;
        GamePlayUI.OnNextClickedEvent -= OnNextClickedEvent;
        GamePlayUI.OnGameStartEvent -= OnGameStartEvent;
    }

    void OnGameStartEvent()
    {
        PlayVideo();
    }

    void LoadData()
    {
        GamePlayUI.Instance.EnableCloseButton();
        // The name is read for the current index before the index moves on.
        GamePlayUI.Instance.currentScreenItem = VideoAssetBundleManager.Instance.getCurrentVideoItemName(VideoAssetBundleManager.Instance.lstVideoBundleDataDetails.FindIndex(f => f.Bundle_Id == lstVideoPlayorder[currentPlayIndex]));

        // Wraps to 0 after the last entry: with 3 ids, index 2 becomes 0.
        if (currentPlayIndex != lstVideoPlayorder.Count - 1)
        {
            currentPlayIndex += 1;
        }
        else
        {
            currentPlayIndex = 0;
        }
    }

    void preLoadClipForPlay()
    {
        currentVideoClipToPlay = VideoAssetBundleManager.Instance.getVideoFromDownloadAsset(lstVideoPlayorder[currentPlayIndex]);
    }

    void PlayVideo()
    {
        thisVideoplayer.clip = currentVideoClipToPlay;
        thisVideoplayer.Play();
        ItemName.text = GamePlayUI.Instance.currentScreenItem;

        // Clip length is a double; a 10.5 s clip schedules the next-video animation at 9.7 s.
        float ClipPlayTime = float.Parse(thisVideoplayer.clip.length.ToString());
        ClipPlayTime = ClipPlayTime - 0.8f;
        Invoke("StartAnimationForChangeVideo", ClipPlayTime);
    }

    void StartAnimationForChangeVideo()
    {
        preLoadClipForPlay();
        PictureModeRepeatationManager.Instance.StartNextVideoAnimation();
    }

    void OnNextClickedEvent()
    {
        StartCoroutine("StartAnimationForChangeSprite");
    }

    void OnVideoPlayFinished(VideoPlayer player)
    {
    }
    
    IEnumerator StartAnimationForChangeSprite()
    {
        ItemName.text = string.Empty;
        Animation_Mask.SetActive(true);
        LoadData();
        StartCoroutine(GamePlaySounds.Instance.PlayClip(GamePlaySounds.Instance.TvSignal));
        // Plays whatever StartAnimationForChangeVideo last preloaded, labelled with the name
        // LoadData just set.
        PlayVideo();
        yield return new WaitForSeconds(1f);
        PictureModeRepeatationManager.Instance.onNextButtonStartSpineAnimation();
        Animation_Mask.SetActive(false);
    }
}
