/*
 * Sets this object's local scale for the current screen type in Start and on each
 * resolution-change event while enabled, using the configured wide-screen scale for both wide and
 * normal screens.
 */
using UnityEngine;

public class ScreenScale : MonoBehaviour
{
    public Vector3 wideScreenScale = Vector3.one;
    // Start is called before the first frame update
    void Start()
    {
        UpdateResolution();
    }

    private void OnEnable()
    {
        ResolutionDetector.OnResolutionChangedEvent += ResolutionDetector_OnResolutionChangedEvent;
    }

    private void ResolutionDetector_OnResolutionChangedEvent(Vector2 obj)
    {
        UpdateResolution();
    }

    private void OnDisable()
    {
        ResolutionDetector.OnResolutionChangedEvent -= ResolutionDetector_OnResolutionChangedEvent;
    }

    void UpdateResolution()
    {
        switch (ResolutionDetector.Instance.screenType)
        {
            case ScreenType.Tall:
                // Tall screens scale only X and Y by AspectRatio / 1.6 and keep Z at 1, so an
                // AspectRatio of 0.8 gives (0.5, 0.5, 1).
                float scale = ResolutionDetector.Instance.AspectRatio / 1.6f;
                transform.localScale = new Vector3(scale, scale, 1);
                break;
            case ScreenType.Wide:
                transform.localScale = wideScreenScale;
                break;
            case ScreenType.Normal:
                transform.localScale = wideScreenScale;
                break;
        }
    }
}
