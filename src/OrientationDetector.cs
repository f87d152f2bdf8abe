/*
 * Forces the app into landscape and flags very wide screens. Awake sets LandscapeLeft before
 * anything else runs. Start then hard-locks landscape while still letting the device turn between
 * the two landscape sides, and measures the screen ratio into isTallDevice. Each lock method
 * updates the canvas scaler and raises OnOrientationChanged for listeners.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Orientation detectors should execute BEFORE any other script, or NOTHING AT ALL works. 
/// </summary>
public class OrientationDetector : Singleton<OrientationDetector>
{
	ScreenOrientation orientation;
	/// <summary>
	/// While this stays 0, the lock methods leave the canvas scaler alone.
	/// </summary>
	static public float referenceHeight = 0;
	static public float referenceWidth;

	bool										isOrientationLocked;
	bool										isHardLocked;
	public bool isTallDevice = false;
	[SerializeField] CanvasScaler getMainCanvasScaler;
	public static event System.Action<ScreenOrientation>	OnOrientationChanged;

	// Android automatic rotation plugin things :
	AndroidJavaClass pluginAutoRotation;
	AndroidJavaObject activityAutoRotation; 
	ScreenOrientation currentOrientation = ScreenOrientation.LandscapeLeft;

	void Awake ()
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		orientation = ScreenOrientation.LandscapeLeft;
		currentOrientation = orientation;
	}


	void Start()
	{
		LockOrientationToLandscape (true, ScreenOrientation.LandscapeLeft);
		checkedOrientation ();
	}

	private void checkedOrientation()
	{
		// Height over width of the landscape screen: 1080 by 2340 gives about 0.46, so the device
		// counts as tall, while 1080 by 1920 gives 0.5625 and does not.
		float aspectRatio = (float)Screen.height / (float)Screen.width;

		if (aspectRatio < 0.52f)
			isTallDevice = true;
	}

	#region Setting locked orientations
	/// <summary>
	/// Locks to a certain orientation.
	/// </summary>
	public void LockOrientationToPortrait(bool doHardLock = false, ScreenOrientation current = ScreenOrientation.Portrait)
	{
		// Does nothing unless doHardLock is true; the portrait lock swaps width and height in the
		// reference resolution.
		if(doHardLock)
		{
			isHardLocked		=		true;
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			currentOrientation = current;
			Screen.orientation = ScreenOrientation.Portrait;
			isOrientationLocked	=		true;
			{
				if (referenceHeight != 0) {
					getMainCanvasScaler.referenceResolution = new Vector2 (referenceHeight, referenceWidth);
					getMainCanvasScaler.matchWidthOrHeight = 1;
				}
				// This will alert all who hear it of the altered orientation.
				if (OnOrientationChanged != null)
					OnOrientationChanged (currentOrientation);
			}
		}
	}

	public void LockOrientationToLandscape(bool doHardLock = false, ScreenOrientation current = ScreenOrientation.LandscapeLeft)
	{
		if(doHardLock)
		{
			isHardLocked		=		true;
			// Setting LandscapeLeft before AutoRotation turns the screen to landscape first, then
			// lets it rotate only between the two landscape sides allowed below.
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			currentOrientation = current;
			Screen.orientation = ScreenOrientation.AutoRotation;
			isOrientationLocked	=		true;
			{
				if (referenceHeight != 0) {
					getMainCanvasScaler.referenceResolution = new Vector2 (referenceWidth, referenceHeight);
					getMainCanvasScaler.matchWidthOrHeight = 1;
				}
				// This will alert all who hear it of the altered orientation.
				if (OnOrientationChanged != null)
					OnOrientationChanged (currentOrientation);
			}
		}
	}

	#endregion
}
