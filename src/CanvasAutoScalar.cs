using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class CanvasAutoScalar : MonoBehaviour
{
    // if aspect ratio is less than 1136x640 then scale the canvas reference resolution
    float screenDefaultAspect = (float)1136 / (float)640;

    void Awake()
    {
        // current device aspect ratio
        float screenCurrentAspect = (float)Screen.width / (float)Screen.height;

        // if device aspect ration is less than 1136x640 then change canvas reference resolution
        if (screenCurrentAspect <= screenDefaultAspect)
        {
            float newHeight = (float)1136 / screenCurrentAspect;
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1136, newHeight);
        }
		Vector2 ReferanceResolution = GetComponent<CanvasScaler> ().referenceResolution;
		OrientationDetector.referenceWidth = ReferanceResolution.x;
		OrientationDetector.referenceHeight = ReferanceResolution.y;
    }

    void Start()
    {

    }
}
