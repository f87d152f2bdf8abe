/*
 * Adjusts a target object on enable from serialized flags. When isObjectDisable is set, it makes
 * the object active unless isObjectDisableGoogle is also set. When isChangeSprite is set, it gives
 * the object's Image the Google sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OSWiseSettingUpdate : MonoBehaviour
{
    [SerializeField]
    GameObject thisGameObject;

    [SerializeField]
    bool isObjectDisable;
    [SerializeField]
    bool isObjectDisableGoogle;
    [SerializeField]
    bool isObjectDisableiOS;
    [SerializeField]
    bool isObjectDisableAmazon;

    [SerializeField]
    bool isChangeSprite;
    [SerializeField]
    Sprite spriteGoogle;
    [SerializeField]
    Sprite spriteIOS;
    [SerializeField]
    Sprite spriteAmazon;

    void OnEnable()
    {
        if (isObjectDisable)
        {
            thisGameObject.SetActive(!isObjectDisableGoogle);
        }
        if (isChangeSprite)
        {
            thisGameObject.GetComponent<Image>().sprite = spriteGoogle;
        }
    }
}
