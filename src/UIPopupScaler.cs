/*
 * On tall devices, replaces the object's local scale with TallDeviceScale once at Start; other
 * devices keep the authored scale.
 */
using UnityEngine;

public class UIPopupScaler : MonoBehaviour
{
    [SerializeField]
	public	Vector3					TallDeviceScale = new Vector3(1f,1f,1f);
    [SerializeField]
	public	Vector3					DefaultDeviceScale = new Vector3(1f,1f,1f);
    void Start()
    {
        if(Singleton<OrientationDetector>.Instance.isTallDevice)
        {
            
            transform.localScale = TallDeviceScale;
        }
    }
}
