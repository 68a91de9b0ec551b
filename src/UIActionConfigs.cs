using System;
using UnityEngine;

/// <summary>
/// One method a UIAction calls on a target object, for clicks or for presses.
/// </summary>
[Serializable]
public class UIActionConfigs
{
    public GameObject target;
    public string methodName;
    public UIAction.UIEventCategory eventCategory;
}
