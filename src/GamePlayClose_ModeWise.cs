/*
 * Adjusts the close control's layout for PhoneMode. The first enable records the rect's original
 * offsets and anchored position, and each PhoneMode enable narrows the rect, lowers it and scales
 * it to 85 percent; every disable restores the recorded values and unit scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayClose_ModeWise : MonoBehaviour
{
    [SerializeField] private RectTransform thisRectTransform;
    private Vector2 rectAnchoredPosition;
    private Vector2 rectOffsetMax;
    private Vector2 rectOffsetMin;
    /// <summary>
    /// Captured only once, so later enables never record an already adjusted layout.
    /// </summary>
    private bool isGetValueFirsttime;
    /// <summary>
    /// Computed once, on the first enable. A 2340x1080 screen gives about 2.17 and takes the -70
    /// branch, while 1920x1080 gives 1.78 and takes -45.
    /// </summary>
    private float AspectRatio;
    private void OnEnable()
    {
        if (!isGetValueFirsttime) {
            isGetValueFirsttime = true;
            AspectRatio = (float)Screen.width / (float)Screen.height;
            rectOffsetMax = thisRectTransform.offsetMax;
            rectOffsetMin = thisRectTransform.offsetMin;
            rectAnchoredPosition = thisRectTransform.anchoredPosition;
        }

        if (GameUIController.Instance.gameModeName == "PhoneMode")
        {
            
            thisRectTransform.offsetMin = new Vector2(0f, rectOffsetMin.y);
            thisRectTransform.offsetMax = new Vector2(-22f, rectOffsetMax.y);
            if (AspectRatio > 2f)
            {
                thisRectTransform.anchoredPosition = new Vector2(rectAnchoredPosition.x,-70f);
            }else
            {
                thisRectTransform.anchoredPosition = new Vector2(rectAnchoredPosition.x, -45f);
            }
            
            thisRectTransform.localScale = new Vector3(.85f, .85f, .85f);
        }
    }

    void OnDisable()
    {
        thisRectTransform.offsetMax = rectOffsetMax;
        thisRectTransform.offsetMin = rectOffsetMin;
        thisRectTransform.anchoredPosition = rectAnchoredPosition;
        thisRectTransform.localScale = new Vector3(1f, 1f, 1f);
    }
}
