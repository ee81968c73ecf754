/// <summary>
/// Has no fields, so JsonUtility fills nothing into it.
/// </summary>
[System.Serializable]
public class GlobalVariableTable
{
}
