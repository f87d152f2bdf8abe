/*
 * Uses a book animation as a screen transition: CloseBook shows the canvas, fires the close
 * trigger and stores whether gameplay should start. OpenBook then reads that flag. On the gameplay
 * path it starts the game with portrait orientation; otherwise it returns with landscape
 * orientation. HideBook runs after the open trigger and disables the animator, canvas and
 * raycaster, so the book stops drawing and blocking touches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Book_Animation : MonoBehaviour
{

    [SerializeField]
    private Animator balloonAnimator;
     
    [SerializeField]
    private AudioClip clip_close, clip_Open;

    bool isStartGamePlay;
    /// <summary>
    /// The canvas and raycaster are enabled first, so the closing book draws and blocks touches
    /// beneath it. Without openAutimatically the book stays closed and visible, since only OpenBook
    /// starts HideBook.
    /// </summary>
    public void CloseBook(bool openAutimatically = false,bool isGamePlayOpen=false)
    {
        isStartGamePlay = isGamePlayOpen;
        GetComponent<Canvas>().enabled = true;
        GetComponent<GraphicRaycaster>().enabled = true;
        balloonAnimator.enabled = true;
        balloonAnimator.SetTrigger("close");
        if (AudioManager.Instance.isSoundEnabled)
        	GetComponent<AudioSource>().PlayOneShot(clip_close);
        if (openAutimatically)
        {
            StartCoroutine("OpenBook");
        }


    }
    IEnumerator OpenBook()
    {
		yield return new WaitForSeconds(1f);
        // Gameplay path: in PhoneMode portrait is locked with 0.5 s to settle. After 0.2 s more,
        // the game mode and its music start while the book is still closed.
        if (isStartGamePlay)
        {
            if (GameUIController.Instance.gameModeName=="PhoneMode")
            {
                OrientationDetector.Instance.LockOrientationToPortrait(true, ScreenOrientation.Portrait);
                yield return new WaitForSeconds(0.5f);
            }
            yield return new WaitForSeconds(0.2f);
            GamePlayUI.Instance.StartGameMode();
            BackgroundMusicController.Instance.startGamePlayMusic();

            yield return new WaitForSeconds(0.2f);

			// In VideoMode the open waits 0.7 s longer, so it comes 1 + 0.2 + 0.2 + 0.7 = 2.1 s
			// after the coroutine starts.
			if(GameUIController.Instance.gameModeName=="VideoMode")
            {
                yield return new WaitForSeconds(0.7f);

            }
            
        }
        else
        {
            
            if (GameUIController.Instance.gameModeName=="PhoneMode")
            {
                OrientationDetector.Instance.LockOrientationToLandscape(true, ScreenOrientation.LandscapeLeft);

                yield return new WaitForSeconds(0.5f);


            }
            yield return new WaitForSeconds(0.5f);

        }


        GameUIController.Instance.ParticleDespawnerCalled();
        balloonAnimator.SetTrigger("open");
        if (AudioManager.Instance.isSoundEnabled)
            GetComponent<AudioSource>().PlayOneShot(clip_Open);
		// HideBook runs alongside this coroutine and switches the book off 0.9 s after the open
		// trigger.
		StartCoroutine("HideBook");


        if (isStartGamePlay)
        {
            GamePlayUI.Instance.StartGamePlay();

        }
        yield return new WaitForSeconds(0.4f);
       
        if (isStartGamePlay)
        {


        }
        else
        {

            // Only the return path blocks input, for 0.5 s, starting 0.4 s after the open trigger.
            InputController.Instance.DisableInputForDelay(0.5f);
        }



    }
    IEnumerator HideBook()
    {
        yield return new WaitForSeconds(0.9f);
        balloonAnimator.enabled = false;
        GetComponent<Canvas>().enabled = false;
        GetComponent<GraphicRaycaster>().enabled = false;
    }

}
