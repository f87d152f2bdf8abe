/*
 * Asset data that lists, for each repeat type, its options and, for each option, operations naming
 * an object and a function by string with an id. It only stores this mapping and runs nothing
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "RepeatationScriptable", menuName = "Repeatation", order = 1)]
public class RepeatationScriptable : ScriptableObject
{
    public List<RepeatoptionDetails> lstRepeatoptionDetails = new List<RepeatoptionDetails>();
}


[System.Serializable]
public class RepeatoptionDetails
{
    public enumRepeatType repeatTypeName;
    public List<OptionsTypeDetails> optionsNo = new List<OptionsTypeDetails>();
}

[System.Serializable]
public class OptionsTypeDetails
{
    public enumOptions optionName;
    public List<OperationDetails> lstofTriggers = new List<OperationDetails>();
 
}

[System.Serializable]
public class OperationDetails
{
    public int operationId;
    public string operationObjectName;
    public string operationFunctionName;

}
