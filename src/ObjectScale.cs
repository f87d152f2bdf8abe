/*
 * Sets this object's local scale from the screen type reported by ResolutionDetector, once in
 * Start and again on each resolution-change event; the handler is added in OnEnable and removed in
 * OnDisable, so a disabled object stops reacting.
 */
using UnityEngine;

public class ObjectScale : MonoBehaviour
{
    public Vector3 TallScreenScale, WideScreenScale;
    // Start is called before the first frame update
    void Start()
    {
        UpdateResolution();
    }

    private void OnEnable()
    {
        ResolutionDetector.OnResolutionChangedEvent += ResolutionDetector_OnResolutionChangedEvent;
    }

    private void OnDisable()
    {
        ResolutionDetector.OnResolutionChangedEvent -= ResolutionDetector_OnResolutionChangedEvent;
    }

    private void ResolutionDetector_OnResolutionChangedEvent(Vector2 obj)
    {
        UpdateResolution();
    }

    void UpdateResolution()
    {
        switch (ResolutionDetector.Instance.screenType)
        {
            case ScreenType.Tall:
                this.transform.localScale = TallScreenScale;
                break;
            case ScreenType.Wide:
            // Normal screens share the wide-screen scale, and any other screen type leaves the
            // scale unchanged.
            case ScreenType.Normal:
                this.transform.localScale = WideScreenScale;
                break;
            default:
                break;
        }
    }
}
