/*
 * A plain data record for one lesson step; Serializable lets Unity's serializers handle its public
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class StepInfo
{
    public string StepID;
    public string StepName;
    public string StepDifficulty;
    public string LessonID;
    public int TriggerCondition;
    public int TriggerType;
    public int StepType;
    public string StepContent;
    public string NextStep;
    public float DelayTime;
}
