/*
 * On tall devices, sets the RectTransform's horizontal edge offsets at Start and keeps the
 * vertical ones, which leaves other screens untouched.
 */
using UnityEngine;

public class UIPopupPositionSet : MonoBehaviour
{
    [SerializeField]
	public	float					LeftPosition;
    [SerializeField]
    public float					RightPosition;

    void Start()
    {
        if(Singleton<OrientationDetector>.Instance.isTallDevice)
        {
            transform.GetComponent<RectTransform>().offsetMin = new Vector2(LeftPosition, transform.GetComponent<RectTransform>().offsetMin.y);
            // RightPosition becomes offsetMax.x, which Unity measures from the right anchor, so a
            // negative value insets the right edge.
            transform.GetComponent<RectTransform>().offsetMax = new Vector2(RightPosition,transform.GetComponent<RectTransform>().offsetMax.y);
        }
    }
}
