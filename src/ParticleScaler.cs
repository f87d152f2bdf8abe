/*
 * Scales this object for the current screen type, then pushes that scale down to every descendant,
 * in Start and on each resolution-change event received while enabled. Tall screens get a uniform
 * scale derived from the aspect ratio rather than a configured value.
 */
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
    public Vector3 wideScreenScale = Vector3.one;

    /// <summary>
    /// Recursively copies this object's RectTransform scale onto every descendant, so each child
    /// must carry a RectTransform; callers run it after UpdateResolution so children receive the
    /// new value.
    /// </summary>
    public void ResolutionChange(Transform transform)
    {
        foreach (Transform child in transform)
        {
            child.GetComponent<RectTransform>().localScale = GetComponent<RectTransform>().localScale;
            if (child.childCount > 0)
            {
                ResolutionChange(child.transform);
            }
        }
    }

    private void Start()
    {
        UpdateResolution();
        ResolutionChange(transform);
    }

    private void OnEnable()
    {
        ResolutionDetector.OnResolutionChangedEvent += ResolutionDetector_OnResolutionChangedEvent;
    }

    private void ResolutionDetector_OnResolutionChangedEvent(Vector2 obj)
    {
        UpdateResolution();
        ResolutionChange(transform);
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
                // For example, an AspectRatio of 0.8 gives 0.5 on all three axes.
                float scale = ResolutionDetector.Instance.AspectRatio / 1.6f;
                transform.localScale = new Vector3(scale, scale, scale);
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
