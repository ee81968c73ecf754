/*
 * The steps sit in a list field because JsonUtility can't read a bare array.
 */
using System.Collections.Generic;

[System.Serializable]
public class StepInfoList
{
    public List<StepInfo> list;
}
