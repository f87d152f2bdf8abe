/*
 * Central UI singleton that holds the main canvases and camera, builds a store rating link from
 * the app identifier, and starts gameplay by closing the loading book animation. It also answers
 * connectivity checks and raises a static particle-despawn event that any subscriber can hook. It
 * posts user feedback as a web form from a coroutine and fills a toast canvas with localized
 * success or connection-error text, which stays visible until it is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class GameUIController : Singleton<GameUIController>
{
	public Canvas UICanvas;
	public Canvas ToastMessage;
	public Camera mainCamera;
	[HideInInspector]
	public string gameModeName=string.Empty;
	[HideInInspector]
	public int GamePlayBG = 1;
	[SerializeField] GameObject LoadingBookAnimation;
	[HideInInspector]
	public string RateUsURL=string.Empty;
	public bool isNet = true;
	public bool isAPKforSoundTesting = false; // Only kept in debug builds.
	[HideInInspector]
	public int CurrentIndexForSounds = 0;
	public NEXTOPEN_PARENTSHARESCREEN NextOpen_ParentShareScreen;
	public NEXTSCREEN_FROMPARENTSECTION nextScreen_fromParentSection;
	
	void Start ()
	{
		// RateUsURL is only built here, so anything that reads it before Start has run gets the
		// empty default.
		string bundleIdentifier = Application.identifier;
		RateUsURL = "market://details?id=" + bundleIdentifier;
		nextScreen_fromParentSection = NEXTSCREEN_FROMPARENTSECTION.SettingScreen;
		
		if (!Debug.isDebugBuild)
		{
			isAPKforSoundTesting = false;
		}
	}
	
	
	public enum NEXTOPEN_PARENTSHARESCREEN
	{
		SettingScreen,
		NativeShare,
		otherScreen,
		MoreApps,
		WhyItsFree,
		OurStory,
		OurStoryHelp
	}
	
	public enum NEXTSCREEN_FROMPARENTSECTION
	{
		SettingScreen,
		WhyItsFree,
		MoreApps,
		Images,
		Videos
	}
	
	public void ShowBalloonAnimation(bool isStartGamePlay = true)
	{
		// Relies on LoadingBookAnimation carrying a Book_Animation component; GetComponent returns
		// null otherwise and the call throws.
		LoadingBookAnimation.GetComponent<Book_Animation>().CloseBook(true,isStartGamePlay);
	}
	
	public void setGameModeAndName(string modeName)
	{
		gameModeName = modeName;
		// This goes through the singleton instance, which is this same field when this object is
		// the registered instance.
		Singleton<GameUIController>.Instance.GamePlayBG = 1;
		ShowBalloonAnimation();
	}
	
	//************************************
	//
	// Check Internet Connection
	//
	//************************************
	
	public bool isInternetAvailable()
	{
		// Only Wi-Fi/LAN or carrier data count as online; NotReachable gives false. This reports
		// the connection type only and does not prove a server can be reached.
		return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability==NetworkReachability.ReachableViaCarrierDataNetwork?true:false;
	}
	
	
	
	//event to despawn particles across the whole app at the same time
	public static event System.Action onParticleDespawner;
	
	public void ParticleDespawnerCalled()
	{
		
		// Raising an event with no subscribers would throw a NullReferenceException, so it fires
		// only when something has subscribed.
		if (onParticleDespawner != null)
		{
			onParticleDespawner();
		}
	}
	
	//call this function to post feedback to the server
	
	public void postuserfeedback(string feedback,string language)
	{
		// The coroutine runs on this MonoBehaviour, so disabling or destroying the object stops
		// the post.
		StartCoroutine(PostUserFeedback(feedback,language));
	}
	
	IEnumerator PostUserFeedback(string feedback,string language)
	{
		string version = Application.version;
		string appName = Application.productName;
		string PlatformName = "";
		
		PlatformName = "Google";
		
		
		string postURL= "http://garteria.com/user_review/callarix/usercomments.php";
		
		WWWForm form = new WWWForm ();
		form.AddField("Comment", feedback);
		form.AddField("appname", appName);
		form.AddField("language", language);
		form.AddField("AppVersion", version);
		form.AddField("OS", SystemInfo.operatingSystem);
		form.AddField("platform", PlatformName);
		form.AddField("Model", SystemInfo.deviceModel);
		// The paying flag is always sent as "0", and the platform is always the fixed value set
		// above.
		form.AddField("isPaying", "0");
		WWW www = new WWW (postURL,form);
		// The coroutine waits for the request to finish; a failed post shows the connection-error
		// toast in place of the success one, hidden after 0.45 seconds as the caller hides it.
		yield return www;
		if (www.error != null)
		{
			ShowReportTranslationToast(true);
			Invoke("DisableReportTranslationToast", 0.45f);
		}
		www.Dispose();
	}
	
	
	#region ReportTranslationHelpers
	public void ShowReportTranslationToast(bool isNetworkError=false)
	{
		if (isNetworkError) 
		{
			// Find returns null if the toast has no child named "Text", and the chain then throws.
			ToastMessage.transform.Find("Text").GetComponent<Text>().text = LocaleManager.Instance.GetTextFromID("txt_ConnectionError"); 
		} 
		else 
		{
			ToastMessage.transform.Find("Text").GetComponent<Text>().text = LocaleManager.Instance.GetTextFromID("txt_PostSuccess");    
		}
		ToastMessage.enabled = true;
	}
	
	public void DisableReportTranslationToast()
	{
		ToastMessage.enabled = false;
	}
	#endregion
	
}
