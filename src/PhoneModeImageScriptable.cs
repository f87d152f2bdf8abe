/*
 * Data asset, creatable from the asset menu, holding a list of animals, each with a name plus
 * enabled and disabled sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "PhoneModeScriptable", menuName = "PhoneModeImg_scriptable", order = 1)]
public class PhoneModeImageScriptable : ScriptableObject
{
    public List<List_AnimalDetail> lstAnimalData = new List<List_AnimalDetail>();
}

[System.Serializable]
public class List_AnimalDetail
{
    public string AnimalName;
    public Sprite enable_AnimalImage;
    public Sprite disable_AnimalImage;
}
